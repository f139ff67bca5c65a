namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Data
{
    /// <summary>
    /// Represents the state of the Cups_LeaderboardWindow.
    /// </summary>
    public enum CupsLeaderboardWindowState
    {
        /// <summary>
        /// Indicates that the window has an active cups event.
        /// </summary>
        ActiveEvent,

        /// <summary>
        /// Indicates that the window has an inactive cups event
        /// with some rewards to collect.
        /// </summary>
        InActiveEventWithReward,

        /// <summary>
        /// Indicates that the window has an inactive cups event
        /// with no rewards to collect and no next cups event
        /// is currently running.
        /// </summary>
        InActiveEventWithOutReward
    }
}
