/*
 * Holds the game's shared services and controllers in one singleton component so the rest of the
 * code can reach them through ApplicationContainer.Instance. Zenject calls Construct with the
 * injected services, which are stored and partly initialized in a fixed order; Construct also
 * hooks a one-time handler that initializes the offer and ad services once the feature config has
 * loaded. Start then sets up permissions, debug logging, the analytics holder, screen metrics, the
 * cursor and the objects the container creates itself. The public Load and Unload methods add or
 * remove the CoreGame, Map, Pazzles and StarBuilding scenes on top of the scene that holds this
 * container. Quitting disposes the event hub and the database holder.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.Level;
using Assets.Scripts.Core.Level.Starbuilding;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.Core.Map;
using Assets.Scripts.Core.PartTimeEvents;
using Assets.Scripts.Core.Puzzle;
using Assets.Scripts.Core.SpecialEvent;
using Assets.Scripts.Services.LoosePriority.Hub;
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.History;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.SequenceHandlers;
using Zenject;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Advertisment;
using Assets.Scripts.System.Tools.BundlePurchase.Handler;
using Assets.Scripts.System.Tools.CampaignConfig;
using Assets.Scripts.System.Tools.DailyRewardOffer;
using Assets.Scripts.System.Tools.EnergyCountHandler;
using Assets.Scripts.System.Tools.FirstPurchaseOffer;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Abstraction;
using Assets.Scripts.System.Tools.Login;
using Assets.Scripts.System.Tools.MysteryBalloonOffer.Handler.Implementation;
using Assets.Scripts.System.Tools.Popup;
using Assets.Scripts.System.Tools.Purchases.PurchaseService;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.System.Tools.TaskManager;
using Assets.Scripts.System.Tools.Waterfall;
using Assets.Scripts.UI;
using System;
using System.Collections;
using System.Tools.CoroutineHandler;
using System.DataBase.Models.Achievements;
using System.Globalization;
using System.Tools.RuntimeDataHandler;
using DG.Tweening;
using Scripts.System.Tools.AdsChargesCheck.Abstraction;
using Scripts.System.Tools.ContentOperations.Abstractions;
using Scripts.System.Tools.DoubledSbReward.Abstractions;
using Scripts.System.Tools.LoadingTips.Implementation;
using Scripts.System.Tools.MapEventsPriority.Abstraction;
using Scripts.System.Tools.NoAds.Abstraction;
using Scripts.System.Tools.StarterPack.Abstractions;
using System.Tools.AdsBurst.Service;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.System.Application
{
    /// <summary>
    /// Almost every public property here only returns a field. Injected services are set in
    /// Construct, while the objects built by InitializeObjects and RegisterAnaliticsEvents stay
    /// null until Start has run.
    /// </summary>
    public class ApplicationContainer : Singleton<ApplicationContainer>
    {

        /// <summary>
        /// Assigned in the Inspector and exposed unchanged through the NTPDate property.
        /// </summary>
        [SerializeField] NTPDate m_ntpData;

        [SerializeField] private GameObject m_uiPrefab;
        [SerializeField] private GameObject m_dataBasePrefab;
        [SerializeField] private GameObject m_achievementsManagerPrefab;
        /// <summary>
        /// May be left empty in the Inspector, because InitializeObjects falls back to a
        /// PartTimeEventController on the same GameObject.
        /// </summary>
        [SerializeField] private PartTimeEventController m_partTimeEventController;
        
        /// <summary>
        /// Read by other code through IsTutorialEnabled; nothing in this class branches on it.
        /// </summary>
        [SerializeField] private bool m_isTutorialEnabled = true;
        /// <summary>
        /// Also used as the default cursor in InitializeObjects and SetDefaultCursor, with the hot
        /// spot m_hotSpotTextureCursor.
        /// </summary>
        [SerializeField] private Texture2D m_cursoreTexture = null;
        [SerializeField] private Texture2D m_hammerCursorTexture = null;

        [SerializeField] private AudioController m_audioController;
        [SerializeField] private GameObject m_tutorialControllerObj;

        /// <summary>
        /// Must be assigned in the Inspector, since Construct calls Initialize on it and reads
        /// IsAutorisateInGoogle without a null check.
        /// </summary>
        [SerializeField] private PurchaseController m_purchaseController;
        private ADSController m_ADSController;
        private ApplicationTimersHolder m_timersHolder;

        /// <summary>
        /// Created with the instance, so GlobalConst and IsIpad can use it before injection or
        /// Start.
        /// </summary>
        private GlobalConst m_globalConst = new GlobalConst();

        /// <summary>
        /// When true, RegisterLogCallback routes error-type log messages into the on-screen console
        /// through DoLogError.
        /// </summary>
        [SerializeField] private bool m_isDebugMode = false;
        [SerializeField] private bool m_isSurvey = false;
        [SerializeField] private bool m_isUseLocalScenario = false;
        [SerializeField] private bool m_isUseLocalDifficultySettings = false;
        [SerializeField] private string m_pingAddress = "8.8.8.8";

        [SerializeField] private GameTimeManager m_gameTimeManager;

        /// <summary>
        /// Cached copy of the scale last set through TimeScale. It does not follow changes made
        /// directly to Time.timeScale elsewhere.
        /// </summary>
        private float m_timeScale = 1f;
        
        /// <summary>
        /// Scales game time and the physics step together, so the number of physics steps per
        /// second of scaled time stays the same.
        /// </summary>
        public float TimeScale
        {
            get => m_timeScale;
            set
            {
                m_timeScale = value;
                Time.timeScale = value;
                // 0.02 is Unity's default fixed timestep. For example, a value of 0.5 gives
                // Time.fixedDeltaTime = 0.01, and 2 gives 0.04.
                Time.fixedDeltaTime = 0.02f * value; 
            }
        }

        private SpecialEventsHolder m_specialEventsHolder;

        private UIController m_uiController;
        private EventHolder m_eventHolder;
        private DataBaseHolder m_dataBaseHolder;
        private AchievementsManager m_achievementsManager;
        
        private MapController m_mapController;
        private ApplicationController m_applicationController;
        
        /// <summary>
        /// Kept from Construct so InitializeObjects can create the ApplicationController later,
        /// during Start.
        /// </summary>
        private ApplicationController.ApplicationControllerFactory m_applicationControllerFactory;
        
        private LevelController m_LevelController;
        private StarBuildingController m_starBuildingController;
        
        /// <summary>
        /// These three fields and m_rewardClaimHandler are created with new in InitializeObjects,
        /// so their properties return null before Start.
        /// </summary>
        private EnergyController m_energyController;
        private PermissionController m_permissionController;
        private EnergyService m_energyService;

        public GameEventsHub GameEventsHub => m_gameEventsHub;
        public GameTaskManager GameTaskManager => m_gameTaskManager;
        public EnergyUpdateCountHandler EnergyUpdateCountHandler => m_energyUpdateCountHandler;
        public FileManager FileManager => m_fileManager;
        public FeatureConfigManager FeatureConfigManager => m_featureConfigManager;
        public PopupQueueController PopupQueueController => m_popupQueueController;

        public PersonalOfferController PersonalOfferController => m_personalOfferController;

        public SpecialEventsHolder SpecialEventsHolder => m_specialEventsHolder;

        public PartTimeEventController PartTimeEventController => m_partTimeEventController;

        public EventHolder EventHolder => m_eventHolder;

        public ApplicationTimersHolder TimersHolder => m_timersHolder;

        public UtilityContainer Utility => m_utilityContainer;
        
        public EnergyController EnergyController => m_energyController;

        public EnergyService EnergyService => m_energyService;

        public PurchaseController PurchaseController => m_purchaseController;

        public ADSController ADSController => m_ADSController;

        public MotivationADSHolder MotivationADSHolder => m_motivationADSHolder;

        /// <summary>
        /// Stays at 1.5 until InitializeObjects replaces it with Screen.width / Screen.height.
        /// IsIpad and the screen bounds depend on that value.
        /// </summary>
        private float m_aspectRatio = 1.5f;
        public float AspectRatio => m_aspectRatio;

        /// <summary>
        /// True for screens no wider, relative to their height, than GlobalConst.IPAD_ASPECT_RATIO.
        /// For example, 2048x1536 gives 1.333 and is compared against that constant.
        /// </summary>
        public bool IsIpad => m_aspectRatio <= m_globalConst.IPAD_ASPECT_RATIO;

        public UIController UIController => m_uiController;
        public DataBaseHolder DataBaseHolder => m_dataBaseHolder;
        public GlobalConst GlobalConst => m_globalConst;
        public ApplicationController ApplicationController => m_applicationController;
        public AudioController AudioController => m_audioController;
        public HistoryProgress HistoryProgress => m_historyProgress;
        public AchievementsManager AchievementsManager => m_achievementsManager;

        /// <summary>
        /// Starts true but InitializeObjects sets it to false on every platform, so IsMobile is
        /// true only before Start.
        /// </summary>
        private bool m_isMobile = true;

        public bool IsMobile => m_isMobile;
        /// <summary>
        /// World-space corners computed in InitializeObjects; both are Vector2.zero before Start.
        /// </summary>
        public Vector2 ScrenMinPoint => m_minPoint;
        public Vector2 ScrenMaxPoint => m_maxPoint;


        /// <summary>
        /// Derived from m_minPoint and m_maxPoint in InitializeObjects; zero before Start.
        /// </summary>
        private float m_width;
        private float m_height;


        public float Width => m_width;

        public float Height => m_height;

        public bool  IsDebugMode => m_isDebugMode;
        public bool IsTutorialEnabled => m_isTutorialEnabled;
        public bool IsLocalScenario => m_isUseLocalScenario;
        public bool IsLocalDifficultySettings => m_isUseLocalDifficultySettings;
        public string PingAddress => m_pingAddress;
        public Texture2D CursorTexture => m_cursoreTexture;
        public Texture2D HammerCursorTexture => m_hammerCursorTexture;

        private Vector2 m_minPoint = Vector2.zero;
        private Vector2 m_maxPoint = Vector2.zero;
        private TutorialController m_tutorialController;
        private PuzzleController m_puzzleController;
        public TutorialController TutorialController => m_tutorialController;

        public AnaliticsEventHolder AnaliticsEventHolder => m_analiticsEventHolder;


        public NTPDate NTPDate => m_ntpData;

        private HistoryProgress m_historyProgress;
        private MotivationADSHolder m_motivationADSHolder;
        private AnaliticsEventHolder m_analiticsEventHolder;

        private FBLoginManager m_fbManager;
        private AppleLoginManager m_appleManager;
        /// <summary>
        /// Starts null. It is only set from outside through CurrentLoginManager; this class never
        /// chooses between m_fbManager and m_appleManager.
        /// </summary>
        private ILoginManager m_currentLoginManager;

        private PersonalOfferController m_personalOfferController;
        private RewardClaimHandler m_rewardClaimHandler;
        
        private FileManager m_fileManager;
        private FeatureConfigManager m_featureConfigManager;

        public FBLoginManager FbManager => m_fbManager;

        public AppleLoginManager AppleManager => m_appleManager;

        public ILoginManager CurrentLoginManager
        {
            get => m_currentLoginManager;
            set => m_currentLoginManager = value;
        }

        public RewardClaimHandler RewardClaimHandler => m_rewardClaimHandler;
        
        private PopupQueueController m_popupQueueController;
        private GameEventsHub m_gameEventsHub;
        private GameTaskManager m_gameTaskManager;
        private InGameSequenceHub m_inGameSequenceHub;
        private EnergyUpdateCountHandler m_energyUpdateCountHandler;
        
        /// <summary>
        /// Injected and exposed to other code. This class runs its own coroutine with
        /// StartCoroutine instead.
        /// </summary>
        private CoroutineRunner m_coroutineRunner;

        public InGameSequenceHub InGameSequenceHub => m_inGameSequenceHub;

        private RunTimeDataHub m_runTimeDataHub;
        private AutoUpdatesVersion m_autoUpdaterVersion;

        public CoroutineRunner CoroutineRunner => m_coroutineRunner;

        public RunTimeDataHub RunTimeDataHub => m_runTimeDataHub;
        
        public AutoUpdatesVersion AutoUpdatesVersion => m_autoUpdaterVersion;
        private AdsBurstService m_adsBurstService;

        
        private UnlimBoostHub m_unlimBoosterHub;
        
        private IPurchaseBundleHandler m_purchaseBundleHandler;
        
        private UrlService m_urlService;
        private IResourceService m_resourceService;
        
        private IRoyalClubController m_royalClubController;
        private FirstPurchaseOfferController m_FirstPurchaseOfferController;
        
        private LoosePriorityHub m_loosePriorityHub;
        private MysteryBalloonHandler m_mysteryBalloonHandler;

        private IWaterfallController m_waterfallController;
        private IDailyRewardOfferController m_dailyRewardOfferController;

        private ICloudOfferService m_cloudOfferService;

        private IContentOperationsService m_contentOperationsService;

        private IMapsEventPriorityService m_mapPanelPriorityService;

        private IPopupShowController m_popupShowController;

        private IStarterPackOfferService m_starterPackOfferService;

        private IDoubleSbRewardRequestService m_doubleSbRewardRequestService;
        
        private global::Scripts.System.Tools.SnakeOfferFeature.Abstractions.ISnakeOfferService m_snakeOfferService;
        private global::Scripts.System.Tools.SnakeOfferFeature.Abstractions.ISnakeOfferDebugService m_snakeDebugOfferService;

        private LoadingTipsService m_loadingTipsService;

        private IAdsChargesCheckService m_adChargesCheckService;
        
        private INoAdsService m_noAdsService;
        
        private CampaignConfigManager m_campaignConfigManager;

        public UnlimBoostHub UnlimBoostHub => m_unlimBoosterHub;
        public AdsBurstService AdsBurstService => m_adsBurstService;
        
        public IPurchaseBundleHandler PurchaseBundleHandler => m_purchaseBundleHandler;
        public LoosePriorityHub LoosePriorityHub => m_loosePriorityHub;
        public UrlService UrlService => m_urlService;

        public IResourceService ResourceService => m_resourceService;
        
        public IRoyalClubController RoyalClubController => m_royalClubController;
        public FirstPurchaseOfferController FirstPurchaseOfferController => m_FirstPurchaseOfferController;
        public GameTimeManager GameTimeManager => m_gameTimeManager;

        public IWaterfallController WaterfallController => m_waterfallController;
        public IDailyRewardOfferController DailyRewardOfferController => m_dailyRewardOfferController;

        public ICloudOfferService CloundOfferService => m_cloudOfferService;

        public IContentOperationsService ContentOperationsService => m_contentOperationsService;

        public IMapsEventPriorityService MapsEventPriorityService => m_mapPanelPriorityService;

        public IPopupShowController PopupShowController => m_popupShowController;

        public IStarterPackOfferService StarterPackOfferService => m_starterPackOfferService;

        public IDoubleSbRewardRequestService DoubleSbRewardRequestService => m_doubleSbRewardRequestService;

        public global::Scripts.System.Tools.SnakeOfferFeature.Abstractions.ISnakeOfferService SnakeOfferService => m_snakeOfferService;
        public global::Scripts.System.Tools.SnakeOfferFeature.Abstractions.ISnakeOfferDebugService SnakeDebutOfferService => m_snakeDebugOfferService;

        public LoadingTipsService LoadingTipsService => m_loadingTipsService;

        public IAdsChargesCheckService AdsChargesCheckService => m_adChargesCheckService;
        
        public INoAdsService NoAdsService => m_noAdsService;
        
        public CampaignConfigManager CampaignConfigManager => m_campaignConfigManager;

        private ISubscriptionOfferController _subscriptionOfferController;
        public Tools.Purchases.PurchaseService.IPurchaseService PurchaseService => _purchaseService;
        private Tools.Purchases.PurchaseService.IPurchaseService _purchaseService;

        public ISubscriptionOfferController SubscriptionOfferController => _subscriptionOfferController;

        /// <summary>
        /// Tests whether the singleton instance exists yet, so callers can avoid touching services
        /// before the container is present.
        /// </summary>
        public static bool InGame()
        {
            return Singleton<ApplicationContainer>.Instance != null;
        }

        /// <summary>
        /// The order matters. Start uses the factory, the sequence hub and the database holder that
        /// Construct stores, so injection must complete before Start. RegisterAnaliticsEvents also
        /// runs before InitializeObjects so the analytics holder exists by the time the other
        /// objects are created.
        /// </summary>
        private void Start()
        {
            Debug.Log("Start ApplicagtionContainer");
            InitializePermissions();
            RegisterLogCallback();
            RegisterAnaliticsEvents();
            InitializeObjects();

            // Keeps the device screen from dimming or sleeping while the app runs.
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            
            // Presents one frame per vertical blank, which caps the frame rate at the display
            // refresh rate.
            QualitySettings.vSyncCount = 1;
        }

        
        /// <summary>
        /// Zenject method injection. Besides storing the services, this runs the startup
        /// initialization that needs only injected objects. Several steps depend on earlier ones,
        /// so reordering the calls can leave a service reading state that is not yet set.
        /// </summary>
        [Inject]
        private void Construct(EventHolder eventHolder,
            DataBaseHolder dataBaseHolder, ApplicationController.ApplicationControllerFactory applicationControllerFactory,
            HistoryProgress historyProgress, UIController uIController,
            FileManager fileManager, FeatureConfigManager featureConfigManager, PopupQueueController popupQueueController,
            GameEventsHub gameEventsHub, GameTaskManager gameTaskManager, InGameSequenceHub inGameSequenceHub, EnergyUpdateCountHandler energyUpdateCountHandler,
            CoroutineRunner coroutineRunner, RunTimeDataHub runTimeDataHub, AdsBurstService adsBurstService,
            UnlimBoostHub unlimBoostHub, LoosePriorityHub loosePriorityHub, ApplicationTimersHolder applicationTimersHolder, MotivationADSHolder motivationAdsHolder,
            PurchaseBundleHandler purchaseBundleHandler,
            UrlService urlService, IResourceService resourceService, 
            AutoUpdatesVersion autoUpdatesVersion, ADSController adsController, IRoyalClubController royalClubController, FirstPurchaseOfferController firstPurchaseOfferController,
            MysteryBalloonHandler mysteryBalloonHandler,
            IWaterfallController waterfallController, IDailyRewardOfferController dailyRewardOfferController, ICloudOfferService cloudOfferService,
            IContentOperationsService contentOperationsService, IMapsEventPriorityService mapsEventPriorityService, IPopupShowController popupShowController,
            IStarterPackOfferService starterPackOfferService, IDoubleSbRewardRequestService doubleSbRewardRequestService,
            global::Scripts.System.Tools.SnakeOfferFeature.Abstractions.ISnakeOfferService snakeOfferService, LoadingTipsService loadingTipsService, 
            IAdsChargesCheckService adsChargesCheckService,
            global::Scripts.System.Tools.SnakeOfferFeature.Abstractions.ISnakeOfferDebugService snakeOfferDebugService,
            IINoAdsBootstrap noAdsBootstrap,
            INoAdsService noAdsService, 
            IContentOperationsBootstrap contentOperationsBootstrap,
            CampaignConfigManager campaignConfigManager, Tools.Purchases.PurchaseService.IPurchaseService purchaseService,
            ISubscriptionOfferController subscriptionOfferController)
        {
            Debug.Log("Constarct ApplicationContainer");
            
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;

            m_applicationControllerFactory = applicationControllerFactory;
            m_historyProgress = historyProgress;
            m_uiController = uIController;

            m_fileManager = fileManager;
            m_featureConfigManager = featureConfigManager;
                
            m_popupQueueController = popupQueueController;
            m_popupShowController = popupShowController;

            m_gameEventsHub = gameEventsHub;
            m_gameTaskManager = gameTaskManager;
            m_inGameSequenceHub = inGameSequenceHub;
            m_energyUpdateCountHandler = energyUpdateCountHandler;
            m_coroutineRunner = coroutineRunner;
            m_runTimeDataHub = runTimeDataHub;

            m_ADSController = adsController;
            m_adsBurstService = adsBurstService;
            
            m_unlimBoosterHub = unlimBoostHub;

            m_timersHolder = applicationTimersHolder;

            m_loosePriorityHub = loosePriorityHub;
            
            m_noAdsService = noAdsService;

            m_campaignConfigManager = campaignConfigManager;
            _purchaseService = purchaseService;
            // These three are initialized before the later services are even stored, so any of the
            // later initialization calls that use them find them ready.
            m_gameEventsHub.Initialize();
            noAdsBootstrap.Initialize();
            m_timersHolder.Initialize();

            m_motivationADSHolder = motivationAdsHolder;

            m_purchaseBundleHandler = purchaseBundleHandler;

            m_urlService = urlService;
            m_resourceService = resourceService;
            
            m_autoUpdaterVersion = autoUpdatesVersion;

            m_royalClubController = royalClubController;
            m_FirstPurchaseOfferController = firstPurchaseOfferController;
            m_mysteryBalloonHandler = mysteryBalloonHandler;
            
            m_waterfallController = waterfallController;
            m_dailyRewardOfferController = dailyRewardOfferController;

            m_cloudOfferService = cloudOfferService;

            m_contentOperationsService = contentOperationsService;

            m_mapPanelPriorityService = mapsEventPriorityService;

            m_starterPackOfferService = starterPackOfferService;

            m_doubleSbRewardRequestService = doubleSbRewardRequestService;
            
            m_snakeOfferService = snakeOfferService;

            m_loadingTipsService = loadingTipsService;

            m_adChargesCheckService = adsChargesCheckService;

            m_snakeDebugOfferService = snakeOfferDebugService;

            _subscriptionOfferController = subscriptionOfferController;

            // The purchase service is initialized before the serialized PurchaseController, and
            // that controller before IsAutorisateInGoogle is copied into session data. Reading the
            // flag earlier would copy the value from before initialization.
            _purchaseService.Initialize();
            
            m_purchaseController.Initialize();
            
            // Session data is filled here, before the level-progress, avatar, bot and leaderboard
            // containers are initialized below.
            m_dataBaseHolder.SessionData.ScenarioVersion = m_fileManager.GetVersionScenario();
            m_dataBaseHolder.SessionData.IsAutorisateInGoogle = m_purchaseController.IsAutorisateInGoogle;
            
            m_dataBaseHolder.InitializeLevelProgres();
            m_dataBaseHolder.InitializeAvatarsContainer();
            m_dataBaseHolder.InitializeBotManager();
            m_dataBaseHolder.InitializeLocalLeaderboardContainer();
            
            m_loadingTipsService.Initialize();
            
            contentOperationsBootstrap.Initialize();
            
            // The handler is subscribed before Initialize is called, so it still runs if
            // Initialize raises OnConfigLoaded synchronously.
            m_featureConfigManager.OnConfigLoaded += InitAfterConfigLoaded;
            m_featureConfigManager.Initialize();
            
            m_popupQueueController.Initialize();
            
            m_resourceService.Initialize();

            _subscriptionOfferController.Initialize();

            // Runs last, so the tutorial controller is created after the database, config and
            // popup services above have been started.
            InitializeTutorialController();
        }

        /// <summary>
        /// Creates a new PermissionController on each call and asks it for the IDFA permission;
        /// Start calls it once.
        /// </summary>
        public void InitializePermissions()
        {
            m_permissionController = new  PermissionController();
            m_permissionController.RequestIdfaPermission();
        }
        
        
        /// <summary>
        /// Instantiates the tutorial prefab only the first time, but calls Initialize on every
        /// call, so calling again re-initializes the existing controller.
        /// </summary>
        public void InitializeTutorialController()
        {
            if (m_tutorialController == null)
            {
                m_tutorialController = Instantiate(m_tutorialControllerObj).GetComponent<TutorialController>();
            }

            m_tutorialController.Initialize();
        }

        /// <summary>
        /// Measures the screen, sets the cursor and builds the container's own objects. The null
        /// checks make a repeated call reuse the existing controller, event holder, login managers
        /// and achievements manager. The personal offer, energy and reward objects are rebuilt on
        /// every call.
        /// </summary>
        private void InitializeObjects()
        {
            // The hot spot must be set before SetDefaultCursor below, which reuses this field.
            // Before this line it is Vector2.zero.
            m_hotSpotTextureCursor = new Vector2(16, 2);

            Cursor.SetCursor(m_cursoreTexture, m_hotSpotTextureCursor, CursorMode.ForceSoftware);


            m_isMobile = false;
            
            
            // Integer screen sizes are cast to float so the ratio keeps its fraction. For example,
            // 1920x1080 gives 1.778 rather than 1.
            m_aspectRatio = (float)Screen.width / (float)Screen.height;


            // The x extent grows with the aspect ratio and the y extent is fixed. At 1.778, 5.4 *
            // 1.778 = 9.6, so min = (-7.8, -3.4) and max = (7.8, 3.4).
            m_minPoint = new Vector2(-5.4f * m_aspectRatio + 1.8f, -3.4f);
            m_maxPoint = new Vector2(5.4f * m_aspectRatio - 1.8f, 3.4f);

            // Summing absolute values equals max minus min while min.x is at most 0, which holds
            // for aspect ratios of 1/3 and above. At 1.778 the width is 15.6 and the height is
            // 6.8.
            m_width = Mathf.Abs(m_minPoint.x) + Mathf.Abs(m_maxPoint.x);
            m_height = Mathf.Abs(m_minPoint.y) + Mathf.Abs(m_maxPoint.y);

            if (m_applicationController == null)
            {
                m_applicationController = m_applicationControllerFactory.Create();
                m_applicationController.Initialize();
            }


            if (m_specialEventsHolder == null)
            {
                // Expects a SpecialEventsHolder component on the same GameObject as this
                // container.
                m_specialEventsHolder = GetComponent<SpecialEventsHolder>();
                m_specialEventsHolder.Initialize();
            }

            if (m_partTimeEventController == null)
                m_partTimeEventController = GetComponent<PartTimeEventController>();

            if (m_fbManager == null)
            {
                // Each login manager lives on its own new GameObject created with the component
                // already attached, and is initialized right away.
                m_fbManager = new GameObject("FBManager", typeof(FBLoginManager))
                    .GetComponent<FBLoginManager>();
                m_fbManager.Initialize();
            }

            if (m_appleManager == null)
            {
                m_appleManager = new GameObject("AppleManager", typeof(AppleLoginManager))
                    .GetComponent<AppleLoginManager>();
                m_appleManager.Initialize();
            }

            m_personalOfferController = new PersonalOfferController();
            m_personalOfferController.Initialize();
            
            m_energyController = new EnergyController();
            m_energyService = new EnergyService();
            m_rewardClaimHandler = new RewardClaimHandler();
            
            // The achievements manager comes from a prefab and is created only once; its
            // Initialize runs only on that first creation.
            if (m_achievementsManager == null)
            {
                m_achievementsManager = Instantiate(m_achievementsManagerPrefab).GetComponent<AchievementsManager>();
                m_achievementsManager.Initialize();
            }
            
            // Initialized here rather than in Construct, so it runs after the application
            // controller, special events and achievements manager above have been set up.
            m_inGameSequenceHub.Initialize();
            
            // This can replace the software cursor set at the start of this method with the system
            // cursor, depending on the current profile's IsSystemCursor setting.
            ApplicationContainer.Instance.SetDefaultCursor();
            
            Console.LOG($"[Current Region]" + RegionInfo.CurrentRegion);
            
            // The coroutine only waits one second and then ends.
            StartCoroutine(InitCompleteCoroutine());
        }

        private IEnumerator InitCompleteCoroutine()
        {
            yield return new WaitForSeconds(1f);
        }

        /// <summary>
        /// Runs when FeatureConfigManager raises OnConfigLoaded. It initializes the services whose
        /// setup depends on the loaded config, then brings the loading tips in line with it.
        /// </summary>
        private void InitAfterConfigLoaded()
        {
            m_royalClubController.Initialize();
            m_motivationADSHolder.Initialize();
            m_popupShowController.Initialize();
            m_mysteryBalloonHandler.Initialize();
            
            m_waterfallController.Initialize();
            m_snakeOfferService.Initialize();
            m_dailyRewardOfferController.Initialize();
            
            m_cloudOfferService.Initialize();
            m_starterPackOfferService.Initialize();

            m_loadingTipsService.UpdateListAccordingToConfig();
            
            // The handler removes itself after one full pass, so a later OnConfigLoaded does not
            // initialize these services a second time.
            m_featureConfigManager.OnConfigLoaded -= InitAfterConfigLoaded;
        }

        /// <summary>
        /// The log hook is added only in debug mode; otherwise error messages do not open the
        /// console.
        /// </summary>
        private void RegisterLogCallback()
        {
            if (IsDebugMode)
            {
                UnityEngine.Application.logMessageReceived += DoLogError;
            }
        }

        private void RegisterAnaliticsEvents()
        {
            // The analytics holder gets its own new GameObject with the component attached;
            // AnaliticsEventHolder returns null until this runs in Start.
            m_analiticsEventHolder = new GameObject("AnaliticsEventHolder", typeof(AnaliticsEventHolder))
                .GetComponent<AnaliticsEventHolder>();
        }

        private Vector2 m_hotSpotTextureCursor = Vector2.zero;

        /// <summary>
        /// Receives every Unity log message while registered. Only exception, assert and error
        /// types open the console and print the message with its stack trace; warnings and plain
        /// logs are ignored.
        /// </summary>
        public void DoLogError(string condition, string trace, LogType logType)
        {
            if (logType == LogType.Exception
                || logType == LogType.Assert
                || logType == LogType.Exception
                || logType == LogType.Error)
            {
                Console.Show();

                Console.LOG(condition + "\n" + trace);
            }
        }

        /// <summary>
        /// Always uses a software cursor, so the texture is drawn by Unity rather than by the
        /// operating system.
        /// </summary>
        public void SetCursorTexture(Texture2D currentTexture, Vector2 cursorHotSpot)
        {
            Cursor.SetCursor(currentTexture, cursorHotSpot, CursorMode.ForceSoftware);
        }

        /// <summary>
        /// The DataBaseHolder check stops this from touching the profile before injection. With a
        /// holder present, the custom texture is used unless the current profile asks for the
        /// system cursor. Passing null with CursorMode.Auto restores the platform cursor.
        /// </summary>
        public void SetDefaultCursor()
        {
            if (DataBaseHolder != null && !DataBaseHolder.Profiles.CurrentProfile.IsSystemCursor)
            {
                SetCursorTexture(m_cursoreTexture, m_hotSpotTextureCursor);
            }
            else
            {
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
        }
        
        /// <summary>
        /// Swaps in the hammer texture with its own hot spot; SetDefaultCursor switches back.
        /// </summary>
        public void SetHammerCursor()
        {
            SetCursorTexture(m_hammerCursorTexture, GlobalConst.MATCHTHREE_HAMMER_CURSOR_HOT_SPOT);
        }

        /// <summary>
        /// Created with the instance and exposed through Utility, so it exists before injection and
        /// Start.
        /// </summary>
        private UtilityContainer m_utilityContainer = new UtilityContainer();
        

        /// <summary>
        /// Each Load method refreshes the feature config if needed and the subscription status
        /// first, then loads its scene additively. The scene holding this container stays loaded.
        /// </summary>
        public void LoadGame()
        {
            m_featureConfigManager.FetchDataIfNeeded();
            m_royalClubController.UpdateSubscriptionStatus();
            SceneManager.LoadScene("CoreGame", LoadSceneMode.Additive);
        }
        
        /// <summary>
        /// Starts an asynchronous unload and discards the returned operation, so the scene may
        /// still be loaded when this method returns. It then releases assets that nothing
        /// references any more.
        /// </summary>
        public void UnlodGame()
        {
            SceneManager.UnloadSceneAsync("CoreGame", UnloadSceneOptions.None);
            Resources.UnloadUnusedAssets();
        }

        public void LoadMap()
        {
            m_featureConfigManager.FetchDataIfNeeded();
            m_royalClubController.UpdateSubscriptionStatus();
            SceneManager.LoadScene("Map", LoadSceneMode.Additive);
        }

        /// <summary>
        /// Unlike UnlodGame, the remaining unload methods also unload the scenes' embedded objects
        /// and do not call Resources.UnloadUnusedAssets.
        /// </summary>
        public void UnlodMap()
        {
            SceneManager.UnloadSceneAsync("Map",UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        }

        public void LoadPazzle()
        {
            m_featureConfigManager.FetchDataIfNeeded();
            m_royalClubController.UpdateSubscriptionStatus();
            SceneManager.LoadScene("Pazzles", LoadSceneMode.Additive);
        }

        public void UnloadPazzles()
        {
            SceneManager.UnloadSceneAsync("Pazzles", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        }
        public void LoadStarBuilding()
        {
            m_featureConfigManager.FetchDataIfNeeded();
            m_royalClubController.UpdateSubscriptionStatus();
            SceneManager.LoadScene("StarBuilding", LoadSceneMode.Additive);
        }

        public void UnloadStarBuilding()
        {
            SceneManager.UnloadSceneAsync("StarBuilding", UnloadSceneOptions.UnloadAllEmbeddedSceneObjects);
        }

        private void OnApplicationPause(bool pauseStatus)
        {
          
        }

        /// <summary>
        /// The null-conditional calls let quitting before injection finish without an exception.
        /// Only the event hub and the database holder are disposed here.
        /// </summary>
        public void OnApplicationQuit()
        {
            m_gameEventsHub?.Dispose();
            m_dataBaseHolder?.Dispose();
        }
    }
}
