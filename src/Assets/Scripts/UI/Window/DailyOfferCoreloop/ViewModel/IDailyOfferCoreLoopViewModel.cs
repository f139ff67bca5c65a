using Assets.Scripts.System.Tools.TapToContinueAnimator;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.DailyOfferCoreloop.ViewModel
{
    /// <summary>
    /// View interface for the Daily Offer Core Loop window.
    /// </summary>
    public interface IDailyOfferCoreLoopViewModel : IViewModel
    {
        /// <summary>
        /// Tap to continue button with its animator.
        /// </summary>
        Button TapToContinueButton { get; }
        TapToContinueAnimatorController TapToController { get; }
    }
}
