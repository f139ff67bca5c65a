/*
 * Gathers the scene references and tuning values of the level-complete window into one
 * serializable object, which Unity stores inline and fills from the Inspector when the object is a
 * field of a serialized Unity object. Private [SerializeField] fields hold the data, grouped under
 * Header captions, and each field is exposed through a matching property that implements
 * ILevelCompleteWindowViewModel. All of these properties are read-only except two: LeaderBord
 * writes straight back to its field, and ThisWindow is an auto-property that Unity does not
 * serialize, so it has to be assigned in code. No member checks for unassigned references, so an
 * empty Inspector slot is passed to readers unchecked.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Model;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersUpgrade.Model;
using Assets.Scripts.UI.Window;
using TMPro;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Model;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UI.Window.LevelComplete.ViewModel
{
    /// <summary>
    /// [System.Serializable] is what makes Unity serialize the fields of this non-Unity class.
    /// Without it, none of them would appear in the Inspector or be saved.
    /// </summary>
    [System.Serializable]
    public class LevelCompleteWindowViewModel : ILevelCompleteWindowViewModel
    {
        /// <summary>
        /// Header only draws a caption above this field in the Inspector. It does not change how
        /// the field is serialized or exposed.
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
        /// No length is enforced here, and the entries keep the order in which they were set in the
        /// Inspector.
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
        
        [Header("Animation Anchors")]
        [SerializeField]
        private RectTransform m_flyingDoubleScoreStartRect;
        
        [SerializeField]
        private RectTransform m_flyingDoubleScoreEndRect;
        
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
        /// This initializer and the ones below are only defaults for newly created instances. Once
        /// a value is serialized, the value stored in the scene or prefab overrides the literal, so
        /// editing a number here does not update windows that already exist.
        /// </summary>
        [SerializeField] 
        private Vector3 m_eventLabelPunchForce = new Vector3(0,0.2f,0);
        
        [SerializeField] 
        private float m_eventLabelPunchDuration = 0.6f;
        
        /// <summary>
        /// The default is 0.6, the same as the punch duration above, but the two are separate
        /// serialized values and can be tuned independently.
        /// </summary>
        [SerializeField] 
        private float m_evenLabelStartDelay = 0.6f;
        
        [SerializeField] 
        private float m_evenLabelShowDuration = 0.7f;
        
        /// <summary>
        /// The three flying values are kept as separate fields, so the extra-star timing and the
        /// double-crystal delay can be tuned apart even though both delays default to 0.5.
        /// </summary>
        [SerializeField] 
        private float m_flyingExtraStarDelay = 0.5f;
        
        [SerializeField] 
        private float m_flyingDoubleCrystalDelay = 0.5f;

        [SerializeField] 
        private float m_flyingExtraStarDuration = 0.8f;

        /// <summary>
        /// Each event model is exposed as the value stored in this field. Nothing here initializes
        /// these models or checks them.
        /// </summary>
        [Header("Events Progress Model")] 
        [SerializeField] 
        private EventProgressBarModel m_eventProgressBarModel;

        [Header("Bags Event")] 
        [SerializeField] 
        private BagUpgradeModel m_bagEventModel;

        [Header("Flowers Event")] 
        [SerializeField] 
        private FlowerUpgradeModel m_flowersEventModel;

        [Header("Crystal Counter")]
        [SerializeField]
        private TextMeshProUGUI m_crystalsCounter;
        
        [SerializeField]
        private ParticleSystem m_crystalCounterBlow;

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

        /// <summary>
        /// The three star glows are separate numbered fields, not a list. Their properties drop the
        /// underscore, so m_starGlow_1 is read as StarGlow1.
        /// </summary>
        [SerializeField] 
        private ParticleSystem m_starGlow_1;

        [SerializeField] 
        private ParticleSystem m_starGlow_2;

        [SerializeField] 
        private ParticleSystem m_starGlow_3;

        [Header("Flyes")] 
        [SerializeField] 
        private ParticleSystem m_crystalFlyingObject;

        [SerializeField] 
        private ParticleSystem m_totalscoreFlyingObject;

        [SerializeField] 
        private ParticleSystem m_combobonusFlyingObject;

        [SerializeField] 
        private RectTransform m_starFlyingObject;
        
        /// <summary>
        /// The blank line after this Header does not detach the attributes, so the Header and
        /// [SerializeField] still apply to m_progressParticleObject.
        /// </summary>
        [Header("Progress")]

        [SerializeField] 
        private ParticleSystem m_progressParticleObject;

        /// <summary>
        /// The left and right bar anchors are only stored here. No position between them is
        /// computed in this class.
        /// </summary>
        [SerializeField] 
        private Transform m_barLeftAnchor;

        [SerializeField] 
        private Transform m_barRightAnchor;

        /// <summary>
        /// New instances default to true. The property below has no setter, so this flag changes
        /// only through serialized data such as the Inspector or a prefab.
        /// </summary>
        [Header("Lose Complete")] 
        [SerializeField] 
        private bool m_lose = true;

        /// <summary>
        /// Each expression-bodied getter reads its field on every call, so a reference reassigned
        /// in the Inspector during play mode is seen on the next read.
        /// </summary>
        public Transform CommonWindowTransform => m_commonWindowTransform;
        public RectTransform MainContentRect => m_mainContentRect;
        public GameObject ObjectPlayers => m_objectPlayers;
        public GameObject PlayerObject => m_playerObject;
        public Button ButtonOk => m_buttonOk;
        public Button ButtonRestart => m_buttonRestart;
        /// <summary>
        /// LeaderBord is the one Inspector-assigned reference that code can replace. Setting it
        /// overwrites m_leaderBord, so later reads return the new ScrollRect. LeaderboardViewPort
        /// and ScrollView keep returning the objects originally serialized.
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
        /// Starts returns the list object itself, not a copy, so callers that add or remove entries
        /// change the list stored here.
        /// </summary>
        public List<GameObject> Starts => m_starts;
        public RectTransform PlayersContent => m_playersContent;
        public Image ProgressBar => m_progressBar;
        public CanvasGroup TtcGroup => m_ttcGroup;
        public TextFontSizeEqualizer LeaderboardTextSizeEqualizer => m_leaderboardTextSizeEqualizer;
        public Transform ScrollView => m_scrollView;
        public EventTrigger ScrollEventTrigger => m_scrollEventTrigger;
        public RectTransform FlyingDoubleScoreStartRect => m_flyingDoubleScoreStartRect;
        public RectTransform FlyingDoubleScoreEndRect => m_flyingDoubleScoreEndRect;
        public GameObject EventLabelHolder => m_eventLabelHolder;
        public RectTransform EventFirstItemHolder => m_eventFirstItemHolder;
        public RectTransform EventFirstCellRect => m_eventFirstCellRect;
        public TextMeshProUGUI EventTimerHolder => m_eventTimerHolder;
        /// <summary>
        /// Vector3 is a struct, so EventLabelPunchForce hands out a copy. Modifying the returned
        /// vector leaves the stored force unchanged.
        /// </summary>
        public Vector3 EventLabelPunchForce => m_eventLabelPunchForce;
        public float EventLabelPunchDuration => m_eventLabelPunchDuration;
        public float EvenLabelStartDelay => m_evenLabelStartDelay;
        public float EvenLabelShowDuration => m_evenLabelShowDuration;
        public float FlyingExtraStarDelay => m_flyingExtraStarDelay;
        public float FlyingDoubleCrystalDelay => m_flyingDoubleCrystalDelay;
        public float FlyingExtraStarDuration => m_flyingExtraStarDuration;
        public EventProgressBarModel EventProgressBarModel => m_eventProgressBarModel;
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
        public bool Lose => m_lose;
        /// <summary>
        /// ThisWindow has no serialized backing field, so Unity neither saves it nor shows it in
        /// the Inspector. It starts as null and holds whatever BaseWindow code assigns at runtime.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
    }
}
