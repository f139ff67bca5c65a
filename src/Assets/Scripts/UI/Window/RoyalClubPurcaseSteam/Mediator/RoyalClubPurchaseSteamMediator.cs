/*
 * Drives the confirmation window that follows a subscription purchase. Initialize starts the
 * tap-to-continue pulse, plays the purchase sound and writes the subscribe crystal count into the
 * reward text. A tap closes the window, runs the optional callback from the runtime data, switches
 * the royal club button and reactivates the map. Dispose stops the pulse. SetModel must run before
 * any of these, since each one reads m_viewModel.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.SubscriptionOffer.Internal.Configuration;
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.ViewModel;
using I2.Loc;

namespace Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.Mediator
{
    public sealed class RoyalClubPurchaseSteamMediator : IRoyalClubPurchaseSteamMediator
    {
        private readonly IRoyalClubPurchaseSteamRuntimeData m_runtimeData;
        private readonly EventHolder m_eventHolder;

        private IRoyalClubPurchaseSteamViewModel m_viewModel;


        public RoyalClubPurchaseSteamMediator(IRoyalClubPurchaseSteamRuntimeData runtimeData, EventHolder eventHolder)
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
        }


        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IRoyalClubPurchaseSteamViewModel;
        }

        public void Initialize()
        {
            m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();
            Singleton<ApplicationContainer>.Instance.AudioController.OnPurchaseSound();
            SetUpRewardCount();
        }


        public void OnTapToContinueClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
    
            // The callback is read from shared runtime data when the tap happens; the
            // null-conditional call skips it when nothing was set.
            m_runtimeData.OnWindowClosedAction?.Invoke();
            
            m_eventHolder.SwitchRoyalClubButton();
            m_eventHolder.OnMapActive();
        }
        
        public void Dispose()
        {
            m_viewModel.TapToContinueAnimator.EndCurrentRoutine();
        }
        
        private void SetUpRewardCount()
        {
            // The shown count is a fixed constant and is not taken from the purchase result.
            m_viewModel.CrystalRewardText.text =
                SubscriptionOfferConst.SUBSCRIBE_CRYSTALS_COUNT.ToString();
        }
    }
}
