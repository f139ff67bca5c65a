/*
 * Holds every scene reference and tuning value used by the cycled level-complete window: score
 * texts, leaderboard scroll, stars, particle effects, event models, progress-bar anchors and
 * animation timings. It has no behaviour of its own, because each serialized field is exposed
 * through a getter for other code to read. Only LeaderBord and ThisWindow can be assigned from
 * code, and ThisWindow is a plain auto-property, so it is not saved with the scene and stays null
 * until it is set. The timing floats are read-only here and can change only through the Inspector.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Model;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersUpgrade.Model;
using Assets.Scripts.UI.Window;
using TMPro;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Model;
using UI.Window.LevelComplete.CupsEvent;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Window.LevelComplete.ViewModel
{
    /// <summary>
    /// Lets Unity serialize and show this plain class's fields in the Inspector when it is held as
    /// a serialized field of a component.
    /// </summary>
    [Serializable]
    public class CycledLevelCompleteWindowViewModel : ICycledLevelCompleteWindowViewModel
    {
        /// <summary>
        /// The default pushes only along Y. Like the other initializers here, it applies only to a
        /// fresh instance; after that, the saved Inspector value takes over.
        /// </summary>
        [SerializeField]
        private Vector3 m_eventLabelPunchForce = new Vector3(0f, 0.2f, 0f);
        [SerializeField]
        private float m_eventLabelPunchDuration = 0.6f;
        /// <summary>
        /// Start delay and show duration for the event label, exposed under the getter names
        /// EvenLabelStartDelay and EvenLabelShowDuration.
        /// </summary>
        [SerializeField]
        private float m_evenLabelStartDelay = 0.6f;
        [SerializeField]
        private float m_evenLabelShowDuration = 0.7f;
        /// <summary>
        /// Timing for the extra flying star, read through FlyingExtraStarDelay and
        /// FlyingExtraStarDuration.
        /// </summary>
        [SerializeField]
        private float m_flyingExtraStarDelay = 0.5f;
        [SerializeField]
        private float m_flyingExtraStarDuration = 0.8f;
        
        #region Serialized Fields
        
        /// <summary>
        /// Header attributes only group fields in the Inspector and have no effect at runtime.
        /// </summary>
        [Header("Base content")]
        [SerializeField]
        private Transform m_commonWindowTransform;
        [SerializeField]
        private RectTransform m_mainContentRect;
        [SerializeField]
        private GameObject m_objectPlayers;
        [SerializeField]
        private GameObject m_playerObject;
        [SerializeField]
        private Button m_buttonOk;
        [SerializeField]
        private Button m_buttonRestart;
        /// <summary>
        /// Backs LeaderBord, the one reference here that code can replace through a setter.
        /// </summary>
        [SerializeField]
        private ScrollRect m_leaderBord;
        [SerializeField]
        private RectTransform m_leaderboardViewPort;
        
        [SerializeField]
        private TextMeshProUGUI m_levelNumber;
        [SerializeField]
        private TextMeshProUGUI m_baseScore;
        [SerializeField]
        private TextMeshProUGUI m_comboScore;
        [SerializeField]
        private TextMeshProUGUI m_timeScore;
        [SerializeField]
        private TextMeshProUGUI m_ttcText;
        [SerializeField]
        private TextMeshProUGUI m_highcoreLable;
        [SerializeField]
        private TextMeshProUGUI m_baseDouble;
        [SerializeField]
        private TextMeshProUGUI m_comboDouble;
        [SerializeField]
        private TextMeshProUGUI m_timeDouble;
        
        [SerializeField]
        private TextMeshProUGUI m_scoreSumm;
        [SerializeField]
        private TextMeshProUGUI m_cristalFound;
        
        [SerializeField]
        private GameObject m_starsHolder;
        /// <summary>
        /// Exposed by Starts as the same list instance, so a caller that adds or removes entries
        /// changes the serialized list itself.
        /// </summary>
        [SerializeField]
        private List<GameObject> m_starts;
        
        [SerializeField]
        private RectTransform m_playersContent;
        [SerializeField]
        private Image m_progressBar;
        [SerializeField]
        private CanvasGroup m_ttcGroup;
        [SerializeField]
        private TextFontSizeEqualizer m_leaderboardTextSizeEqualizer;
        [SerializeField]
        private Transform m_scrollView;
        [SerializeField]
        private EventTrigger m_scrollEventTrigger;
        
        /// <summary>
        /// Start and end rectangles exposed for the flying double-score effect.
        /// </summary>
        [Header("Animation Anchors")] 
        [SerializeField]
        private RectTransform m_flyingDoubleScoreStartRect;
        [SerializeField]
        private RectTransform m_flyingDoubleScoreEndRect;

        /// <summary>
        /// Holder objects and the timer text for the common game event section of the window.
        /// </summary>
        [Header("Common Game Event")]
        [SerializeField]
        private GameObject m_eventLabelHolder;
        [SerializeField]
        private RectTransform m_eventFirstItemHolder;
        [SerializeField]
        private RectTransform m_eventFirstCellRect;
        [SerializeField]
        private TextMeshProUGUI m_eventTimerHolder;
        /// <summary>
        /// Event sections hold their own model objects, which this class exposes without
        /// configuring them.
        /// </summary>
        [Header("Events Progress Model")]
        [SerializeField]
        private EventProgressBarModel m_eventProgressBarModel;
        
        [Header("Cups Event")]
        [SerializeField]
        private GameObject m_cupsHolder;
        [SerializeField]
        private CupsLevelCompleteModel m_cupsModel;
        
        [Header("Bags Event")]
        [SerializeField]
        private BagUpgradeModel m_bagEventModel;
        
        [Header("Flowers Event")]
        [SerializeField]
        private FlowerUpgradeModel m_flowersEventModel;
        
        /// <summary>
        /// Crystal counter text with its burst effect.
        /// </summary>
        [Header("Crystal Counter")]
        [SerializeField]
        private TextMeshProUGUI m_crystalsCounter;
        [SerializeField]
        private ParticleSystem m_crystalCounterBlow;
        
        /// <summary>
        /// Glow and burst systems handed out as references; this class never plays or stops them.
        /// </summary>
        [Header("Particles")]
        [SerializeField]
        private ParticleSystem m_baseScoreGlow;
        [SerializeField]
        private ParticleSystem m_comboScoreGlow;
        [SerializeField]
        private ParticleSystem m_timeScoreGlow;
        [SerializeField]
        private ParticleSystem m_comboScoreBlueBlow;
        [SerializeField]
        private ParticleSystem m_totalScoreBlow;
        [SerializeField]
        private ParticleSystem m_crystalFoundBlow;
        [SerializeField]
        private ParticleSystem m_starGlow_1;
        [SerializeField]
        private ParticleSystem m_starGlow_2;
        [SerializeField]
        private ParticleSystem m_starGlow_3;

        /// <summary>
        /// Crystal, total score and combo bonus flying objects are particle systems, while both
        /// star flyers are RectTransforms.
        /// </summary>
        [Header("Flyes")]
        [SerializeField]
        private ParticleSystem m_crystalFlyingObject;
        [SerializeField]
        private ParticleSystem m_totalscoreFlyingObject;
        [SerializeField]
        private ParticleSystem m_combobonusFlyingObject;
        [SerializeField]
        private RectTransform m_starFlyingObject;
        [SerializeField]
        private RectTransform m_starSecondFlyingObject;

        /// <summary>
        /// Particle system and two transforms exposed for the progress bar, next to the ProgressBar
        /// image.
        /// </summary>
        [Header("Progress")] 
        [SerializeField]
        private ParticleSystem m_progressParticleObject;
        [SerializeField]
        private Transform m_barLeftAnchor;
        [SerializeField]
        private Transform m_barRightAnchor;

        /// <summary>
        /// Defaults to true on a fresh instance until the Inspector value is saved over it.
        /// </summary>
        [Header("Lose Complete")] 
        [SerializeField]
        private bool m_lose = true;
        #endregion
        
        #region Getters
        
        public Transform CommonWindowTransform => m_commonWindowTransform;
        public RectTransform MainContentRect => m_mainContentRect;
        public GameObject ObjectPlayers => m_objectPlayers;
        public GameObject PlayerObject => m_playerObject;
        public Button ButtonOk => m_buttonOk;
        public Button ButtonRestart => m_buttonRestart;
        /// <summary>
        /// The setter writes the serialized field directly, so every later read of LeaderBord
        /// returns the replacement.
        /// </summary>
        public ScrollRect LeaderBord
        {
            get => m_leaderBord;
            set => m_leaderBord = value;
        }

        public RectTransform LeaderboardViewPort => m_leaderboardViewPort;

        public TextMeshProUGUI LevelNumber => m_levelNumber;
        public TextMeshProUGUI BaseScore => m_baseScore;
        public TextMeshProUGUI ComboScore => m_comboScore;
        public TextMeshProUGUI TimeScore => m_timeScore;
        public TextMeshProUGUI TtcText => m_ttcText;
        public TextMeshProUGUI HighcoreLable => m_highcoreLable;
        public TextMeshProUGUI BaseDouble => m_baseDouble;
        public TextMeshProUGUI ComboDouble => m_comboDouble;
        public TextMeshProUGUI TimeDouble => m_timeDouble;
        
        public TextMeshProUGUI ScoreSumm => m_scoreSumm;
        public TextMeshProUGUI CristalFound => m_cristalFound;
        
        public GameObject StarsHolder => m_starsHolder;
        /// <summary>
        /// Returns the live list, not a copy.
        /// </summary>
        public List<GameObject> Starts => m_starts;
        
        public RectTransform PlayersContent => m_playersContent;
        public Image ProgressBar => m_progressBar;
        public CanvasGroup TtcGroup => m_ttcGroup;
        public TextFontSizeEqualizer LeaderboardTextSizeEqualizer => m_leaderboardTextSizeEqualizer;
        public Transform ScrollView => m_scrollView;
        public EventTrigger ScrollEventTrigger => m_scrollEventTrigger;
        
        public GameObject EventLabelHolder => m_eventLabelHolder;
        public RectTransform EventFirstItemHolder => m_eventFirstItemHolder;
        public RectTransform EventFirstCellRect => m_eventFirstCellRect;
        public TextMeshProUGUI EventTimerHolder => m_eventTimerHolder;
        /// <summary>
        /// Tuning values are read-only from code; changing a timing means editing it in the
        /// Inspector.
        /// </summary>
        public Vector3 EventLabelPunchForce => m_eventLabelPunchForce;
        public float EventLabelPunchDuration => m_eventLabelPunchDuration;
        public float EvenLabelStartDelay => m_evenLabelStartDelay;
        public float EvenLabelShowDuration => m_evenLabelShowDuration;
        public float FlyingExtraStarDelay => m_flyingExtraStarDelay;
        public float FlyingExtraStarDuration => m_flyingExtraStarDuration;
        public EventProgressBarModel EventProgressBarModel => m_eventProgressBarModel;
        
        public GameObject CupsHolder => m_cupsHolder;
        public CupsLevelCompleteModel CupsModel => m_cupsModel;
        public BagUpgradeModel BagEventModel => m_bagEventModel;
        
        public FlowerUpgradeModel FlowersEventModel => m_flowersEventModel;
        
        public TextMeshProUGUI CrystalsCounter => m_crystalsCounter;
        public ParticleSystem CrystalCounterBlow => m_crystalCounterBlow;
        
        public ParticleSystem BaseScoreGlow => m_baseScoreGlow;
        public ParticleSystem ComboScoreGlow => m_comboScoreGlow;
        public ParticleSystem TimeScoreGlow => m_timeScoreGlow;
        public ParticleSystem ComboScoreBlueBlow => m_comboScoreBlueBlow;
        public ParticleSystem TotalScoreBlow => m_totalScoreBlow;
        public ParticleSystem CrystalFoundBlow => m_crystalFoundBlow;
        public ParticleSystem StarGlow1 => m_starGlow_1;
        public ParticleSystem StarGlow2 => m_starGlow_2;
        public ParticleSystem StarGlow3 => m_starGlow_3;
        
        public ParticleSystem CrystalFlyingObject => m_crystalFlyingObject;
        public ParticleSystem TotalscoreFlyingObject => m_totalscoreFlyingObject;
        public ParticleSystem CombobonusFlyingObject => m_combobonusFlyingObject;
        
        public RectTransform StarFlyingObject => m_starFlyingObject;
        public ParticleSystem ProgressParticleObject => m_progressParticleObject;
        public Transform BarLeftAnchor => m_barLeftAnchor;
        public Transform BarRightAnchor => m_barRightAnchor;
        
        /// <summary>
        /// Exposes the serialized flag unchanged.
        /// </summary>
        public bool Lose => m_lose;
        
        public RectTransform FlyingDoubleScoreStartRect => m_flyingDoubleScoreStartRect;
        public RectTransform FlyingDoubleScoreEndRect => m_flyingDoubleScoreEndRect;
        /// <summary>
        /// Declared among the getters but still serialized with a default of 0.5, read through
        /// FlyingDoubleCrystalDelay.
        /// </summary>
        [SerializeField]
        private float m_flyingDoubleCrystalDelay = 0.5f;
        public float FlyingDoubleCrystalDelay => m_flyingDoubleCrystalDelay;

        #endregion
        
        /// <summary>
        /// Not serialized, so it is null until some code assigns the owning window.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        /// <summary>
        /// Second star flyer, exposed like StarFlyingObject but declared last.
        /// </summary>
        public RectTransform StarSecondFlyingObject => m_starSecondFlyingObject;
    }
}
