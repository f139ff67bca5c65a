/*
 * Exposes the safe complete window: a tap-to-continue animator and button, a crystal count text
 * with a start position rect, a Spine dragon, and a royal club bonus badge with percent text.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Models
{
    using Scripts.System.Tools.TapToContinueAnimator;
    using Spine.Unity;
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public interface ISafeCompleteWindowViewModel : IViewModel
    {
        TapToContinueAnimatorController TapToContinueAnimator { get; }
        Button TapToContinueButton { get; }
        TextMeshProUGUI CrystalCountText { get; }
        RectTransform CrystalStartPosition { get; }
        /// <summary>
        /// The dragon is a Spine SkeletonGraphic with its own rect and two
        /// AnimationReferenceAssets, one for completion and one for idle.
        /// </summary>
        RectTransform DragonRect { get; }
        SkeletonGraphic DragonAnimator { get; }
        AnimationReferenceAsset DragonCompleteAnimation { get; }
        AnimationReferenceAsset DragonIdleAnimation { get; }
        GameObject RoyalClubBonusBadge { get; }
        TextMeshProUGUI RoyalClubBonusPercentText { get; }
    }
}
