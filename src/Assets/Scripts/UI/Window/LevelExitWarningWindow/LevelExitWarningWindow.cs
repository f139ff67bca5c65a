/*
 * Connects the level exit warning window's inspector-assigned view model to a mediator that
 * Zenject injects. Construct points the view model back at this window and passes it to the
 * mediator, so it has to run before Initialize subscribes the continue and close buttons to
 * mediator handlers. Show and Close run the base behavior first and then have the mediator fill or
 * reset the view.
 */
using Assets.Scripts.UI.Window.LevelExitWarningWindow.Mediator;
using Assets.Scripts.UI.Window.LevelExitWarningWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.LevelExitWarningWindow
{
    public class LevelExitWarningWindow : BaseWindow
    {
        [SerializeField] private LevelExitWarningViewModel m_viewModel;

        private ILevelExitWarningMediator m_mediator;

        [Inject]
        public void Construct(ILevelExitWarningMediator mediator)
        {
            m_mediator = mediator;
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
        
        public override void Close()
        {
            base.Close();
            m_mediator.ResetWindow();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
        }
        
        private void InitializeButtons()
        {
            m_viewModel.ContinueButton.onClick.AddListener(m_mediator.OnContinueButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }
        
        private void DisposeButtons()
        {
            // Method groups taken from the same mediator instance produce equal delegates, so
            // these calls remove the listeners that InitializeButtons added.
            m_viewModel.ContinueButton.onClick.RemoveListener(m_mediator.OnContinueButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
