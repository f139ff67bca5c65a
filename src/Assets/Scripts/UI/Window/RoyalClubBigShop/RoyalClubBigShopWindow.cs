/*
 * Holds the big shop window's buttons and hands all of their click handling to an injected
 * mediator. Zenject calls Construct first, which links the view model, the window and the
 * mediator. Initialize binds the nine buttons and then lets the mediator set up the window. Show
 * only asks the mediator for UpdateWindow. Dispose unbinds the same buttons and lets the mediator
 * clean up.
 */
using Assets.Scripts.UI.Window.RoyalClubBigShop.Mediator;
using Assets.Scripts.UI.Window.RoyalClubBigShop.ViewModel;
using Zenject;

namespace Assets.Scripts.UI.Window.RoyalClubBigShop
{
    public sealed class RoyalClubBigShopWindow : BaseWindow
    {
        /// <summary>
        /// Assigned in the inspector. It supplies every button bound below and gets a
        /// back-reference to this window in Construct.
        /// </summary>
        [UnityEngine.SerializeField]
        private RoyalClubBigShopViewModel m_viewModel;

        /// <summary>
        /// Set only in Construct, so Initialize, Show and Dispose all depend on injection having
        /// run first.
        /// </summary>
        private IRoyalClubBigShopMediator m_mediator;


        [Inject]
        private void Construct(IRoyalClubBigShopMediator mediator)
        {
            // ThisWindow is set before SetModel, so the mediator already receives a view model
            // that knows its window.
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            SubscribeButtons();
            
            m_mediator.InitializeWindow();
        }

        public override void Show()
        {
            m_mediator.UpdateWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            
            UnSubscribeButtons();
            
            m_mediator.DisposeWindow();
        }


        /// <summary>
        /// Binds each button to the mediator handler that matches it. UnSubscribeButtons must list
        /// the same nine pairs, or a listener stays attached after Dispose.
        /// </summary>
        private void SubscribeButtons()
        {
            m_viewModel.CoreLoopButton.onClick.AddListener(m_mediator.OnCoreLoopButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            
            m_viewModel.FreeOfferButton.onClick.AddListener(m_mediator.OnFreeOfferButtonClick);
            m_viewModel.The3CrownsOfferButton.onClick.AddListener(m_mediator.On3CrowOfferButtonClick);
            m_viewModel.The15CrownsOfferButton.onClick.AddListener(m_mediator.On15CrowOfferButtonClick);
            m_viewModel.The30CrownsOfferButton.onClick.AddListener(m_mediator.On30CrowOfferButtonClick);
            m_viewModel.The50CrownsOfferButton.onClick.AddListener(m_mediator.On50CrowOfferButtonClick);
            m_viewModel.The100CrownsOfferButton.onClick.AddListener(m_mediator.On100CrowOfferButtonClick);
            m_viewModel.SubscriptionOfferButton.onClick.AddListener(m_mediator.OnSubscriptionOfferButtonClick);
        }
        
        /// <summary>
        /// Each method group here builds a new delegate, yet removal still matches because it has
        /// the same target and method as the added one. If m_mediator were replaced between
        /// Initialize and Dispose, these removals would miss.
        /// </summary>
        private void UnSubscribeButtons()
        {
            m_viewModel.CoreLoopButton.onClick.RemoveListener(m_mediator.OnCoreLoopButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            
            m_viewModel.FreeOfferButton.onClick.RemoveListener(m_mediator.OnFreeOfferButtonClick);
            m_viewModel.The3CrownsOfferButton.onClick.RemoveListener(m_mediator.On3CrowOfferButtonClick);
            m_viewModel.The15CrownsOfferButton.onClick.RemoveListener(m_mediator.On15CrowOfferButtonClick);
            m_viewModel.The30CrownsOfferButton.onClick.RemoveListener(m_mediator.On30CrowOfferButtonClick);
            m_viewModel.The50CrownsOfferButton.onClick.RemoveListener(m_mediator.On50CrowOfferButtonClick);
            m_viewModel.The100CrownsOfferButton.onClick.RemoveListener(m_mediator.On100CrowOfferButtonClick);
            m_viewModel.SubscriptionOfferButton.onClick.RemoveListener(m_mediator.OnSubscriptionOfferButtonClick);
        }
    }
}
