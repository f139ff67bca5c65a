namespace Assets.Scripts.UI.Window.FacebookAttentionWindow.Mediators
{
    /// <summary>
    /// Mediator interface for the facebook attention window.
    /// </summary>
    public interface IFacebookAttentionWindowMediator : IMediator
    {
        /// <summary>
        /// Handles the try again button.
        /// </summary>
        void OnTryAgainButtonClick();
    }
}
