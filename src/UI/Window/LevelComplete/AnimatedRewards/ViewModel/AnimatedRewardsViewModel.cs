/*
 * Serializable settings for one animated reward: the Spine graphic, the clip, the skin number, the
 * content holder, the reward text and a duration. The start and end trigger properties are not
 * serialized; the element fills them at runtime from the skeleton data.
 */
using System;
using Spine;
using Spine.Unity;
using TMPro;
using UnityEngine;

namespace UI.Window.LevelComplete.AnimatedRewards.ViewModel
{
    [Serializable]
    public class AnimatedRewardsViewModel : IAnimatedRewardsViewModel
    {
        [Header("Spine Data")]
        [SerializeField] private SkeletonGraphic m_animator;
        [SerializeField] private AnimationReferenceAsset m_animationClip;
        /// <summary>
        /// The inspector limits the skin to 1 or 2, and the controller uses that number as the skin
        /// name.
        /// </summary>
        [Range(1, 2)]
        [SerializeField] private int m_skinID = 1;
        
        [Header("Element Content")]
        [SerializeField] private GameObject m_contentHolder;
        [SerializeField] private TextMeshProUGUI m_rewardText;
        
        [Header("Animation Settings")]
        [SerializeField] private float m_textAnimationDuration;
        
        /// <summary>
        /// Set by the element in Initialize; the controller matches incoming Spine events against
        /// this and the end trigger.
        /// </summary>
        public EventData AnimationStartTrigger { get; set; }

        public EventData AnimationEndTrigger { get; set; }
        
        public SkeletonGraphic Animator => m_animator;

        public AnimationReferenceAsset AnimationClip => m_animationClip;

        public int SkinID => m_skinID;

        public GameObject ContentHolder => m_contentHolder;

        public TextMeshProUGUI RewardText => m_rewardText;

        public float TextAnimationDuration => m_textAnimationDuration;
    }
}
