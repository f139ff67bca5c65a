using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.Models;

namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow.Models
{
    /// <summary>
    /// View interface for the 'Facebook sync' window.
    /// </summary>
    public interface IFacebookSyncWindowViewModel : IFacebookSyncMainWindowViewModel
    {
        /// <summary>
        /// Returns the 'Load data' button reference.
        /// </summary>
        Button LoadDataButton { get; }
        
        /// <summary>
        /// Returns the 'Keep current data' button reference.
        /// </summary>
        Button KeepCurrentDataButton { get; }
    }
}
