/*
 * Decides which first-purchase offer cards the window shows and where. DisplayWindowContent reads
 * ShowType from the runtime data: DoubleTicket considers both offers, and any other value
 * considers a single one. A card is shown only if the offer controller reports its offer active.
 * Shown cards are initialized with the window, the runtime close action and the from-shop flag,
 * then positioned from the view model. Closing the window runs the runtime close action once and
 * clears it.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.Mediator;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.RuntimeData;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.ViewModel;

namespace Assets.Scripts.UI.Window.FirstPurchaseOffer.Mediator
{
    public class FirstPurchaseOfferMediator : IFirstPurchaseOfferMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly FirstPurchaseOfferRuntimeData m_runtimeData;

        private IFirstPurchaseOfferViewModel m_viewModel;

        /// <summary>
        /// The view model arrives later through SetModel, which must run before any display or
        /// close call.
        /// </summary>
        public FirstPurchaseOfferMediator(EventHolder eventHolder, FirstPurchaseOfferRuntimeData runtimeData)
        {
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IFirstPurchaseOfferViewModel;
        }

        public void DisplayWindowContent()
        {
            if (m_runtimeData.ShowType == Data.FirstPurchaseOfferShowType.DoubleTicket)
            {
                DisplayDoubleOffer();
            }
            else
            {
                DisplaySingleOffer();
            }
        }

        public void CloseWindow()
        {
            
        }

        /// <summary>
        /// The window closes first and the stored action runs next. Clearing it afterwards keeps a
        /// later close from running it again. Cards keep the delegate they received in Initialize,
        /// because clearing this property does not change their fields.
        /// </summary>
        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            m_runtimeData.OnCloseWindowAction?.Invoke();
            m_runtimeData.OnCloseWindowAction = null;
        }

        #region Private Methods

        /// <summary>
        /// Both cards are hidden first. A ShowType that matches neither single type, or an inactive
        /// offer, leaves the window with no card.
        /// </summary>
        private void DisplaySingleOffer()
        {
            m_viewModel.BoostersOffer.gameObject.SetActive(false);
            m_viewModel.CrystalsOffer.gameObject.SetActive(false);

            if (m_runtimeData.ShowType == Data.FirstPurchaseOfferShowType.SingleBoosterTicket)
            {
                if (ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Boosters))
                {
                    m_viewModel.BoostersOffer.gameObject.SetActive(true);
                    m_viewModel.BoostersOffer.Initialize(FirstPurchaseOfferType.Boosters, m_viewModel.ThisWindow, m_runtimeData.OnCloseWindowAction);
                    m_viewModel.BoostersOffer.SetUpFooterView(m_runtimeData.IsOpenedFromShop);
                    m_viewModel.BoostersOffer.SetUpView(m_viewModel.SingleElementPosition);
                }
            }
            else if (m_runtimeData.ShowType == Data.FirstPurchaseOfferShowType.SingleCrystalTicket)
            {
                if (ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals))
                {
                    m_viewModel.CrystalsOffer.gameObject.SetActive(true);
                    m_viewModel.CrystalsOffer.Initialize(FirstPurchaseOfferType.Crystals, m_viewModel.ThisWindow, m_runtimeData.OnCloseWindowAction);
                    m_viewModel.CrystalsOffer.SetUpFooterView(m_runtimeData.IsOpenedFromShop);
                    m_viewModel.CrystalsOffer.SetUpView(m_viewModel.SingleElementPosition);
                }
            }
        }

        private void DisplayDoubleOffer()
        {
            m_viewModel.BoostersOffer.gameObject.SetActive(false);
            m_viewModel.CrystalsOffer.gameObject.SetActive(false);

            // Counts the activated cards to pick the layout below.
            var count = 0;
            if (ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Boosters))
            {
                m_viewModel.BoostersOffer.gameObject.SetActive(true);
                ++count;
                m_viewModel.BoostersOffer.Initialize(FirstPurchaseOfferType.Boosters, m_viewModel.ThisWindow, m_runtimeData.OnCloseWindowAction);
                m_viewModel.BoostersOffer.SetUpFooterView(m_runtimeData.IsOpenedFromShop);
            }

            if (ApplicationContainer.Instance.FirstPurchaseOfferController.IsOfferActive(FirstPurchaseOfferType.Crystals))
            {
                m_viewModel.CrystalsOffer.gameObject.SetActive(true);
                ++count;
                m_viewModel.CrystalsOffer.Initialize(FirstPurchaseOfferType.Crystals, m_viewModel.ThisWindow, m_runtimeData.OnCloseWindowAction);
                m_viewModel.CrystalsOffer.SetUpFooterView(m_runtimeData.IsOpenedFromShop);
            }

            // With no active offer, both cards stay hidden at their previous positions.
            if (count <= 0)
                return;

            // Both cards move to the single position because only one is visible. For example,
            // active boosters and inactive crystals give count 1: the boosters card shows at
            // SingleElementPosition, and the hidden crystals card is moved there too.
            if (count == 1)
            {
                m_viewModel.BoostersOffer.SetUpView(m_viewModel.SingleElementPosition);
                m_viewModel.CrystalsOffer.SetUpView(m_viewModel.SingleElementPosition);
            }
            else
            {
                // With two active offers, boosters go on the left and crystals on the right.
                m_viewModel.BoostersOffer.SetUpView(m_viewModel.DoubleElementLeftPosition);
                m_viewModel.CrystalsOffer.SetUpView(m_viewModel.DoubleElementRightPosition);
            }
        }

        #endregion

    }
}
