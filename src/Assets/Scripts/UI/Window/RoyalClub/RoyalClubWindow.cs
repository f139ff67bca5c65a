/*
 * Connects a Zenject-built window to a mediator that holds its behavior. Injection runs Construct,
 * which stores the mediator, gives the serialized view model a back reference to this window and
 * hands that model to the mediator. Initialize then subscribes mediator handlers to every button
 * in the view model and asks the mediator to fill the window content. Dispose releases the
 * mediator and removes the same subscriptions. Construct has to run before Initialize or Dispose,
 * since both use the mediator it stores.
 */
using Assets.Scripts.UI.Window.RoyalClub.Mediator;
using Assets.Scripts.UI.Window.RoyalClub.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.RoyalClub
{
    public class RoyalClubWindow : BaseWindow
    {
        /// <summary>
        /// Assigned in the Inspector; this same instance is passed to the mediator, so the window
        /// and the mediator work on one shared model.
        /// </summary>
        [SerializeField] private RoyalClubViewModel m_viewModel;

        /// <summary>
        /// Null until Construct runs; every later method uses it without a check.
        /// </summary>
        private IRoyalClubWindowMediator m_mediator;
        
        #region Construct

        /// <summary>
        /// Zenject calls this method after building the object and passes in the bound mediator, so
        /// the window gets its dependency here rather than through a constructor.
        /// </summary>
        [Inject]
        public void Construct(IRoyalClubWindowMediator mediator)
        {
            m_mediator = mediator;
            // Set before SetModel so the model already points back at this window when the
            // mediator receives it.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        #endregion

        #region Setup

        public override void Initialize()
        {
            base.Initialize();

            // Buttons are wired before the content is set up, so every handler is already
            // subscribed by the time the mediator fills the window.
            InitializeButtons();

            m_mediator.InitializeWindowContent();
        }

        public override void Dispose()
        {
            base.Dispose();

            // Releases the mediator, then removes every listener that Initialize added.
            m_mediator.Dispose();
            DisposeButtons();
        }

        #endregion

        #region Buttons
        
        /// <summary>
        /// Each button gets exactly one mediator method. DisposeButtons must remove the same pairs,
        /// because RemoveListener matches by delegate, so a pair added here but missing there stays
        /// subscribed.
        /// </summary>
        private void InitializeButtons()
        {
            m_viewModel.FirstOfferButton.onClick.AddListener(m_mediator.OnPurchaseFirstOfferButtonClick);
            m_viewModel.SecondOfferButton.onClick.AddListener(m_mediator.OnPurchaseSecondOfferButtonClick);
            m_viewModel.SubscriptionOfferButton.onClick.AddListener(m_mediator.OnPurchaseSubscriptionOfferButtonClick);
            
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseWindowButtonClick);
            // The close-tip button calls CloseAllTips rather than a handler for a single tip.
            m_viewModel.CloseTipButton.onClick.AddListener(m_mediator.CloseAllTips);

            m_viewModel.FreeSafeTipButton.onClick.AddListener(m_mediator.OnFreeSafeTipClick);
            m_viewModel.FreeStartTipButton.onClick.AddListener(m_mediator.OnFreeStartTipClick);
            m_viewModel.FreeFrezeAndHintTipButton.onClick.AddListener(m_mediator.OnFreeFreezeAndHintTipClick);
            m_viewModel.FreeSpinTipButton.onClick.AddListener(m_mediator.OnFreeSpinTipClick);
            m_viewModel.RoyalFrameTipButton.onClick.AddListener(m_mediator.OnRoyalFrameTipClick);
            m_viewModel.MoreLootTipButton.onClick.AddListener(m_mediator.OnMoreLootTipClick);
            m_viewModel.CloudOffersTipButton.onClick.AddListener(m_mediator.OnCloudOffersTipClick);
            m_viewModel.AdFreeTipButton.onClick.AddListener(m_mediator.OnAdFreeTipClick);
            m_viewModel.FreeEnergyTipButton.onClick.AddListener(m_mediator.OnFreeEnergyTipClick);
            m_viewModel.FreeBoostersTipButton.onClick.AddListener(m_mediator.OnFreeBoostersTipClick);
            m_viewModel.FreeCrystalsTipButton.onClick.AddListener(m_mediator.OnFreeCrystalsTipClick);

            // There is one crown tip for each purchase option, matching the three offer buttons
            // above.
            m_viewModel.PurchaseFirstCrownTipButton.onClick.AddListener(m_mediator.OnPurchaseFirstCrownLabelTipClick);
            m_viewModel.PurchaseSecondCrownTipButton.onClick.AddListener(m_mediator.OnPurchaseSecondCrownLabelTipClick);
            m_viewModel.PurchaseSubscriptionCrownTipButton.onClick.AddListener(m_mediator.OnPurchaseSubscriptionCrownLabelTipClick);

            m_viewModel.EnergyPoolIncreaseTipButton.onClick.AddListener(m_mediator.OnEnergyPoolTipClick);
            m_viewModel.RoyalClubMainTipButton.onClick.AddListener(m_mediator.OnRoyalClubMainTipClick);
        }
        
        /// <summary>
        /// Mirrors InitializeButtons pair for pair, so a button added to or removed from one method
        /// must change in both.
        /// </summary>
        private void DisposeButtons()
        {
            m_viewModel.FirstOfferButton.onClick.RemoveListener(m_mediator.OnPurchaseFirstOfferButtonClick);
            m_viewModel.SecondOfferButton.onClick.RemoveListener(m_mediator.OnPurchaseSecondOfferButtonClick);
            m_viewModel.SubscriptionOfferButton.onClick.RemoveListener(m_mediator.OnPurchaseSubscriptionOfferButtonClick);
                
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseWindowButtonClick);
            m_viewModel.CloseTipButton.onClick.RemoveListener(m_mediator.CloseAllTips);

            m_viewModel.FreeSafeTipButton.onClick.RemoveListener(m_mediator.OnFreeSafeTipClick);
            m_viewModel.FreeStartTipButton.onClick.RemoveListener(m_mediator.OnFreeStartTipClick);
            m_viewModel.FreeFrezeAndHintTipButton.onClick.RemoveListener(m_mediator.OnFreeFreezeAndHintTipClick);
            m_viewModel.FreeSpinTipButton.onClick.RemoveListener(m_mediator.OnFreeSpinTipClick);
            m_viewModel.RoyalFrameTipButton.onClick.RemoveListener(m_mediator.OnRoyalFrameTipClick);
            m_viewModel.MoreLootTipButton.onClick.RemoveListener(m_mediator.OnMoreLootTipClick);
            m_viewModel.CloudOffersTipButton.onClick.RemoveListener(m_mediator.OnCloudOffersTipClick);
            m_viewModel.AdFreeTipButton.onClick.RemoveListener(m_mediator.OnAdFreeTipClick);
            m_viewModel.FreeEnergyTipButton.onClick.RemoveListener(m_mediator.OnFreeEnergyTipClick);
            m_viewModel.FreeBoostersTipButton.onClick.RemoveListener(m_mediator.OnFreeBoostersTipClick);
            m_viewModel.FreeCrystalsTipButton.onClick.RemoveListener(m_mediator.OnFreeCrystalsTipClick);
            
            m_viewModel.PurchaseFirstCrownTipButton.onClick.RemoveListener(m_mediator.OnPurchaseFirstCrownLabelTipClick);
            m_viewModel.PurchaseSecondCrownTipButton.onClick.RemoveListener(m_mediator.OnPurchaseSecondCrownLabelTipClick);
            m_viewModel.PurchaseSubscriptionCrownTipButton.onClick.RemoveListener(m_mediator.OnPurchaseSubscriptionCrownLabelTipClick);

            m_viewModel.EnergyPoolIncreaseTipButton.onClick.RemoveListener(m_mediator.OnEnergyPoolTipClick);
            m_viewModel.RoyalClubMainTipButton.onClick.RemoveListener(m_mediator.OnRoyalClubMainTipClick);
        }
        
        #endregion
    }
}
