/*
 * Runs the free-crystal window's behaviour: it fills in the crystal label, handles claim and close
 * clicks, and raises app-wide events through EventHolder once the window has closed. The view
 * model arrives later through SetModel. The runtime data supplies the callback to run after
 * closing or claiming. The subscription controller decides whether a claim is granted.
 */
namespace Assets.Scripts.System.Tools.FreeCrystalWindow.Mediator
{
    using UI.RuntimeData;
    using UI.ViewModel;
    using Assets.Scripts.UI.Window;
    using SubscriptionOffer.Internal.Configuration;

    public class FreeCrystalMediator : IFreeCrystalMediator
    {
        private IFreeCrystalViewModel _viewModel;
        
        private readonly IFreeCrystalRuntimeData _runtimeData;
        private readonly ISubscriptionOfferController _controller;
        private readonly EventHolder _eventHolder;
        
        public FreeCrystalMediator(IFreeCrystalRuntimeData runtimeData, ISubscriptionOfferController subscriptionOfferController, EventHolder eventHolder)
        {
            _runtimeData = runtimeData;
            _controller = subscriptionOfferController;
            _eventHolder = eventHolder;
        }
        
        public void SetModel(IViewModel viewModel)
        {
            // The model must implement IFreeCrystalViewModel; otherwise the cast yields null and
            // every later call here that uses _viewModel fails.
            _viewModel = viewModel as IFreeCrystalViewModel;
        }

        public void ConfigureWindow()
        {
            // Prefixes the daily count with a plus sign, so a count of 5 shows as "+5".
            _viewModel.CrystalCountText.text = string.Format(format: "+{0}", arg0: SubscriptionOfferConst.DAILY_CRYSTALS_COUNT);
        }
        
        public void OnClaimButtonClick()
        {
            // Status is refreshed first so the availability check below reads current subscription
            // state; when no reward is available the click does nothing and the window stays open.
            _controller.UpdateSubscriptionStatus();
            
            if (_controller.IsCrystalRewardAvailable())
            {
                _eventHolder.OnWindowCloseNew(_viewModel.ThisWindow, true, true);
                
                _controller.RewardCrystals(_runtimeData.OnCloseAction);
            }
        }

        public void OnCloseButtonClick()
        {
            _eventHolder.OnWindowCloseNew(_viewModel.ThisWindow, true, true);

            // The null-conditional call lets the close button work even when no callback was set.
            _runtimeData.OnCloseAction?.Invoke();
        }
        
        public void WindowClose()
        {
            _eventHolder.OnInventoryCounterChanged();
            _eventHolder.OnMapActive();
        }
    }
}
