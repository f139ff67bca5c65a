/*
 * Serializable set of inspector references and tuning values for the double-reward cloud window,
 * which the mediator reads through its interface. Most members are read-only wrappers over
 * serialized fields. IsSkipOfferClickValid and ThisWindow are the two writable pieces of state,
 * set at runtime by the mediator and the window. The trigger names must match event names in the
 * cloud skeleton's Spine data, or the content never appears.
 */
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Window;
using Spine.Unity;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.System.Tools.DoubledSbReward.UI.ViewModel
{
    [global::System.Serializable]
    public sealed class DoubleSbRewardCloudViewModel : IDoubleSbRewardCloudViewModel, IViewModel
    {
        #region Fields

        /// <summary>
        /// The cloud root is scaled to zero on close; the text, button and decorated button are
        /// hidden and rescaled on each setup.
        /// </summary>
        [Header("Window Elements")]
        [SerializeField]
        private GameObject m_cloudObject;

        [SerializeField]
        private GameObject m_textObject;

        [SerializeField]
        private GameObject m_buttonObject;

        [SerializeField]
        private GameObject m_decoratedButtonObject;

        [SerializeField]
        private GameObject m_rewardClaimedTextObject;

        /// <summary>
        /// The skip and close buttons both discard the offer, and the two ad buttons both start the
        /// crown element click.
        /// </summary>
        [Header("Content")]
        [SerializeField]
        private Button m_skipOfferButton;

        [SerializeField]
        private Button m_closeOfferButton;

        [SerializeField]
        private Button m_adButton;

        [SerializeField]
        private Button m_secondAdButton;

        [Header("Spine Animation")]
        [SerializeField]
        private SkeletonGraphic m_cloudAnimator;

        /// <summary>
        /// Clip played once on track 1 when the window shows; its Spine events fire the content
        /// reveals.
        /// </summary>
        [SerializeField]
        private AnimationReferenceAsset m_showClip;

        [Header("Animation Settings")]
        [SerializeField]
        private Transform m_hiddenPosition;

        [SerializeField]
        private Transform m_shownPosition;

        /// <summary>
        /// Scales used by the reveal tweens. Both default to one, which gives no visible growth
        /// unless the start is set smaller in the inspector.
        /// </summary>
        [SerializeField]
        private Vector2 m_contentStartScale = Vector2.one;

        [SerializeField]
        private Vector2 m_contentEndScale = Vector2.one;

        [SerializeField]
        private float m_cloudFlyDuration;

        [SerializeField]
        private float m_cloudScaleDuration = .3f;

        [SerializeField]
        private float m_elementsShowDuration;

        /// <summary>
        /// Seconds after the window shows before skip and close taps are accepted.
        /// </summary>
        [SerializeField]
        private float m_regularSkipButtonTapDelay = 1f;

        [Header("Royal Club")]
        [SerializeField]
        private GameObject m_adIcon;

        [SerializeField]
        private AnimatedRoyalElement m_animatedRoyalElement;

        /// <summary>
        /// Its label is switched to tap-to-skip at setup.
        /// </summary>
        [Header("TTC")]
        [SerializeField]
        private AdaptiveTapToContinueAnimator m_tapToAnimator;

        /// <summary>
        /// Transform whose scale loops once the ad button finishes appearing.
        /// </summary>
        [SerializeField]
        private Transform m_adButtonToPulse;

        #endregion

        #region Properties

        /// <summary>
        /// Spine event names looked up in the skeleton data; renaming the events in the animation
        /// requires changing these strings.
        /// </summary>
        public string ShowFirstTrigger => "start_1";

        public string ShowSecondTrigger => "start_2";

        /// <summary>
        /// False until the mediator's delay coroutine sets it, and set false again when the cloud
        /// starts hiding.
        /// </summary>
        public bool IsSkipOfferClickValid { get; set; }

        public GameObject CloudObject => m_cloudObject;

        public GameObject TextObject => m_textObject;

        public GameObject ButtonObject => m_buttonObject;

        public GameObject DecoratedButtonObject => m_decoratedButtonObject;

        public GameObject RewardClaimedTextObject => m_rewardClaimedTextObject;

        public Button SkipOfferButton => m_skipOfferButton;

        public Button CloseOfferButton => m_closeOfferButton;

        public Button ADButton => m_adButton;

        public Button SecondAdButton => m_secondAdButton;

        public SkeletonGraphic CloudAnimator => m_cloudAnimator;

        public AnimationReferenceAsset ShowClip => m_showClip;

        public Transform HiddenPosition => m_hiddenPosition;

        public Transform ShownPosition => m_shownPosition;

        public Vector2 ContentStartScale => m_contentStartScale;

        public Vector2 ContentEndScale => m_contentEndScale;

        public float CloudFlyDuration => m_cloudFlyDuration;

        public float CloudScaleDuration => m_cloudScaleDuration;

        public float ElementsShowDuration => m_elementsShowDuration;

        /// <summary>
        /// Returns a new WaitForSeconds on each read, built from the current serialized delay.
        /// </summary>
        public WaitForSeconds RegularSkipButtonTapDelay => new WaitForSeconds(m_regularSkipButtonTapDelay);

        /// <summary>
        /// Assigned by the window in Construct. The mediator uses it to run coroutines and as the
        /// window to close.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public GameObject AdIcon => m_adIcon;

        public AnimatedRoyalElement AnimatedRoyalElement => m_animatedRoyalElement;

        public AdaptiveTapToContinueAnimator TapToContinueAnimator => m_tapToAnimator;

        public Transform AdButtonToPulseTransform => m_adButtonToPulse;

        #endregion
    }
}
