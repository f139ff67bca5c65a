/*
 * Holds references to the level screen's UI pieces and a few tuning numbers, grouped by inspector
 * headers into matches, timer, combo, the hint, line-hint, time-freeze and wildcard boosts,
 * unlimited boosters and animated texts. Unity fills every SerializeField field from the
 * serialized data of whatever component or asset embeds an instance. Other code reaches those
 * fields only through the properties below. The class has no methods or logic of its own, so
 * nothing here depends on call order. Its only state is the references themselves, shared by every
 * caller that reads the same instance.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Panel.InGamePanel.Models.LevelModels;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable 0649
namespace UI.Panel.InGamePanel.Models
{
    [Serializable]
    public class CommonLevelViewModel
    {
        /// <summary>
        /// The matches group keeps a static matches object, an animated variant and three separate
        /// animated match objects; only MatchesObject can be replaced from outside, and the other
        /// four have read-only properties.
        /// </summary>
        [SerializeField]
        private GameObject m_matchesObject;
        [SerializeField]
        private GameObject m_matchesAnimatedObject;
        [SerializeField]
        private GameObject m_animatedMatchObject01;
        [SerializeField]
        private GameObject m_animatedMatchObject02;
        [SerializeField]
        private GameObject m_animatedMatchObject03;
        /// <summary>
        /// Both count labels have setters, so code can point them at different text components at
        /// runtime; assigning the property changes only the reference stored here, not the scene
        /// object it pointed to.
        /// </summary>
        [SerializeField]
        private TextMeshProUGUI m_currentMatchesCount;
        [SerializeField]
        private TextMeshProUGUI m_allMatchesCount;

        [SerializeField]
        private TextMeshProUGUI m_time;

        [SerializeField]
        private Button m_helpButton;

        [SerializeField]
        private RectTransform m_activeLeftBarRect;

        [SerializeField]
        private GameObject m_inGameFadePanel;

        [Header("Timer")]
        [SerializeField]
        private GameObject m_timeObject;
        /// <summary>
        /// The initializer only applies to instances without stored data: an instance already saved
        /// with 2 keeps 2 when loaded, so changing this default does not alter existing scenes or
        /// prefabs.
        /// </summary>
        [SerializeField]
        private float m_timerTextDuration = 1f;
        [SerializeField]
        private TextMeshProUGUI m_extraTimeText;
        [SerializeField]
        private RectTransform m_extraTimeTextRect;

        /// <summary>
        /// There is no initializer, so an instance built with new in code rather than loaded by
        /// Unity holds null here until something assigns it.
        /// </summary>
        [SerializeField]
        private List<SpriteRenderer> m_timerIceDropsList;

        /// <summary>
        /// The regular and time-freeze timers each get their own canvas group, and the freeze timer
        /// also has its own Canvas and text; this class only stores them and switches nothing
        /// between them.
        /// </summary>
        [SerializeField]
        private CanvasGroup m_regularTimerCanvasGroup;

        [SerializeField]
        private CanvasGroup m_timeFreezeTimerCanvasGroup;

        [SerializeField]
        private Canvas m_timeFreezeTimerCanvas;

        [SerializeField]
        private TMPro.TextMeshProUGUI m_timeFreezeTimerText;

        [Header("Combo")]
        [SerializeField]
        private GameObject m_comboCounterObj;
        [SerializeField]
        private Image m_comboProgressBar;
        [SerializeField]
        private List<TextMeshProUGUI> m_comboFactors;
        /// <summary>
        /// Neither position has an initializer, so both are 0 unless set in the inspector or
        /// through the setters below.
        /// </summary>
        [SerializeField]
        private float m_comboTextHorizontalPosition;
        [SerializeField]
        private float m_comboTextVerticalPosition;
        [SerializeField]
        private GameObject m_comboObject;

        [Header("Hint Boost")]
        [SerializeField]
        private GameObject m_hintObject;
        [SerializeField]
        private Button m_buttonHint;
        [SerializeField]
        private TextMeshProUGUI m_hintCount;
        [SerializeField]
        private Animator m_hintButtonAnimator;
        [SerializeField]
        private GameObject m_hintInfinity;
        [SerializeField]
        private Animator m_firstFlyAnimation;
        [SerializeField]
        private Animator m_secondFlyAnimation;
        [SerializeField]
        private Animator m_thirthFlyAnimation;
        [SerializeField]
        private Assets.Scripts.UI.Tools.PaintInBlackGroup m_hintImagesGroup;

        [Header("LineHint Boost")]
        [SerializeField]
        private Button m_lineHintButton;
        [SerializeField]
        private TextMeshProUGUI m_lineHintCountText;
        [SerializeField]
        private Assets.Scripts.System.Tools.AnimationEventHolder m_lineButtonAnimator;
        [SerializeField]
        private GameObject m_lineInfinity;
        [SerializeField]
        private Assets.Scripts.UI.Tools.PaintInBlackGroup m_lineHintImagesGroup;

        [Header("TimeFreeze Boost")]
        [SerializeField]
        private Button m_timeFreezeHintButton;
        [SerializeField]
        private TextMeshProUGUI m_freezeTimeCountText;
        [SerializeField]
        private Assets.Scripts.System.Tools.AnimationEventHolder m_freezeButtonAnimator;
        [SerializeField]
        private GameObject m_timeFreezeInfinity;
        [SerializeField]
        private Animator m_timerObjectAnimator;
        [SerializeField]
        private Assets.Scripts.UI.Tools.PaintInBlackGroup m_freezeImagesGroup;

        [Header("Wildcard Boost")]
        [SerializeField]
        private Assets.Scripts.UI.UIAnimations.WildCardAnimation.WildCardAnimationModel m_wildCardAnimationModel;

        [Header("Unlimited Boosters")]
        [SerializeField]
        private List<UnlimitedGameBoosterView> m_unlimitedBoosterModels = new List<UnlimitedGameBoosterView>();

        [Header("Animated Text Components)")]
        [SerializeField]
        private CanvasGroup m_addTimeCanvasGroup;
        [SerializeField]
        private CanvasGroup m_addMatchCanvasGroup;
        [SerializeField]
        private TextMeshProUGUI m_addMagnetMatchText;
        [SerializeField]
        private TextMeshProUGUI m_pocketWatchAddTimeText;
        /// <summary>
        /// Properties written with an arrow or a get-only body expose a reference callers cannot
        /// replace, while the get/set ones let callers swap the stored component; neither kind
        /// checks the value, so a missing inspector assignment reads as null at the caller.
        /// </summary>
        public CanvasGroup AddTimeCanvasGroup => m_addTimeCanvasGroup;
        public CanvasGroup AddMatchCanvasGroup => m_addMatchCanvasGroup;
        public GameObject MatchesObject { get => m_matchesObject; set => m_matchesObject = value; }
        public GameObject MatchesAnimatedObject => m_matchesAnimatedObject;
        public GameObject AnimatedMatchObject01 => m_animatedMatchObject01;
        public GameObject AnimatedMatchObject02 => m_animatedMatchObject02;
        public GameObject AnimatedMatchObject03 => m_animatedMatchObject03;
        public TextMeshProUGUI CurrentMatchesCount { get => m_currentMatchesCount; set => m_currentMatchesCount = value; }
        public TextMeshProUGUI AllMatchesCount { get => m_allMatchesCount; set => m_allMatchesCount = value; }

        // Timer Components
        public GameObject TimeObject { get => m_timeObject; set => m_timeObject = value; }
        public TextMeshProUGUI ExtraTimeText
        {
            get { return m_extraTimeText; }
        }
        public RectTransform ExtraTimeTextRect
        {
            get { return m_extraTimeTextRect; }
        }
        public float TimerTextDuration
        {
            get { return m_timerTextDuration; }
        }
        public List<SpriteRenderer> TimerIceDropList
        {
            get { return m_timerIceDropsList; }
        }

        public CanvasGroup RegularTimerCanvasGroup
        {
            get { return m_regularTimerCanvasGroup; }
        }

        public CanvasGroup TimeFreezeTimerCanvasGroup
        {
            get { return m_timeFreezeTimerCanvasGroup; }
        }

        public Canvas TimeFreezeTimerCanvas
        {
            get { return m_timeFreezeTimerCanvas; }
        }

        public TMPro.TextMeshProUGUI TimeFreezeTimerText
        {
            get { return m_timeFreezeTimerText; }
        }

        /// <summary>
        /// Inside this class the name Time binds to this property, so any use of Unity's Time class
        /// added here needs the UnityEngine qualifier.
        /// </summary>
        public TMPro.TextMeshProUGUI Time { get => m_time; set => m_time = value; }

        public Button HelpButton { get => m_helpButton; set => m_helpButton = value; }

        public RectTransform ActiveLeftBarRect { get => m_activeLeftBarRect; set => m_activeLeftBarRect = value; }

        public GameObject InGameFadePanel => m_inGameFadePanel;

        // Combo gameobject components
        public GameObject ComboCounterObj { get => m_comboCounterObj; set => m_comboCounterObj = value; }
        public Image ComboProgressBar { get => m_comboProgressBar; set => m_comboProgressBar = value; }
        /// <summary>
        /// The setter replaces the whole list, while the getter returns the stored instance itself,
        /// so edits to its items are seen by every reader of this model.
        /// </summary>
        public List<TextMeshProUGUI> ComboFactors { get => m_comboFactors; set => m_comboFactors = value; }
        public float ComboTextHorizontalPosition { get => m_comboTextHorizontalPosition; set => m_comboTextHorizontalPosition = value; }
        public float ComboTextVerticalPosition { get => m_comboTextVerticalPosition; set => m_comboTextVerticalPosition = value; }
        public GameObject ComboObject { get => m_comboObject; set => m_comboObject = value; }

        public GameObject HintObject { get => m_hintObject; set => m_hintObject = value; }
        public Button ButtonHint { get => m_buttonHint; set => m_buttonHint = value; }
        public TextMeshProUGUI HintCount { get => m_hintCount; set => m_hintCount = value; }
        public Animator HintButtonAnimator { get => m_hintButtonAnimator; set => m_hintButtonAnimator = value; }
        public GameObject HintInfinity { get => m_hintInfinity; set => m_hintInfinity = value; }
        public Animator FirstFlyAnimation { get => m_firstFlyAnimation; set => m_firstFlyAnimation = value; }
        public Animator SecondFlyAnimation { get => m_secondFlyAnimation; set => m_secondFlyAnimation = value; }
        public Animator ThirthFlyAnimation { get => m_thirthFlyAnimation; set => m_thirthFlyAnimation = value; }
        public Assets.Scripts.UI.Tools.PaintInBlackGroup HintImagesGroup => m_hintImagesGroup;

        // LineHint gameobject components
        public Button LineHintButton => m_lineHintButton;
        public TextMeshProUGUI LineHintCountText { get => m_lineHintCountText; set => m_lineHintCountText = value; }
        public Assets.Scripts.System.Tools.AnimationEventHolder LineButtonAnimator { get => m_lineButtonAnimator; set => m_lineButtonAnimator = value; }
        public GameObject LineInfinity { get => m_lineInfinity; set => m_lineInfinity = value; }
        public Assets.Scripts.UI.Tools.PaintInBlackGroup LineHintImagesGroup => m_lineHintImagesGroup;

        // TimeFreeze game object components
        public Button TimeFreezeHintButton { get => m_timeFreezeHintButton; set => m_timeFreezeHintButton = value; }
        public TextMeshProUGUI FreezeTimeCountText { get => m_freezeTimeCountText; set => m_freezeTimeCountText = value; }
        public Assets.Scripts.System.Tools.AnimationEventHolder FreezeButtonAnimator { get => m_freezeButtonAnimator; set => m_freezeButtonAnimator = value; }
        public GameObject TimeFreezeInfinity { get => m_timeFreezeInfinity; set => m_timeFreezeInfinity = value; }
        public Animator TimerObjectAnimator { get => m_timerObjectAnimator; set => m_timerObjectAnimator = value; }
        public Assets.Scripts.UI.Tools.PaintInBlackGroup FreezeImagesGroup => m_freezeImagesGroup;

        public Assets.Scripts.UI.UIAnimations.WildCardAnimation.WildCardAnimationModel WildcardAnimationModel => m_wildCardAnimationModel;

        //unlimitedgamebooster
        public List<UnlimitedGameBoosterView> UnlimitedGameBoosterModels => m_unlimitedBoosterModels;

        // Animated Text Components
        #region MagnetMatch
        public TextMeshProUGUI AddMagnetMatchText => m_addMagnetMatchText;
        #endregion

        #region PocketWatchAddTimeProperties
        /// <summary>
        /// Like AddMagnetMatchText, callers can change the label's contents through the returned
        /// reference but cannot swap which label is stored.
        /// </summary>
        public TextMeshProUGUI PocketWatchAddTimeText => m_pocketWatchAddTimeText;
        #endregion

    }
}
