namespace Assets.Scripts.UI.Window.GetRewardWindow.Mediator
{
    /// <summary>
    /// Mediator for the Get Reward window, implementing IMediator.
    /// </summary>
    public interface IGetRewardMediator : IMediator
    {
        /// <summary>
        /// Awake to make sure certain portions of UI are invisble
        /// until they need to be shown.
        /// </summary>
        void  InitializeWindow();

        /// <summary>
        /// Closes the window when TTC button clicked.
        /// </summary>
        void TTCButtonClick();

        /// <summary>
        /// Reads the specifier to determine the window content's
        /// visibility state and displays the window accordingly.
        /// </summary>
        void DisplayWindowContent();

        /// <summary>
        /// Closes the 'Get reward' window instance.
        /// </summary>
        void CloseWindow();
    }
}
