/*
 * Double reward cloud view model: trigger names, cloud, text and button objects, skip, close and
 * two ad buttons, a Spine skeleton with its show clip, scale and timing settings, and the ad icon,
 * royal element and tap-to-continue animators.
 */
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using Spine;

namespace Scripts.System.Tools.DoubledSbReward.UI.ViewModel
{
    public interface IDoubleSbRewardCloudViewModel : Assets.Scripts.UI.Window.IViewModel
    {
        string ShowFirstTrigger { get; }
        string ShowSecondTrigger { get; }

        /// <summary>
        /// Unlike the other members, this one is settable, so whoever holds the view model can open
        /// or close the skip-click gate.
        /// </summary>
        bool IsSkipOfferClickValid { get; set; }

        GameObject CloudObject { get; }
        GameObject TextObject { get; }
        GameObject ButtonObject { get; }
        GameObject DecoratedButtonObject { get; }
        GameObject RewardClaimedTextObject { get; }

        Button SkipOfferButton { get; }
        Button CloseOfferButton { get; }
        Button ADButton { get; }
        Button SecondAdButton { get; }

        SkeletonGraphic CloudAnimator { get; }
        AnimationReferenceAsset ShowClip { get; }

        Vector2 ContentStartScale { get; }
        Vector2 ContentEndScale { get; }
        float CloudScaleDuration { get; }
        float ElementsShowDuration { get; }
        /// <summary>
        /// A WaitForSeconds instance for a Unity coroutine to yield.
        /// </summary>
        WaitForSeconds RegularSkipButtonTapDelay { get; }

        GameObject AdIcon { get; }
        global::UI.Spine_Elements.AnimatedRoyalElement.AnimatedRoyalElement AnimatedRoyalElement { get; }
        AdaptiveTapToContinueAnimator TapToContinueAnimator { get; }
        Transform AdButtonToPulseTransform { get; }
    }
}
