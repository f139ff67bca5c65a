/*
 * Serializable inspector data for the cups result: three Spine graphics, one for each cup count,
 * show and idle clips for one to three cups, the back images to fade, and the fade timing. Values
 * are exposed read-only for the controller, which picks entries from these by cup count.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace UI.Window.LevelComplete.CupsEvent
{
    [Serializable]
    public class CupsLevelCompleteModel
    {
        /// <summary>
        /// The controller activates only the graphic whose cup count matches, and it hides all
        /// three at construction.
        /// </summary>
        [Header("Single Cup")]
        [SerializeField] private SkeletonGraphic m_singleCupAnimator;

        [Header("Double Cup")]
        [SerializeField] private SkeletonGraphic m_doubleCupAnimator;

        [Header("Tripple Cup")]
        [SerializeField] private SkeletonGraphic m_tripleCupAnimator;

        [Header("Animation Clips")]
        [SerializeField] private AnimationReferenceAsset m_oneStarShowAnimation;
        [SerializeField] private AnimationReferenceAsset m_twoStarShowAnimation;
        [SerializeField] private AnimationReferenceAsset m_threeStarShowAnimation;
        [SerializeField] private AnimationReferenceAsset m_oneStarIdleAnimation;
        [SerializeField] private AnimationReferenceAsset m_twoStarIdleAnimation;
        [SerializeField] private AnimationReferenceAsset m_threeStarIdleAnimation;

        [Header("Cups Back")]
        [SerializeField] private List<CanvasGroup> m_cupBackFadeImages;

        [Header("Animation Settings")]
        [SerializeField] private float m_fadeAnimationDuration = 0.4f;
        /// <summary>
        /// Spacing in seconds between fade starts; with 0.7, the third image starts at 1.4 s.
        /// </summary>
        [SerializeField] private float m_delayBetweenFadeAnimations = 0.7f;
        /// <summary>
        /// Easing applied to each fade; the default changes alpha at a steady rate.
        /// </summary>
        [SerializeField] private Ease m_fadeAnimationEase = Ease.Linear;

        public SkeletonGraphic SingleCupAnimator => m_singleCupAnimator;
        public SkeletonGraphic DoubleCupAnimator => m_doubleCupAnimator;
        public SkeletonGraphic TripleCupAnimator => m_tripleCupAnimator;

        public AnimationReferenceAsset OneStarShowAnimation => m_oneStarShowAnimation;
        public AnimationReferenceAsset TwoStarShowAnimation => m_twoStarShowAnimation;
        public AnimationReferenceAsset ThreeStarShowAnimation => m_threeStarShowAnimation;

        public AnimationReferenceAsset OneStarIdleAnimation => m_oneStarIdleAnimation;
        public AnimationReferenceAsset TwoStarIdleAnimation => m_twoStarIdleAnimation;
        public AnimationReferenceAsset ThreeStarIdleAnimation => m_threeStarIdleAnimation;

        public List<CanvasGroup> CupBackFadeImages => m_cupBackFadeImages;

        public float FadeAnimationDuration => m_fadeAnimationDuration;
        public float DelayBetweenFadeAnimations => m_delayBetweenFadeAnimations;

        public Ease FadeAnimationEase => m_fadeAnimationEase;
    }
}
