/*
 * Binds the royal club offer window's buttons to its mediator. Zenject injects the mediator
 * through Construct, which links the serialized view model to this window and to the mediator.
 * Initialize then adds fourteen click listeners and has the mediator fill the content and cache
 * the tips. Dispose removes the same listeners and disposes the mediator.
 */
using UI.Window.OldRoyalClub.Mediator;
using UI.Window.OldRoyalClub.ViewModel;
using Assets.Scripts.UI.Window;
using UnityEngine;
using Zenject;

namespace UI.Window.OldRoyalClub
{
    public class OldRoyalClubWindow : BaseWindow
    {
        [SerializeField] private OldRoyalClubViewModel m_viewModel;
        
        private IOldRoyalClubWindowMediator m_mediator;
        
        [Inject]
        public void Construct(IOldRoyalClubWindowMediator mediator)
        {
            m_mediator = mediator;

            // SetModel receives a view model whose ThisWindow already points here; the mediator
            // passes that reference when it closes the window.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
            // Content setup follows the listeners; until it runs, tip handlers would find no
            // cached tips.
            m_mediator.InitializeWindowContent();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
            // The mediator disposes its cached tips, so Initialize must have run before this.
            m_mediator.Dispose();
        }
        
        private void InitializeButtons()
        {
            // Each button maps to one mediator method, and the close-tip button hides every tip. A
            // new tip button needs a handler here, a matching removal in DisposeButtons, and an
            // entry in the view model's tip list.
            m_viewModel.BuyButton.onClick.AddListener(m_mediator.OnPurchaseOfferButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseWindowButtonClick);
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
        }

        private void DisposeButtons()
        {
            // RemoveListener matches only the same mediator instance and method, so each line here
            // must mirror one in InitializeButtons.
            m_viewModel.BuyButton.onClick.RemoveListener(m_mediator.OnPurchaseOfferButtonClick);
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
        }
    }
}
