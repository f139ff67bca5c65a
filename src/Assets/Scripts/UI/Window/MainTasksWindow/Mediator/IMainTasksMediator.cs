/*
 * Mediator contract for the main tasks window: setup, display and closing, with or without
 * animation. It also covers tab closing, button interactivity, notification images, and clicks for
 * tasks, leaderboard, achievements and the stars counter.
 */
namespace Assets.Scripts.UI.Window.MainTasksWindow.Mediator
{
    public interface IMainTasksMediator : IMediator
    {
        void SetUpWindow();
        void DisplayWindow();
        void CloseWindow();
        void CloseAllTabs();
        void OnCloseButtonClick();
        void SetButtonsActivity(bool isInteractable);
        void SetNotificationImages();
        void CloseWindowWithAnimation(bool showPanel);
        void OnTasksButtonClick();
        void OnLeaderboardButtonClick();
        void OnAchievementsButtonClick();
        void OnStarsCounterClick();
    }
}
