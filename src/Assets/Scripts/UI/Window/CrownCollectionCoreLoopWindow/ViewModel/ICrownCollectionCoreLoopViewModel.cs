using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.ViewModel
{
    /// <summary>
    /// View interface for the Crown Collection Core Loop window.
    /// </summary>
    public interface ICrownCollectionCoreLoopViewModel : IViewModel
    {
        /// <summary>
        /// Returns the 'Close' button reference.
        /// </summary>
        Button CloseWindowButton { get; }
    }
}
