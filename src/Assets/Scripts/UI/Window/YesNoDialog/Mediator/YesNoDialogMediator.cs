/*
 * Fills a yes/no dialog from its data model and closes it after either answer. SetModel must run
 * before ExecutShow, which sets the message and, for each optional text element the view has,
 * either the given text or a fallback. A null header hides the header object, while null button
 * texts fall back to localized yes/no strings. Each click runs its optional callback, then closes
 * the window through the global event holder.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.YesNoDialog.Models;
using I2.Loc;


namespace Assets.Scripts.UI.Window.YesNoDialog.Mediator
{
    public class YesNoDialogMediator : IYesNoDialogMediator
    {
        public YesNoDialogMediator(YesNoDialogDataModel yesNoDialogDataModel)
        {
            m_dataModel = yesNoDialogDataModel;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IYesNoDialogViewModel;
        }

        public void ExecutShow()
        {
            m_viewModel.TextMessage.text = m_dataModel.Message;
            // Views without a header text skip this; with one, a null header hides the element
            // instead of leaving old text.
            if (m_viewModel.TextHeader != null)
            {
                if (m_dataModel.Header != null)
                    m_viewModel.TextHeader.text = m_dataModel.Header;
                else
                    m_viewModel.TextHeader.gameObject.SetActive(false);
            }
            if (m_viewModel.TextYes != null)
            {
                // A null label falls back to the shared localized yes text; a non-null label, even
                // an empty one, is shown as given.
                if (m_dataModel.YesBttonText != null)
                    m_viewModel.TextYes.text = m_dataModel.YesBttonText;
                else
                    m_viewModel.TextYes.text = LocalizationManager.GetTranslation("common/btn_yes");
            }
            if (m_viewModel.TextNo != null)
            {
                if (m_dataModel.NoButtonText != null)
                    m_viewModel.TextNo.text = m_dataModel.NoButtonText;
                else
                    m_viewModel.TextNo.text = LocalizationManager.GetTranslation("common/btn_no");
            }

        }

        public void OnYesButtonClick()
        {
            // The answer callback runs before the close request, so it sees the dialog still open.
            if (m_dataModel.OnYes != null)
                m_dataModel.OnYes();
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        public void OnNoButtanClick()
        {
            if (m_dataModel.OnNo != null)
                m_dataModel.OnNo();
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        private IYesNoDialogViewModel m_viewModel;
        private YesNoDialogDataModel m_dataModel;
    }
}
