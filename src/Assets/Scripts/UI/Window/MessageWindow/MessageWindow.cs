/*
 * Generic message window that hands its serialized view model to an injected mediator. It calls
 * the mediator's ExecutShow on Show and subscribes the mediator's OnOkButtonClick to the OK button
 * in Initialize. Construct must run first so the mediator and ThisWindow are set.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.MessageWindow.Models;
using Assets.Scripts.UI.Window.MessageWindow.Mediator;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.MessageWindow
{
    public class MessageWindow : BaseWindow
    {
        [SerializeField]
        private MessageWindowViewModel m_viewModel;

        private IMessageWindowMediator m_mediator;

        [Inject]
        public void Construct(IMessageWindowMediator messageWindowMediator)
        {
            m_mediator = messageWindowMediator;
            // Assigned before SetModel so the mediator sees the owning window as soon as it
            // receives the model.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButton();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.ExecutShow();
        }

        public override void Close()
        {
            base.Close();
        }

        private void InitializeButton()
        {
            m_viewModel.OkButton.onClick.AddListener(m_mediator.OnOkButtonClick);
        }
    }
}
