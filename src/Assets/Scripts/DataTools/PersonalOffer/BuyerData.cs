/*
 * Tracks one buyer's personal-offer state: class, algorithm step, repeat and purchase flags, and a
 * step counter that picks the offer type.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.DataTools.PersonalOffer
{
    public class BuyerData
    {
        public BuyerClass BuyerClass;
        
        /// <summary>
        /// Starts at (-1, -1) so that a buyer with no step yet can be told apart from a real one.
        /// </summary>
        public AlgoStepData AlgoStep = new AlgoStepData(-1, -1);

        public bool ForceRepeatJ;
        public bool RepeatedProposal;
        public bool BoughtPreviousOffer;
        public int OfferStep;

        private int m_stepForEvent;

        /// <summary>
        /// stepForEvent must not be zero, or CurrentOfferType throws DivideByZeroException.
        /// </summary>
        public BuyerData(int stepForEvent)
        {
            m_stepForEvent = stepForEvent;
        }
        
        /// <summary>
        /// With stepForEvent 3, OfferSteps 0, 3 and 6 give Event and steps 1, 2 and 4 give Simple.
        /// </summary>
        public OfferType CurrentOfferType => OfferStep % m_stepForEvent == 0 ? OfferType.Event : OfferType.Simple;

        public bool IsEven => OfferStep % 2 == 0;

        public override string ToString()
        {
            return $"{{ BuyerClass: {BuyerClass}, AlgoStep: {AlgoStep}, ForceRepeatJ: {ForceRepeatJ}, RepeatedProposal: {RepeatedProposal}, BoughtPreviousOffer: {BoughtPreviousOffer}, OfferStep: {OfferStep} }}";
        }
    }
}
