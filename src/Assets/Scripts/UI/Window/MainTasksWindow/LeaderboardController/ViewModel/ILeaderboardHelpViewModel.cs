/*
 * View model for the leaderboard help window, exposing only its close button.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController.ViewModel
{
    public interface ILeaderboardHelpViewModel : IViewModel
    {
        Button CloseWindowButton { get; }
    }
}
