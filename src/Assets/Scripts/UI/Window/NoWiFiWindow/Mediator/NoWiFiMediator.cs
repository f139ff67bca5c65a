/*
 * Handles the no-connection window's two buttons: each runs the caller's callback from runtime
 * data, then closes the window. SetModel must run first, since both handlers read ThisWindow from
 * the view model, and a model that is not an INoWiFiViewModel leaves it null.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.NoWiFiWindow.Mediator;
using Assets.Scripts.UI.Window.NoWiFiWindow.RuntimeData;
using Assets.Scripts.UI.Window.NoWiFiWindow.ViewModel;

namespace Assets.Scripts.UI.Window.NoWiFiWindow.Mediator
{
    public class NoWiFiMediator : INoWiFiMediator
    {
        private readonly INoWiFiRuntimeData m_runtimeData;
        private readonly EventHolder m_eventHolder;

        private INoWiFiViewModel m_viewModel;

        public NoWiFiMediator(INoWiFiRuntimeData runtimeData, EventHolder eventHolder)
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as INoWiFiViewModel;
        }

        public void OnRetryButtonClick()
        {
            // The callback runs before the close request, and a null callback is skipped.
            m_runtimeData.OnRetryAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void OnCloseButtonClick()
        {
            m_runtimeData.OnCloseAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
    }
}
