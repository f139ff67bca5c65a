/*
 * Fills a generic message window from its data model and closes it through the application's event
 * holder once OK is pressed. SetModel must run before ExecutShow or OnOkButtonClick, because both
 * read the stored view model.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.MessageWindow.Controller;
using Assets.Scripts.UI.Window.MessageWindow.Models;
using Assets.Scripts.UI.Window.MessageWindow.RuntimeData;
using Assets.Scripts.UI.Window.MessageWindow.ViewModel;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MessageWindow.Mediator
{
    public class MessageWindowMediator : IMessageWindowMediator
    {
        IMessageWindowViewModel m_viewModel;
        MessageWindowDataModel m_dataModel;

        public MessageWindowMediator(MessageWindowDataModel messageWindowDataModel)
        {
            m_dataModel = messageWindowDataModel;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The "as" cast leaves the field null for any other view model type, so later calls
            // would then throw.
            m_viewModel = viewModel as IMessageWindowViewModel;
        }

        public void ExecutShow()
        {
            // Null message or header values leave the prefab's existing text in place; the header
            // and button labels are also optional on the view model.
            if (m_dataModel.Message != null)
            {
                m_viewModel.Message.text = m_dataModel.Message;
            }

            if (m_viewModel.Header != null && m_dataModel.Header != null)
            {
                m_viewModel.Header.text = m_dataModel.Header;
            }

            if (m_viewModel.Button != null)
            {
                if (m_dataModel.ButtonOk != null)
                {
                    m_viewModel.Button.text = m_dataModel.ButtonOk;
                }
                else
                {
                    // Without a custom OK label the button shows the localized "common/btn_ok"
                    // text.
                    m_viewModel.Button.text = I2.Loc.LocalizationManager.GetTranslation("common/btn_ok");
                }
            }
        }

        public void OnOkButtonClick()
        {
            if (m_dataModel.OnOk != null)
            {
                m_dataModel.OnOk();
            }

            // The OK callback runs before the window is closed, so it still sees the window open.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
        }
    }
}
