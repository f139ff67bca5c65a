using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Models;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow.Models
{
    /// <summary>
    /// View interface for the 'Facebook sync' override window.
    /// </summary>
    public interface IFacebookOverrideSyncWindowViewModel : IFacebookSyncMainWindowViewModel
    {
        /// <summary>
        /// Returns the 'Load data' button reference.
        /// </summary>
        Button LoadDataButton { get; }
        
        /// <summary>
        /// Returns the 'cancel' button reference.
        /// </summary>
        Button CancelButton { get; }
    }
}
