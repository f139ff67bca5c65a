/*
 * View model for the starter pack popup and its reward flow. It exposes three buttons, and canvas
 * groups for the content hidden before the reward, the reward box and the claim area. A reward
 * parent, a reward prefab and a list of end positions set where rewards fly. A Spine
 * SkeletonGraphic with idle and collect clips, fade, fly-path and collect-delay durations, the
 * animated royal element and an ad icon complete the set.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.GetRewardWindow;
using UI.Spine_Elements.AnimatedRoyalElement;
using Spine.Unity;
using Scripts.System.Tools.StarterPack.Internal.Model;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.System.Tools.StarterPack.UI.MainPopup.ViewModel
{
    public interface IStarterPackViewModel : IViewModel
    {
        Button AdButton { get; }
        Button CloseButton { get; }
        Button TapToContinueButton { get; }
        CanvasGroup ElementsToCloseBeforeReward { get; }
        CanvasGroup RewardBoxCanvas { get; }
        CanvasGroup ClaimCanvas { get; }
        RectTransform RewardParent { get; }
        List<RectTransform> RewardEndPosList { get; }
        TapToContinueAnimatorController TapToAnimator { get; }
        GetRewardObject RewardPrefab { get; }
        SkeletonGraphic RewardAnimator { get; }
        AnimationReferenceAsset IdleAnimationClip { get; }
        AnimationReferenceAsset CollectAnimationClip { get; }
        float ContentFadeDuration { get; }
        float RewardsFlyPathDuration { get; }
        float SpineCollectAnimationDelay { get; }
        AnimatedRoyalElement AnimatedRoyalElement { get; }
        GameObject AdIcon { get; }
    }
}
