namespace Assets.Scripts.UI.Window.InfoLoopWindow.Mediator
{
    /// <summary>
    /// Mediator interface for the info loop window.
    /// </summary>
    public interface IInfoLoopMediator : IMediator
    {
        /// <summary>
        /// Executes the show logic.
        /// </summary>
        void ExecutShow();
        /// <summary>
        /// Executes the close logic.
        /// </summary>
        void ExecutClose();
        /// <summary>
        /// Handles the button press to close the window
        /// </summary>
        void OnClose();
    }
}
