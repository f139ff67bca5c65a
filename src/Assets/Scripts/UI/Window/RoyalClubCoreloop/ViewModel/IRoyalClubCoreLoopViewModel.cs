/*
 * Exposes the royal club core loop window's close button and its TapToAnimator controller.
 */
namespace Assets.Scripts.UI.Window.RoyalClubCoreloop.ViewModel
{
    using Scripts.System.Tools.TapToContinueAnimator;
    using UnityEngine.UI;

    public interface IRoyalClubCoreLoopViewModel : IViewModel
    {
        Button CloseButton { get; }
        TapToContinueAnimatorController TapToAnimator { get; }
    }
}
