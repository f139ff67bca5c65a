/*
 * Connects a serialized help view model to an injected mediator and routes the window's show and
 * button events to it. Zenject calls Construct on injection; it stores the mediator, gives the
 * view model a reference back to this window and hands the view model to the mediator. Initialize
 * and Show use the mediator, so Construct has to run before them. Show runs the base display first
 * and then lets the mediator fill the content. Initialize and Dispose add and remove the same
 * mediator method on the continue button.
 */
using Assets.Scripts.UI.Window.LevelHelpWindow.Mediator;
using Assets.Scripts.UI.Window.LevelHelpWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.LevelHelpWindow
{
    internal class LevelHelpWindow : BaseWindow
    {
        [SerializeField]
        private LevelHelpViewModel m_viewModel;

        private ILevelHelpMediator m_mediator;

        [Inject]
        public void Construct(ILevelHelpMediator mediator)
        {
            m_mediator = mediator;
            // The back-reference is set before SetModel so the mediator gets a view model that
            // already points at its window.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.DisplayWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.ContinueButton.onClick.AddListener(m_mediator.OnContinueButtonClick);
        }

        private void DisposeButtons()
        {
            // RemoveListener only detaches a delegate equal to the one added in InitializeButtons,
            // so both sides must name the same mediator method.
            m_viewModel.ContinueButton.onClick.RemoveListener(m_mediator.OnContinueButtonClick);
        }
    }
}
