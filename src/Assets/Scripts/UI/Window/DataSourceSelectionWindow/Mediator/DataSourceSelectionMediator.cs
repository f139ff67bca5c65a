/*
 * Mediator for the data source selection dialog. SetUpWindow copies the header and message strings
 * from runtime data into the view model's text fields. Each of the two buttons runs its own
 * runtime callback, plays the click sound and raises the close event, in that order. SetModel must
 * come first, since every other method reads the view model.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.DataSourceSelectionWindow.RuntimeData;
using Assets.Scripts.UI.Window.DataSourceSelectionWindow.ViewModel;

namespace Assets.Scripts.UI.Window.DataSourceSelectionWindow.Mediator
{
    public class DataSourceSelectionMediator : IDataSourceSelectionMediator
    {
        private readonly IDataSourceSelectionRuntimeData m_runtimeData;

        private readonly EventHolder m_eventHolder;
        private IDataSourceSelectionViewModel m_viewModel;

        /// <summary>
        /// The constructor takes the concrete runtime data type but stores it only through its
        /// interface.
        /// </summary>
        public DataSourceSelectionMediator(DataSourceSelectionRuntimeData runtimeData, EventHolder eventHolder)
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IDataSourceSelectionViewModel;
        }

        public void SetUpWindow()
        {
            // The strings are read at call time, so runtime data must be filled before SetUpWindow
            // runs.
            InitializeTextComponents(m_runtimeData.HeaderText, m_runtimeData.MessageText);
        }

        public void OnOkButtonClick()
        {
            // The local-save callback runs before the sound and the close event, and it is skipped
            // when null.
            m_runtimeData.OnLocalSaveAction?.Invoke();
            ApplicationContainer.Instance.AudioController.OnButtonClickSound();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void OnCancelButtonClick()
        {
            // Same sequence as the OK button, but it runs the source callback instead.
            m_runtimeData.OnSourceAction?.Invoke();
            ApplicationContainer.Instance.AudioController.OnButtonClickSound();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        /// <summary>
        /// Overwrites both text components; a null string is passed through to the text fields as
        /// given.
        /// </summary>
        private void InitializeTextComponents(string headerText, string messageText)
        {
            m_viewModel.HeaderText.text = headerText;
            m_viewModel.MessageText.text = messageText;
        }
    }
}
