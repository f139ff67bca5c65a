/*
 * View model for a Spine reward animation: settable start and end event triggers, the animator,
 * clip and skin id, a content holder, reward text and text duration.
 */
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace UI.Window.LevelComplete.AnimatedRewards.ViewModel
{
    public interface IAnimatedRewardsViewModel
    {
        EventData AnimationStartTrigger { get; set; }
        EventData AnimationEndTrigger { get; set; }
        SkeletonGraphic Animator { get; }
        AnimationReferenceAsset AnimationClip { get; }
        int SkinID { get; }
        GameObject ContentHolder { get; }
        TextMeshProUGUI RewardText { get; }
        float TextAnimationDuration { get; }
    }
}
