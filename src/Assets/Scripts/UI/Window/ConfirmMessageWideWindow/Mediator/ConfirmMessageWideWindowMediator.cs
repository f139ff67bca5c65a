/*
 * Drives a two-button confirmation window. ExecutShow writes the header and message from the data
 * model into the view model's labels. Each button clears both stored callbacks, runs its own,
 * plays the click sound and closes the window.
 */
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Models;

namespace Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Mediator
{
    public class ConfirmMessageWideWindowMediator : IConfirmMessageWideWindowMediator
    {
        private IConfirmMessageWideWindowViewModel m_viewModel;
        private ConfirmMessageWideWindowDataModel m_dataModel;

        /// <summary>
        /// Applies the texts. Any callback assigned before showing stays in place until
        /// a button is pressed.
        /// </summary>
        public void ExecutShow()
        {
            InitializeTextComponents(m_dataModel.Header, m_dataModel.Message);
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IConfirmMessageWideWindowViewModel;
        }

        public void OnOkButtonClick()
        {
            // The callback is copied and both slots cleared before invoking it, so anything the
            // callback assigns to the data model survives, and a second press finds no action to
            // run.
            var confirmAction = m_dataModel.ConfirmAction;
            ClearActions();
            confirmAction?.Invoke();

            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void OnCancelButtonClick()
        {
            var cancelAction = m_dataModel.CancelAction;
            ClearActions();
            cancelAction?.Invoke();

            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
            // Same steps as OK, except that the last argument passed to OnWindowCloseNew is false.
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, false);
        }

        private void InitializeTextComponents(string headerText, string messageText)
        {
            m_viewModel.HeaderText.text = headerText;
            m_viewModel.MessageText.text = messageText;
        }

        /// <summary>
        /// Both slots are cleared whichever button is pressed, so the action that was not chosen is
        /// dropped too.
        /// </summary>
        private void ClearActions()
        {
            m_dataModel.ConfirmAction = null;
            m_dataModel.CancelAction = null;
        }
    }
}
