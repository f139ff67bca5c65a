/*
 * Inspector settings for the reward-collect sequence: scene references, a delay for each animation
 * step, and the target value, duration and ease of each tween. Everything is exposed read-only so
 * the controller only reads it. The delay values together set the order in which steps appear on
 * screen.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UI.Window.Cups_Event.Cups_LeaderboardWindow;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Elements.RewardCollect.ViewModel
{
    [Serializable]
    public class RewardCollectViewModel : IRewardCollectViewModel
    {
        [Header("Window Components")]
        [SerializeField] private GameObject m_windowContent;
        /// <summary>
        /// Parent that the animated reward is moved under; the reward's flight ends at a point
        /// relative to this object's local origin.
        /// </summary>
        [SerializeField] private GameObject m_rewardContent;
        /// <summary>
        /// Each object here is deactivated once the window shrink completes.
        /// </summary>
        [SerializeField] private List<GameObject> m_windowObjectsToControl;
        [SerializeField] private GameObject m_shineObject;
        [SerializeField] private TextMeshProUGUI m_rewardCountText;
        [SerializeField] private GameObject m_rewardParentObject;
        /// <summary>
        /// Window closed through the EventHolder when the player taps to continue.
        /// </summary>
        [SerializeField] private CupsLeaderboardWindow m_cupsLeaderboardWindow;
        /// <summary>
        /// Hidden on reset, then activated and pulsed after TapToContinueDelay.
        /// </summary>
        [SerializeField] private Assets.Scripts.System.Tools.TapToContinueAnimator.TapToContinueAnimatorController m_tapToContinueAnimator;
        [SerializeField] private Button m_tapToContinueButton;
        [Header("Animation Element")]
        [SerializeField] private CanvasGroup m_fadeCanvas;
        /// <summary>
        /// Faded in only when the start call asks for text on the shined reward.
        /// </summary>
        [SerializeField] private CanvasGroup m_rewardTextCanvas;

        [Header("Animation Sequence Delays")]
        [SerializeField] private float m_rewardMoveDelay = 0.5f;
        [SerializeField] private float m_rewardChangeSizeDelay = 0.5f;
        [SerializeField] private float m_windowCloseDelay = 0.8f;
        [SerializeField] private float m_windowFadeDelay = 1f;
        [SerializeField] private float m_rewardTextFadeDelay = 1.2f;
        /// <summary>
        /// Also delays the second punch of the reward, so the shine and that punch start together.
        /// </summary>
        [SerializeField] private float m_rewardShineDelay = 1.2f;
        [SerializeField] private float m_tapToContinueDelay = 1.4f;
        
        [Header("Window Scale Animation Settings")]
        [SerializeField] private Vector3 m_windowHiddenSize = Vector3.zero;
        /// <summary>
        /// With the 0.8 s delay, the shrink ends at 1.6 s, after the 1.4 s prompt has appeared.
        /// </summary>
        [SerializeField] private float m_windowCloseDuration = 0.8f;
        [SerializeField] private Ease m_windowCloseEase = Ease.Linear;
        
        [Header("Window Fade Animation Settings")]
        [SerializeField] private float m_windowFadeEndValue = 1f;
        [SerializeField] private float m_windowFadeDuration = 0.6f;
        [SerializeField] private Ease m_windowFadeEase = Ease.Linear;
        
        [Header("Reward Text Animation Settings")]
        [SerializeField] private float m_rewardTextFadeEndValue = 1f;
        [SerializeField] private float m_rewardTextFadeDuration = 0.4f;
        [SerializeField] private Ease m_rewardTextFadeEase = Ease.Linear;
        
        [Header("Reward Move Animation Settings")]
        [SerializeField] private float m_rewardMoveDuration = 1.2f;
        [SerializeField] private Ease m_rewardMoveEase = Ease.Linear;
        
        [Header("Reward Size Animation Settings")]
        [SerializeField] private Vector2 m_rewardEndSize = new Vector2(1.7f, 1.7f);
        [SerializeField] private float m_rewardSizeDuration = 1f;
        [SerializeField] private Ease m_rewardSizeEase = Ease.Linear;
        
        [Header("Reward Punch Scale Animation Settings")]
        [SerializeField] private Vector3 m_rewardPunchForce = Vector3.one;
        [SerializeField] private float m_rewardPunchDuration = 0.3f;
        [SerializeField] private Ease m_rewardPunchEase = Ease.Linear;
        
        /// <summary>
        /// Read-only accessors over the serialized fields; values can only be changed in the
        /// inspector.
        /// </summary>
        public GameObject WindowContent => m_windowContent;
        public GameObject RewardContent => m_rewardContent;
        public List<GameObject> WindowObjectsToControl => m_windowObjectsToControl;
        public GameObject ShineObject => m_shineObject;
        public TextMeshProUGUI RewardCountText => m_rewardCountText;
        public GameObject RewardParentObject => m_rewardParentObject;
        public CupsLeaderboardWindow CupsLeaderboardWindow => m_cupsLeaderboardWindow;
        public Assets.Scripts.System.Tools.TapToContinueAnimator.TapToContinueAnimatorController TapToContinueAnimator => m_tapToContinueAnimator;
        public Button TapToContinueButton => m_tapToContinueButton;
        public CanvasGroup FadeCanvas => m_fadeCanvas;
        public CanvasGroup RewardTextCanvas => m_rewardTextCanvas;
        public float RewardMoveDelay => m_rewardMoveDelay;
        public float RewardChangeSizeDelay => m_rewardChangeSizeDelay;
        public float WindowCloseDelay => m_windowCloseDelay;
        public float WindowFadeDelay => m_windowFadeDelay;
        public float RewardTextFadeDelay => m_rewardTextFadeDelay;
        public float RewardShineDelay => m_rewardShineDelay;
        public float TapToContinueDelay => m_tapToContinueDelay;
        public Vector3 WindowHiddenSize => m_windowHiddenSize;
        public float WindowCloseDuration => m_windowCloseDuration;
        public Ease WindowCloseEase => m_windowCloseEase;
        public float WindowFadeEndValue => m_windowFadeEndValue;
        public float WindowFadeDuration => m_windowFadeDuration;
        public Ease WindowFadeEase => m_windowFadeEase;
        public float RewardTextFadeEndValue => m_rewardTextFadeEndValue;
        public float RewardTextFadeDuration => m_rewardTextFadeDuration;
        public Ease RewardTextFadeEase => m_rewardTextFadeEase;
        public float RewardMoveDuration => m_rewardMoveDuration;
        public Ease RewardMoveEase => m_rewardMoveEase;
        public Vector2 RewardEndSize => m_rewardEndSize;
        public float RewardSizeDuration => m_rewardSizeDuration;
        public Ease RewardSizeEase => m_rewardSizeEase;
        public Vector3 RewardPunchForce => m_rewardPunchForce;
        public float RewardPunchDuration => m_rewardPunchDuration;
        public Ease RewardPunchEase => m_rewardPunchEase;
    }
}
