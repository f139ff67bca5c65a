using System;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Mediator
{
    /// <summary>
    /// Mediator interface for the Cups leaderboard window.
    /// </summary>
    public interface ICupsLeaderboardWindowMediator : IMediator
    {
        /// <summary>
        /// Handles the timer tick specific for Cups leaderboard.
        /// </summary>
        /// <param name="span">
        /// The given time span.
        /// </param>
        void TimerTick(TimeSpan span);
        
        /// <summary>
        /// Executes the close window.
        /// </summary>
        void ExecutClose();
        
        /// <summary>
        /// Handles the 'Play' button on click event
        /// for the Cups leaderboard window.
        /// </summary>
        void OnPlayButtonClicked();

        /// <summary>
        /// Handles the 'Help' button on click event.
        /// </summary>
        void OnHelpButtonClick();

        /// <summary>
        /// Handles the 'Close window' close button on click event.
        /// </summary>
        void OnCloseButtonClick();
        
        /// <summary>
        /// Executes the initialize.
        /// </summary>
        void ExecutInitialize();

        /// <summary>
        /// Handles the action of the claim rewards button.
        /// </summary>
        void ClaimRewardsButtonAction();
    }
}
