/*
 * Handles the warning window's install button. A click runs the callback held in the runtime data
 * when one is set, then plays the button click sound from the application container. Unlike the
 * confirm flow, it does not close the window itself.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.RuntimeData;
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.ViewModel;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.Mediator
{
    public class AutoUpdateWarningMediator : IAutoUpdateWarningMediator
    {
        private readonly IAutoUpdateWarningRuntimeData m_runtimeData;
        private readonly AudioController m_audioController;
        private IAutoUpdateWarningViewModel m_viewModel;

        public AutoUpdateWarningMediator(IAutoUpdateWarningRuntimeData runtimeData)
        {
            m_runtimeData = runtimeData;
            
            m_audioController = Singleton<ApplicationContainer>.Instance.AudioController;
        }

        public void SetModel(IViewModel viewModel)
        {
            var warningViewModel = viewModel as IAutoUpdateWarningViewModel;
            m_viewModel = warningViewModel;
        }

        public void OnInstallButtonClick()
        {
            // Null-conditional, so a click with no callback assigned still plays the sound.
            m_runtimeData.OnInstallButtonClick?.Invoke();
            m_audioController.OnButtonClickSound();
        }
    }
}
