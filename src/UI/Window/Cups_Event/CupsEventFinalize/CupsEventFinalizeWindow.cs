/*
 * Puts the finalize window's serialized view model in front of an injected mediator and passes
 * lifecycle steps and button clicks on to it. Construct must run first, because it gives the view
 * model its window reference and hands the model to the mediator that Initialize then calls. Show
 * makes the mediator run its logic. Dispose only unhooks the buttons, while Close disposes the
 * mediator.
 */
using Assets.Scripts.UI.Window;
using UI.Window.Cups_Event.CupsEventFinalize.Mediator;
using UI.Window.Cups_Event.CupsEventFinalize.RuntimeData;
using UI.Window.Cups_Event.CupsEventFinalize.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace UI.Window.Cups_Event.CupsEventFinalize
{
    public class CupsEventFinalizeWindow : BaseWindow
    {
        [SerializeField] private CupsEventFinalizeViewModel m_viewModel;

        private ICupsEventFinalizeMediator m_mediator;

        [Inject]
        public void Construct(ICupsEventFinalizeMediator mediator)
        {
            // Set before SetModel, so the mediator already sees a view model that points back to
            // this window.
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            m_mediator.Initialize();
            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();
            
            m_mediator.Execute();
        }

        public override void Dispose()
        {
            base.Dispose();
            
            DisposeButtons();
        }

        public override void Close()
        {
            base.Close();
            
            // The mediator is disposed on Close, not on Dispose, so a closed window keeps its
            // button listeners until Dispose runs.
            m_mediator.Dispose();
        }

        private void InitializeButtons()
        {
            m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnConfirmButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeButtons()
        {
            // RemoveListener matches by delegate equality, so removal only works while m_mediator
            // is the same instance that was used to add the listeners.
            m_viewModel.ConfirmButton.onClick.RemoveListener(m_mediator.OnConfirmButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
