/*
 * Connects the no-ads popup's buttons to the ads-check service. The view model supplied by the
 * popup provides ThisWindow, which is closed through the event holder. Refresh closes the window
 * first and calls the service after a 300 ms wait. Close notifies the service first, which also
 * drops its callbacks, and then closes the window.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using Cysharp.Threading.Tasks;
using Scripts.System.Tools.AdsChargesCheck.Abstraction;
using Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup.ViewModel;

namespace Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup.Mediator
{
    public sealed class NoAdPlacementMediator : INoAdPlacementMediator, IMediator
    {
        private readonly IAdsChargesCheckUIService m_uiAdsService;
        private readonly EventHolder m_eventHolder;

        private INoAdPlacementViewModel m_viewModel;

        public NoAdPlacementMediator(IAdsChargesCheckUIService uiAdsService, EventHolder eventHolder)
        {
            m_uiAdsService = uiAdsService;
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The cast yields null for any other view model type, and the later ThisWindow reads
            // would then throw.
            m_viewModel = viewModel as INoAdPlacementViewModel;
        }

        public void OnRefreshButtonClick()
        {
            RefreshTaskAsync().Forget();
        }

        private async UniTask RefreshTaskAsync()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            // The true argument makes the wait ignore the time scale, so it still ends when the
            // game is paused.
            await UniTask.Delay(300, true);
            m_uiAdsService.HandleRefreshRequest();
        }

        public void OnCloseButtonClick()
        {
            m_uiAdsService.HandleCloseRequest();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
    }
}
