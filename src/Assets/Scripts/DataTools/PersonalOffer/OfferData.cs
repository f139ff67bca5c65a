/*
 * Groups a price, an offer model and a repeat count; ToString nests each part's own ToString
 * output.
 */
using Assets.Scripts.System.DataBase.Models.PersonalOffer;

namespace Assets.Scripts.DataTools.PersonalOffer
{
    public class OfferData
    {
        public PriceData PriceData;
        public OfferModel offerModel;
        /// <summary>
        /// Defaults to 0 until set.
        /// </summary>
        public int RepeatedTimes;

        public override string ToString()
        {
            return $"{{ PriceData: {PriceData}, offerModel: {offerModel}, RepeatedTimes: {RepeatedTimes} }}";
        }
    }
}
