/*
 * Handles the close button of the cups core-loop window. SetModel stores the view model, and
 * OnCloseButtonClick asks the shared EventHolder to close the window that model refers to.
 * SetModel must run before any click.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow.Models;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow.Mediator
{
    public class CupsCoreloopWindowMediator : ICupsCoreloopWindowMediator
    {
        private readonly EventHolder _eventHolder;
        private ICupsCoreloopWindowViewModel m_viewModel;
        
        public CupsCoreloopWindowMediator(EventHolder eventHolder) => _eventHolder = eventHolder;

        /// <summary>
        /// The as cast gives null for a model that is not an ICupsCoreloopWindowViewModel, and the
        /// next close click then throws when it reads ThisWindow.
        /// </summary>
        public void SetModel(IViewModel viewModel) => 
            m_viewModel = viewModel as ICupsCoreloopWindowViewModel;

        public void OnCloseButtonClick() =>
            _eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow,
               true, true);
    }
}
