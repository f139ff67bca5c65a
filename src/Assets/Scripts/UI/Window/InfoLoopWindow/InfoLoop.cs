/*
 * Window with a tap-to-continue prompt that delegates its logic to an injected IInfoLoopMediator.
 * Construct links the view model to this window and hands it to the mediator. Show starts the
 * mediator's prompt after the base show, Close stops it after the base close, and the close button
 * calls the mediator's OnClose.
 */
using Assets.Scripts.UI.Window.InfoLoopWindow.Mediator;
using Assets.Scripts.UI.Window.InfoLoopWindow.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.InfoLoopWindow
{
    public class InfoLoop : BaseWindow
    {
        [SerializeField] private InfoLoopViewModel m_viewModel = null;

        private IInfoLoopMediator m_mediator;

        [Inject]
        public void Construct(IInfoLoopMediator infoLoopMediator)
        {
            m_mediator = infoLoopMediator;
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
            m_mediator.ExecutClose();
        }

        private void InitializeButton()
        {
            m_viewModel.BuutonClose.onClick.AddListener(m_mediator.OnClose);
        }
    }
}
