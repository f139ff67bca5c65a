/*
 * Holds the extra-crystal popup's scene references and tuning values. Unity serializes the class
 * inline inside the owning window's field, so every value is set on that window in the Inspector.
 * Nearly all members are read-only pass-throughs of those fields. The three exceptions are
 * ThisWindow, IsSkipOfferClickValid and ExtraCrystalAdWatched, which are the only members writable
 * at runtime. They carry state between the window and whatever reads this model. A few getters
 * pull live game state from ApplicationContainer on each access instead of storing it.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.RunTimeData;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using DG.Tweening;
using Spine.Unity;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LCExtraCrystalWindow.ViewModel
{
    /// <summary>
    /// Without this attribute Unity would not serialize a plain class held in a MonoBehaviour
    /// field, and none of the fields below would appear in the Inspector.
    /// </summary>
    [Serializable]
    public class ExtraCrystalViewModel : IExtraCrystalViewModel
    {
        [SerializeField] private GameObject m_regularViewObject = null;
        
        [Header("Window Elements")]
        [SerializeField] private GameObject m_cloudObject = null;
        [SerializeField] private GameObject m_crystalObject = null;
        [SerializeField] private GameObject m_textObject = null;
        [SerializeField] private GameObject m_doubleTextObject = null;
        [SerializeField] private GameObject m_buttonObject = null;
        [SerializeField] private GameObject m_decoratedCloseButtonObject = null;
        [SerializeField] private TextMeshProUGUI m_multiplierText = null;
        
        [Header("Sector Images")]
        [SerializeField] private GameObject m_firstSectorFrame = null;
        [SerializeField] private GameObject m_secondSectorFrame = null;
        [SerializeField] private GameObject m_thirdSectorFrame = null;
        [SerializeField] private GameObject m_fourthSectorFrame = null;
        [SerializeField] private GameObject m_fifthSectorFrame = null;

        [Header("Content")] 
        [SerializeField] private Button m_skipOfferButton = null;
        [SerializeField] private Button m_closeOfferButton = null;
        [SerializeField] private Button m_adButton = null;
        [SerializeField] private RectTransform m_adButtonRect = null;
        [SerializeField] private Button m_secondAdButton = null;

        [Header("Spine Animation")]
        [SerializeField] private SkeletonGraphic m_cloudAnimator = null;
        [SerializeField] private AnimationReferenceAsset m_showClip = null;

        /// <summary>
        /// These are fixed event names. A lookup in the cloud skeleton's data only finds an event
        /// when the skeleton defines one with exactly this name.
        /// </summary>
        public string ShowFirstTrigger => "start_1";
        public string ShowSecondTrigger => "start_2";

        /// <summary>
        /// This is evaluated on every read, so it always reflects the stored counter at that
        /// moment; nothing is cached in this object.
        /// </summary>
        public int CurrentExtraCrystalsWatchedCount => ApplicationContainer.Instance.DataBaseHolder.GameState.ExtraStarsState.ExtraStarsWatchedCount.Get();

        /// <summary>
        /// Each read returns the hub's current after-level data object, so writes through it land
        /// on shared runtime state rather than on a copy held here.
        /// </summary>
        public AfterLevelRunTimeData AfterLevelRunTimeData => ApplicationContainer.Instance.RunTimeDataHub.AfterLevelRunTimeData;

        [Header("Animation Settings")]
        [SerializeField] private Vector2 m_contentStartScale = Vector2.one;
        [SerializeField] private Vector2 m_contentEndScale = Vector2.one;
        [SerializeField] private float m_cloudScaleDuration = 0.3f;
        /// <summary>
        /// This field has no initializer and defaults to 0. A tween given this duration then
        /// completes at once and jumps straight to its end value.
        /// </summary>
        [SerializeField] private float m_elementsShowDuration;
        [SerializeField] private float m_regularSkipButtonTapDelay = 1f;
        [SerializeField] private float m_firstEntriesSkipButtonTapDelay = 2f;
        /// <summary>
        /// The default of 10 applies only when the Inspector does not override it. The value is
        /// just exposed here through NumberOfFirstEntries.
        /// </summary>
        [SerializeField] private int m_numberOfFirstEntries = 10;

        [Header("Royal Club")]
        [SerializeField] private GameObject m_adIcon = null;
        [SerializeField] private AnimatedRoyalElement m_animatedRoyalElement = null;

        [Header("TTC")]
        [SerializeField] private AdaptiveTapToContinueAnimator m_tapToAnimator = null;

        [Header("Spinned Cloud View")]
        [SerializeField] private GameObject m_spinnedViewObject = null;
        [SerializeField] private GameObject m_spinnedObjectHolder = null;
        /// <summary>
        /// There are three parallel lists of multiplier labels, one per tier. Each tier can drive
        /// several text objects at once.
        /// </summary>
        [SerializeField] private List<TextMeshProUGUI> m_firstTierMultiplierText = null;
        [SerializeField] private List<TextMeshProUGUI> m_secondTierMultiplierText = null;
        [SerializeField] private List<TextMeshProUGUI> m_thirdTierMultiplierText = null;
        [SerializeField] private Transform m_adButtonToPulseTransform = null;

        [Header("Ad Button")] 
        [SerializeField] private GameObject m_crystalMultipliedHolder = null;
        [SerializeField] private TextMeshProUGUI m_crystalMultipliedText = null;

        [Header("Animation")] [SerializeField]
        private RectTransform m_arrowToAnimate = null;
        /// <summary>
        /// This defaults to Ease.Linear, which gives constant-speed motion unless another ease is
        /// picked in the Inspector.
        /// </summary>
        [SerializeField] private Ease m_arronAnimationEase = Ease.Linear;

        /// <summary>
        /// Both flags start false on every new instance, and this class only stores them. Any
        /// gating or reward logic built on them lives in the code that writes and reads them.
        /// </summary>
        public bool IsSkipOfferClickValid { get; set; } = false;
        public bool ExtraCrystalAdWatched { get; set; } = false;
        
        public GameObject RegularViewObject => m_regularViewObject;
        
        public GameObject CloudObject => m_cloudObject;

        public GameObject CrystalObject => m_crystalObject;

        public GameObject TextObject => m_textObject;

        public GameObject DoubleTextObject => m_doubleTextObject;

        public GameObject ButtonObject => m_buttonObject;

        public GameObject DecoratedCloseButtonObject => m_decoratedCloseButtonObject;

        public TextMeshProUGUI MultiplierText => m_multiplierText;

        public GameObject FirstSectorFrame => m_firstSectorFrame;
        public GameObject SecondSectorFrame => m_secondSectorFrame;
        public GameObject ThirdSectorFrame => m_thirdSectorFrame;
        public GameObject FourthSectorFrame => m_fourthSectorFrame;
        public GameObject FifthSectorFrame => m_fifthSectorFrame;

        public Button SkipOfferButton => m_skipOfferButton;
        public Button CloseOfferButton => m_closeOfferButton;
        public Button ADButton => m_adButton;
        public RectTransform ADButtonRect => m_adButtonRect;
        public Button SecondAdButton => m_secondAdButton;

        public SkeletonGraphic CloudAnimator => m_cloudAnimator;
        
        public AnimationReferenceAsset ShowClip => m_showClip;

        public Vector2 ContentStartScale => m_contentStartScale;
        public Vector2 ContentEndScale => m_contentEndScale;
        public float CloudScaleDuration => m_cloudScaleDuration;
        public float ElementsShowDuration => m_elementsShowDuration;
        /// <summary>
        /// Each read allocates a new WaitForSeconds from the current field value, so callers get
        /// the latest Inspector setting but create an object per access.
        /// </summary>
        public WaitForSeconds RegularSkipButtonTapDelay => new WaitForSeconds(m_regularSkipButtonTapDelay);
        public WaitForSeconds FirstEntriesSkipButtonTapDelay => new WaitForSeconds(m_firstEntriesSkipButtonTapDelay);
        public int NumberOfFirstEntries => m_numberOfFirstEntries;

        /// <summary>
        /// ExtraCrystalWindow.Construct assigns this at injection, and it is null before then.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public GameObject AdIcon => m_adIcon;

        public AnimatedRoyalElement AnimatedRoyalElement => m_animatedRoyalElement;

        public AdaptiveTapToContinueAnimator TapToContinueAnimator => m_tapToAnimator;

        public GameObject SpinnedViewObject => m_spinnedViewObject;

        public GameObject SpinnedObjectHolder => m_spinnedObjectHolder;

        public List<TextMeshProUGUI> FirstTierMultiplierText => m_firstTierMultiplierText;

        public List<TextMeshProUGUI> SecondTierMultiplierText => m_secondTierMultiplierText;

        public List<TextMeshProUGUI> ThirdTierMultiplierText => m_thirdTierMultiplierText;

        public GameObject CrystalMultipliedHolder => m_crystalMultipliedHolder;

        public TextMeshProUGUI CrystalMultipliedText => m_crystalMultipliedText;

        public RectTransform ArrowToAnimate => m_arrowToAnimate;

        public Ease ArronAnimationEase => m_arronAnimationEase;

        public Transform AdButtonToPulseTransform => m_adButtonToPulseTransform;
    }
}
