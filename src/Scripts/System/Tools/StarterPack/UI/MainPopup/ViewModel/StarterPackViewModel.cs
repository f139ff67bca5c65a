/*
 * Serializable set of inspector references and timing values for the starter pack popup, which the
 * mediator reads through read-only properties; only ThisWindow is set at runtime, by the popup's
 * Construct.
 */
using System.Collections.Generic;

namespace Scripts.System.Tools.StarterPack.UI.MainPopup.ViewModel
{
    using global::UI.Spine_Elements.AnimatedRoyalElement;

    using Assets.Scripts.System.Tools.TapToContinueAnimator;
    using Assets.Scripts.UI.Window;
    using Assets.Scripts.UI.Window.GetRewardWindow;

    using DG.Tweening;

    using Spine.Unity;

    using UnityEngine;
    using UnityEngine.UI;

    [global::System.Serializable]
    public sealed class StarterPackViewModel : IStarterPackViewModel
    {
        [Header("Content")]
        [SerializeField] private Button m_adButton;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_tapToContinueButton;

        [Header("Rewards")]
        [SerializeField] private CanvasGroup m_elementsToCloseBeforeReward;
        [SerializeField] private CanvasGroup m_rewardBoxCanvas;
        [SerializeField] private CanvasGroup m_claimCanvas;
        [SerializeField] private RectTransform m_rewardParent;
        /// <summary>
        /// Needs at least as many entries as the current pack has rewards, because the mediator
        /// indexes it by reward position both to enable markers and to pick flight targets.
        /// </summary>
        [SerializeField] private List<RectTransform> m_rewardEndPosList;
        [SerializeField] private TapToContinueAnimatorController m_tapToAnimator;
        /// <summary>
        /// Instantiated once per reward under m_rewardParent when the rewards fly.
        /// </summary>
        [SerializeField] private GetRewardObject m_rewardPrefab;

        [Header("Animation Settings")]
        [SerializeField] private float m_contentFadeDuration = 0.3f;
        /// <summary>
        /// Seconds each reward takes along its path, and also the wait before the box fades.
        /// </summary>
        [SerializeField] private float m_rewardsFlyPathDuration = 0.8f;
        /// <summary>
        /// Subtracted from the collect clip's duration to get when rewards start flying: a 2 s clip
        /// with the default 1.2 gives a 0.8 s wait.
        /// </summary>
        [SerializeField] private float m_spineCollectAnimationDelay = 1.2f;

        [Header("Reward Spine")]
        [SerializeField] private SkeletonGraphic m_rewardAnimator;
        [SerializeField] private AnimationReferenceAsset m_idleAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_collectAnimationClip;

        [Header("Royal")]
        [SerializeField] private AnimatedRoyalElement m_royalElement;
        /// <summary>
        /// Hidden when the mediator's royal club check returns true.
        /// </summary>
        [SerializeField] private GameObject m_adIcon;

        public BaseWindow ThisWindow { get; set; }

        public Button AdButton => m_adButton;
        public Button CloseButton => m_closeButton;
        public Button TapToContinueButton => m_tapToContinueButton;
        public CanvasGroup ElementsToCloseBeforeReward => m_elementsToCloseBeforeReward;
        public CanvasGroup RewardBoxCanvas => m_rewardBoxCanvas;
        public CanvasGroup ClaimCanvas => m_claimCanvas;
        public RectTransform RewardParent => m_rewardParent;
        public List<RectTransform> RewardEndPosList => m_rewardEndPosList;
        public TapToContinueAnimatorController TapToAnimator => m_tapToAnimator;
        public GetRewardObject RewardPrefab => m_rewardPrefab;
        public SkeletonGraphic RewardAnimator => m_rewardAnimator;
        public AnimationReferenceAsset IdleAnimationClip => m_idleAnimationClip;
        public AnimationReferenceAsset CollectAnimationClip => m_collectAnimationClip;
        public float ContentFadeDuration => m_contentFadeDuration;
        public float RewardsFlyPathDuration => m_rewardsFlyPathDuration;
        public float SpineCollectAnimationDelay => m_spineCollectAnimationDelay;
        public AnimatedRoyalElement AnimatedRoyalElement => m_royalElement;
        public GameObject AdIcon => m_adIcon;
    }
}
