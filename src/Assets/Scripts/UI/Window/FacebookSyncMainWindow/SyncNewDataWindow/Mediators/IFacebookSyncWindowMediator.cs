using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Madiators;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow.Mediators
{
    /// <summary>
    /// Mediator interface for the 'Facebook sync' window.
    /// </summary>
    public interface IFacebookSyncWindowMediator : IFacebookSyncMainWindowMediator
    {
        /// <summary>
        /// Executes the show logic.
        /// </summary>
        void ExecutShow();
        
        /// <summary>
        /// Closes the current window.
        /// </summary>
        void CloseCurrentWindow();
    }
}
