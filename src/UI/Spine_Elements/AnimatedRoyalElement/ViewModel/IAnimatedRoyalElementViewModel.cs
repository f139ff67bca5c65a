/*
 * View model for a Spine-animated element: the CrownBW canvas group, the SkeletonGraphic, a
 * counter object and text with a HasCounter flag, and a start delay. Static, not-last and last
 * animation clips each pair with their own duration.
 */
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace UI.Spine_Elements.AnimatedRoyalElement.ViewModel
{
    public interface IAnimatedRoyalElementViewModel
    {
        CanvasGroup CrownBW { get; }
        SkeletonGraphic Animator { get; }
        GameObject RoyalCounterObject { get; }
        TextMeshProUGUI RoyalCounterText { get; }
        bool HasCounter { get; }
        float AnimationDelayDuration { get; }
        AnimationReferenceAsset StaticAnimation { get; }
        float StaticDuration { get; }
        AnimationReferenceAsset NotLastAnimation { get; }
        float NotLastAnimationDuration { get; }
        AnimationReferenceAsset LastAnimation { get; }
        float LastAnimationDuration { get; }
    }
}
