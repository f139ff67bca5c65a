/*
 * View model for a Spine-animated character: its object, rect and animator, and start idle and
 * potion fill clips. Win and loose clips each come with a matching idle clip and a flag for hiding
 * once they end. Two rects mark the shown and hidden positions.
 */
using Spine.Unity;
using UnityEngine;

namespace UI.Window.LevelComplete.Elements.OneShot.ViewModel
{
    public interface IOneShotLevelCompleteViewModel
    {
        GameObject AnimatedAliceObject { get; }
        RectTransform AnimatedAliceRect { get; }
        SkeletonGraphic AliceAnimator { get; }
        AnimationReferenceAsset StartIdleAnimation { get; }
        AnimationReferenceAsset PotionFillAnimation { get; }
        bool HideAfterWinAnimationEnd { get; }
        AnimationReferenceAsset WinAnimation { get; }
        AnimationReferenceAsset WinAnimationIdle { get; }
        bool HideAfterLooseAnimationEnd { get; }
        AnimationReferenceAsset LooseAnimation { get; }
        AnimationReferenceAsset LooseAnimationIdle { get; }
        RectTransform AliceAnimationPosition { get; }
        RectTransform AliceAnimationHidden { get; }
    }
}
