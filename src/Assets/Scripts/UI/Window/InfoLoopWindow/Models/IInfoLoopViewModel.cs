using Assets.Scripts.System.Tools.TapToContinueAnimator;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.InfoLoopWindow.Models
{
    /// <summary>
    /// View interface for the info loop window.
    /// </summary>
    public interface IInfoLoopViewModel : IViewModel
    {
        /// <summary>
        /// The classic tap to continue button
        /// </summary>
        TapToContinueAnimatorController TapToContinueAnimator { get; }
        
        /// <summary>
        /// The X in upper corner
        /// </summary>
        Button BuutonClose { get; }
    }
}
