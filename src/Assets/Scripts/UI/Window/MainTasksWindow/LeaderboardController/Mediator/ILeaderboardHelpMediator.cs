/*
 * Mediator contract for the leaderboard help window, which only handles the close click.
 */
namespace Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController.Mediator
{
    public interface ILeaderboardHelpMediator : IMediator
    {
        void OnCloseButtonClick();
    }
}
