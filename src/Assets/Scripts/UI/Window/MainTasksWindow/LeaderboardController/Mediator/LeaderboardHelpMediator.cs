/*
 * Handles the leaderboard help window's close button by asking the EventHolder to close the window
 * stored in the view model.
 */
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController.ViewModel;

namespace Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController.Mediator
{
    public class LeaderboardHelpMediator : ILeaderboardHelpMediator
    {
        private readonly EventHolder m_eventHolder;
        private ILeaderboardHelpViewModel m_viewModel;
        
        public LeaderboardHelpMediator(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            // If the model is not an ILeaderboardHelpViewModel, the cast stores null and a later
            // close click dereferences it.
            m_viewModel = viewModel as ILeaderboardHelpViewModel;
        }
        
        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
    }
}
