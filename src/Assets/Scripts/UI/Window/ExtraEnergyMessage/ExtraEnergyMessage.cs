/*
 * Hands its serialized view model to an injected mediator and forwards the window's show, close
 * and close-button events to it. Construct must run before Initialize. Initialize subscribes the
 * mediator's OnClose to the close button, and Show lets the mediator start its coroutine on this
 * window.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.ExtraEnergyMessage.Mediator;
using Assets.Scripts.UI.Window.ExtraEnergyMessage.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.ExtraEnergyMessage
{
    class ExtraEnergyMessage : BaseWindow
    {
        [SerializeField]
        private ExtraEnergyMessageViewModel m_viewModel;

        private IExtraEnergyMessageMediator m_mediator;

        [Inject]
        public void Construct(IExtraEnergyMessageMediator extraEnergyMessageMediator)
        {
            m_mediator = extraEnergyMessageMediator;
            // ThisWindow is set before SetModel so the mediator, once it holds the model, can
            // start coroutines on this window and ask for it to be closed.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializButton();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.ExecutShow();
        }

        public override void Close()
        {
            base.Close();
            m_mediator.ExecutClose();
        }

        private void InitializButton()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnClose);
        }   
    } 
}
