/*
 * Binds the leaderboard help window's view model to an injected mediator. Initialize routes the
 * close button to the mediator and Dispose unregisters it, so the listener lasts only while the
 * window is initialized.
 */
using Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController.Mediator;
using Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController
{
    public class LeaderboardHelpWindow : BaseWindow
    {
        [SerializeField]
        private LeaderboardHelpViewModel m_viewModel;

        private ILeaderboardHelpMediator m_mediator;
        
        [Inject]
        public void Construct(ILeaderboardHelpMediator mediator)
        {   
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }
        
        #region BaseWindow

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
        }

        #endregion
        
        #region Buttons

        private void InitializeButtons()
        {
            m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeButtons()
        {
            // Removes the same mediator method added in InitializeButtons; delegates with the same
            // target and method compare equal.
            m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }

        #endregion
    }
}
