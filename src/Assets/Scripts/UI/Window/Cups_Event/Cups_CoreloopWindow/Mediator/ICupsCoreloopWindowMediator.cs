namespace Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow.Mediator
{
    /// <summary>
    /// Mediator interface for the Cups core loop window.
    /// </summary>
    public interface ICupsCoreloopWindowMediator : IMediator
    {
        /// <summary>
        /// Handles the close button on click event.
        /// </summary>
        void OnCloseButtonClick();
    }
}
