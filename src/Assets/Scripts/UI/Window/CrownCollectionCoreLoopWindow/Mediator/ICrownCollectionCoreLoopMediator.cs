namespace Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.Mediator
{
    /// <summary>
    /// Mediator interface for the Crown Collection Core Loop window.
    /// </summary>
    public interface ICrownCollectionCoreLoopMediator : IMediator
    {
        /// <summary>
        /// Handles the view close button on click event.
        /// </summary>
        void OnCloseButtonClick();
    }
}
