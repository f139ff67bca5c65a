/*
 * Serializable bundle of the safe-fill window's inspector references and timing values, exposed
 * read-only through ISafeFillViewModel. Besides the UI components and Spine animation assets, it
 * computes a few values on every read from the application container. These are the crystals won
 * scaled by the strongbox multiplier, whether the strongbox first-open key is still absent, and
 * the localized tap labels. ThisWindow is its only settable member.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.UI.Window;
using I2.Loc;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.ViewModel
{
    /// <summary>
    /// Serializable lets Unity store this plain class as a field of a component, so the
    /// SerializeField values below come from the inspector.
    /// </summary>
    [Serializable]
    public class SafeFillViewModel : ISafeFillViewModel
    {
        /// <summary>
        /// These initializers only seed new instances; once the object is serialized, the saved
        /// inspector values take precedence.
        /// </summary>
        [SerializeField] private float m_lableFadeAnimationTime = 1.2f;
        [SerializeField] private float m_tapActivateLabelDuration = 0.5f;
        [SerializeField] private float m_tapButtonInterractableDelayDuration = 0.5f;
        [SerializeField] private float m_tapTextFadeDuration = 0.5f;
        [SerializeField] private float m_fillProgressDuration = 0.6f;
        [SerializeField] private float m_fillProgressDelay = 1f;
        /// <summary>
        /// Header only labels this group in the inspector: the crystal counter, plus the
        /// tap-to-continue text, fade group, button and animator.
        /// </summary>
        [Header("Window Components")]
        [SerializeField] private TextMeshProUGUI m_crystalCounterText;
        [SerializeField] private Image m_crystalCounterImage;
        [SerializeField] private CanvasGroup m_labelCanvasGroup;
        [SerializeField] private GameObject m_tapToContinueTextObject;
        [SerializeField] private TextMeshProUGUI m_tapToText;
        [SerializeField] private CanvasGroup m_tapToContinueFadeGroup;
        [SerializeField] private GameObject m_tapToContinueButtonObject;
        [SerializeField] private Button m_tapToContinueButton;
        [SerializeField] private TapToContinueAnimatorController m_tapToContinueAnimator;

        /// <summary>
        /// Header labels affect only the inspector layout; they do not limit which controller may
        /// read these fields.
        /// </summary>
        [Header("Safe Full Components")]
        [SerializeField] private CanvasGroup m_safeFullCanvasGroup;
        [SerializeField] private Button m_safePurchaseButton;
        [SerializeField] private Button m_safeFullCloseWindow;
        [SerializeField] private TextMeshProUGUI m_safePurchasePriceText;
        [SerializeField] private TextMeshProUGUI m_safePurchaseCurrencyText;
        [SerializeField] private GameObject m_noAdsBadge;

        [Header("Spine Animation")]
        [SerializeField] private float m_startAnimationDelay;
        [SerializeField] private SkeletonGraphic m_dragonAnimator;

        [Header("Animation Fill")]
        [SerializeField] private AnimationReferenceAsset m_dragonFillAnimation;
        [SerializeField] private AnimationReferenceAsset m_dragonIdleAnimation;

        [Header("Animation Full")]
        [SerializeField] private AnimationReferenceAsset m_dragonFullAnimation;
        [SerializeField] private AnimationReferenceAsset m_dragonFullIdleAnimation;
        [SerializeField] private TextMeshProUGUI m_totalCrystalCountText;

        /// <summary>
        /// Pieces of the progress bar: the slider rect, its two edge images and the min, needed and
        /// max crystal labels.
        /// </summary>
        [Header("Alternative Components")]
        [SerializeField] private GameObject m_alternativeHolder;
        [SerializeField] private RectTransform m_progressBarSliderRect;
        [SerializeField] private GameObject m_leftBarEdgeImage;
        [SerializeField] private GameObject m_rightBarEdgeImage;
        [SerializeField] private TextMeshProUGUI m_minCrystalProgressText;
        [SerializeField] private TextMeshProUGUI m_neededCrystalProgressText;
        [SerializeField] private TextMeshProUGUI m_maxCrystalProgressText;

        [Header("Royal")]
        [SerializeField] private GameObject m_royalMultiplierBadge;
        [SerializeField] private TextMeshProUGUI m_royalMultiplierText;

        /// <summary>
        /// This property exposes m_tapTextFadeDuration under a different name; callers see the
        /// property names, not the field names.
        /// </summary>
        public float TextFadeDuration => m_tapTextFadeDuration;
        public TextMeshProUGUI CrystalCounterText => m_crystalCounterText;
        public Image CrystalCounterImage => m_crystalCounterImage;
        public CanvasGroup LabelCanvasGroup => m_labelCanvasGroup;
        public GameObject TapToContinueTextObject => m_tapToContinueTextObject;
        public TextMeshProUGUI TapToText => m_tapToText;
        public CanvasGroup TapToContinueFadeGroup => m_tapToContinueFadeGroup;
        public GameObject TapToContinueButtonObject => m_tapToContinueButtonObject;
        public Button TapToContinueButton => m_tapToContinueButton;
        public float LableFadeAnimationTime => m_lableFadeAnimationTime;
        public float TapActivateLabelDuration => m_tapActivateLabelDuration;
        public float TapButtonInterractableDelayDuration => m_tapButtonInterractableDelayDuration;
        public TapToContinueAnimatorController TapToContinueAnimator => m_tapToContinueAnimator;
        public CanvasGroup SafeFullCanvasGroup => m_safeFullCanvasGroup;
        public Button SafePurchaseButton => m_safePurchaseButton;
        public Button SafeFullCloseWindow => m_safeFullCloseWindow;
        public TextMeshProUGUI SafePurchasePriceText => m_safePurchasePriceText;
        public TextMeshProUGUI SafePurchaseCurrencyText => m_safePurchaseCurrencyText;
        public GameObject NoAdsBadge => m_noAdsBadge;
        public float StartAnimationDelay => m_startAnimationDelay;
        public SkeletonGraphic DragonAnimator => m_dragonAnimator;
        public AnimationReferenceAsset DragonFillAnimation => m_dragonFillAnimation;
        public AnimationReferenceAsset DragonIdleAnimation => m_dragonIdleAnimation;
        public AnimationReferenceAsset DragonFullAnimation => m_dragonFullAnimation;
        public AnimationReferenceAsset DragonFullIdleAnimation => m_dragonFullIdleAnimation;
        public TextMeshProUGUI TotalCrystalCountText => m_totalCrystalCountText;
        public GameObject AlternativeHolder => m_alternativeHolder;
        public RectTransform ProgressBarSliderRect => m_progressBarSliderRect;
        public GameObject LeftBarEdgeImage => m_leftBarEdgeImage;
        public GameObject RightBarEdgeImage => m_rightBarEdgeImage;
        public TextMeshProUGUI MinCrystalProgressText => m_minCrystalProgressText;
        public TextMeshProUGUI NeededCrystalProgressText => m_neededCrystalProgressText;
        public TextMeshProUGUI MaxCrystalProgressText => m_maxCrystalProgressText;
        public float FillProgressDuration => m_fillProgressDuration;
        public float FillProgressDelay => m_fillProgressDelay;
        public GameObject RoyalMultiplierBadge => m_royalMultiplierBadge;
        public TextMeshProUGUI RoyalMultiplierText => m_royalMultiplierText;
        /// <summary>
        /// Not cached: it is recomputed on each read as the event holder's current win count times
        /// STRONGBOX_MULTIPLIER. For example, 3 crystals with a multiplier of 2 gives 6.
        /// </summary>
        public int WinCrystalCount => Singleton<ApplicationContainer>.Instance.EventHolder.OnGetCurrentCrystalWinCount() * Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MULTIPLIER;
        /// <summary>
        /// True while the game state has no STRONGBOX_FIRST_OPEN key. This property only reads the
        /// key, so it stays true until other code stores it.
        /// </summary>
        public bool IsOpenedFirstTime => Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_FIRST_OPEN) == false;
        /// <summary>
        /// Looked up on each read, so the text follows the active language. The key must match an
        /// entry in the localization source.
        /// </summary>
        public string TapToContinueLocalized => LocalizationManager.GetTranslation("common/tap_to_continue_label");
        public string TapToSkipLocalized => LocalizationManager.GetTranslation("common/tap_to_skip_label");
        /// <summary>
        /// Unity does not serialize auto-properties, so this is null until code assigns it at
        /// runtime.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
    }
}
