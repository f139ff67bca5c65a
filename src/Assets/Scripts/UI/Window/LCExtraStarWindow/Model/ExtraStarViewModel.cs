/*
 * Holds the inspector-assigned references and tuning values for the extra-star window. It exposes
 * them read-only to the mediator, along with a few settable runtime flags. Being Serializable, it
 * is stored inside the window component rather than as its own object. Two properties read live
 * game state from the application singleton on every access instead of caching it.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Spine.Unity;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LCExtraStarWindow.Model
{
    [global::System.Serializable]
    public class ExtraStarViewModel : IExtraStarViewModel, IViewModel
    {
        public string ShowFirstTrigger => "start_1";

        public string ShowSecondTrigger => "start_2";

        /// <summary>
        /// Evaluated on each read, so it reflects the stored watched count at the moment of the
        /// call.
        /// </summary>
        public int CurrentExtraStarsWatchedCount =>
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.ExtraStarsState.ExtraStarsWatchedCount.Get();

        public AfterLevelRunTimeData AfterLevelRunTimeData =>
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData;


        [Header("Window Elements")]
        [SerializeField] private GameObject m_cloudObject;
        [SerializeField] private GameObject m_starObject;
        [SerializeField] private GameObject m_textObject;
        [SerializeField] private GameObject m_buttonObject;
        [SerializeField] private GameObject m_decoratedButtonObject;

        [Header("Content")]
        [SerializeField] private Button m_skipOfferButton;
        [SerializeField] private Button m_closeOfferButton;
        [SerializeField] private Button m_adButton;
        [SerializeField] private Button m_secondAdButton;
        [SerializeField] private TextMeshProUGUI m_starText;

        [Header("Spine Animation")]
        [SerializeField] private SkeletonGraphic m_cloudAnimator;
        [SerializeField] private AnimationReferenceAsset m_showClip;

        [Header("Animation Settings")]
        [SerializeField] private Transform m_hiddenPosition;
        [SerializeField] private Transform m_shownPosition;

        /// <summary>
        /// Both default to Vector2.one, so unless set in the inspector the content has no scale
        /// change between start and end.
        /// </summary>
        [SerializeField] private Vector2 m_contentStartScale = Vector2.one;
        [SerializeField] private Vector2 m_contentEndScale = Vector2.one;
        [SerializeField] private float m_cloudFlyDuration;
        /// <summary>
        /// Only this duration has a default; m_cloudFlyDuration and m_elementsShowDuration start at
        /// 0 unless set in the inspector.
        /// </summary>
        [SerializeField] private float m_cloudScaleDuration = 0.3f;

        [SerializeField] private float m_elementsShowDuration;
        [SerializeField] private float m_regularSkipButtonTapDelay = 1f;
        [SerializeField] private float m_firstEntriesSkipButtonTapDelay = 2f;
        /// <summary>
        /// Defaults to 10 and is exposed next to the longer first-entries delay; which delay
        /// applies is decided by the code that reads this model.
        /// </summary>
        [SerializeField] private int m_numberOfFirstEntries = 10;

        [Header("Royal Club")]
        [SerializeField] private GameObject m_adIcon;
        [SerializeField] private AnimatedRoyalElement m_animatedRoyalElement;

        [Header("TTC")]
        [SerializeField] private AdaptiveTapToContinueAnimator m_tapToAnimator;
        [SerializeField] private Transform m_adButtonToPulse;

        public BaseWindow ParentWindow { get; set; }
        /// <summary>
        /// Runtime flags with no serialized backing; they start false and are changed only by
        /// whoever holds the model.
        /// </summary>
        public bool IsSkipOfferClickValid { get; set; }
        public bool ExtraStarAdWatched { get; set; }

        public GameObject CloudObject => m_cloudObject;
        public GameObject StarObject => m_starObject;
        public GameObject TextObject => m_textObject;
        public GameObject ButtonObject => m_buttonObject;
        public GameObject DecoratedButtonObject => m_decoratedButtonObject;

        public Button SkipOfferButton => m_skipOfferButton;
        public Button CloseOfferButton => m_closeOfferButton;
        public Button ADButton => m_adButton;
        public Button SecondAdButton => m_secondAdButton;
        public TextMeshProUGUI StarText => m_starText;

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
        /// Each read allocates a new WaitForSeconds built from the field, one second by default,
        /// against two seconds for the first-entries variant below.
        /// </summary>
        public WaitForSeconds RegularSkipButtonTapDelay => new WaitForSeconds(m_regularSkipButtonTapDelay);

        public WaitForSeconds FirstEntriesSkipButtonTapDelay => new WaitForSeconds(m_firstEntriesSkipButtonTapDelay);
        public int NumberOfFirstEntries => m_numberOfFirstEntries;

        /// <summary>
        /// Assigned by ExtraStarWindow.Construct before the model goes to the mediator;
        /// ParentWindow is a separate property that the window does not set.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public GameObject AdIcon => m_adIcon;

        public AnimatedRoyalElement AnimatedRoyalElement => m_animatedRoyalElement;

        public AdaptiveTapToContinueAnimator TapToContinueAnimator => m_tapToAnimator;

        public Transform AdButtonToPulseTransform => m_adButtonToPulse;
    }
}
