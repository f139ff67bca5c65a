/*
 * Inspector-filled data for the one-shot character: her object, rect and Spine animator, the clips
 * of the win and loss chains, two hide flags and two anchor rects, each exposed through a
 * read-only property. The mediator reads the clips' durations to time its sequences, so each clip
 * it plays must be assigned.
 */
using Spine.Unity;
using UnityEngine;

namespace UI.Window.LevelComplete.Elements.OneShot.ViewModel
{
    [System.Serializable]
    public class OneShotLevelCompleteViewModel : IOneShotLevelCompleteViewModel
    {
        [Header("Animated Elements")]
        [SerializeField] private GameObject m_animatedAliceObject;
        [SerializeField] private RectTransform m_animatedAliceRect;
        /// <summary>
        /// Handed to the Spine animation service when the mediator is built.
        /// </summary>
        [SerializeField] private SkeletonGraphic m_aliceAnimator;
        
        [Header("Common Animation")]
        [SerializeField] private AnimationReferenceAsset m_startIdleAnimation;
        [SerializeField] private AnimationReferenceAsset m_potionFillAnimation;
        
        [Header("Win Animations")]
        [SerializeField] private bool m_hideAfterWinAnimationEnd;
        [SerializeField] private AnimationReferenceAsset m_winAnimation;
        [SerializeField] private AnimationReferenceAsset m_winAnimationIdle;
        
        [Header("Lose Animations")]
        [SerializeField] private bool m_hideAfterLooseAnimationEnd;
        [SerializeField] private AnimationReferenceAsset m_looseAnimation;
        [SerializeField] private AnimationReferenceAsset m_looseAnimationIdle;
        
        [Header("Move Animation Ancors")]
        [SerializeField] private RectTransform m_aliceAnimationPosition;
        [SerializeField] private RectTransform m_aliceAnimationHidden;
        
        public GameObject AnimatedAliceObject => m_animatedAliceObject;
        public RectTransform AnimatedAliceRect => m_animatedAliceRect;
        public SkeletonGraphic AliceAnimator => m_aliceAnimator;
        public AnimationReferenceAsset StartIdleAnimation => m_startIdleAnimation;
        public AnimationReferenceAsset PotionFillAnimation => m_potionFillAnimation;
        public bool HideAfterWinAnimationEnd => m_hideAfterWinAnimationEnd;
        public AnimationReferenceAsset WinAnimation => m_winAnimation;
        public AnimationReferenceAsset WinAnimationIdle => m_winAnimationIdle;
        public bool HideAfterLooseAnimationEnd => m_hideAfterLooseAnimationEnd;
        public AnimationReferenceAsset LooseAnimation => m_looseAnimation;
        public AnimationReferenceAsset LooseAnimationIdle => m_looseAnimationIdle;
        public RectTransform AliceAnimationPosition => m_aliceAnimationPosition;
        public RectTransform AliceAnimationHidden => m_aliceAnimationHidden;
    }
}
