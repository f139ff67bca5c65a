namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.Madiators
{
    /// <summary>
    /// Mediator interface for the 'Facebook sync' main window.
    /// </summary>
    public interface IFacebookSyncMainWindowMediator : IMediator
    {
        /// <summary>
        /// Handles the 'LoadData' button on click event.
        /// </summary>
        void OnLoadDataButtonClicked();
        
        /// <summary>
        /// Handles the 'cancel' button on click event.
        /// </summary>
        void OnCancelButtonClicked();

        /// <summary>
        /// Handles the 'Keep current data' button on click event.
        /// </summary>
        void OnKeepDataButtonClicked();
    }
}
