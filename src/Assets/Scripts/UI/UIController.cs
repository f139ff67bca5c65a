/*
 * Opens and closes the game's UI in response to events raised on the injected EventHolder, and
 * keeps three lists of what is on screen: full-screen panels, legacy IWindow windows and newer
 * IBaseWindow windows. Zenject calls Construct to supply the EventHolder, then Initialize must run
 * to store the DiContainer, subscribe every handler and create the highlight list; handlers rely
 * on all three. Most Show methods follow one path: copy their arguments into a model on
 * ApplicationContainer's RunTimeDataHub, create the window from a Resources prefab once and cache
 * it in a field, then hand it to DisplayWindow. DisplayWindow and the CloseWindow overloads keep
 * the lists, the blocking fade panel, sibling order and the in-game panel's slide-out state in
 * step with each other.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Model.BuildInfo;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.FreeCrystalWindow;
using Assets.Scripts.UI.Panel;
using Assets.Scripts.UI.Panel.Credits;
using Assets.Scripts.UI.Panel.LoadingScreen;
using Assets.Scripts.UI.Panel.MainMenu;
using Assets.Scripts.UI.Panel.MapFromPuzzleLoadingPanel;
using Assets.Scripts.UI.Panel.ScreenHistory;
using Assets.Scripts.UI.Panel.SplashScreen;
using Assets.Scripts.UI.Tools;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow;
using Assets.Scripts.UI.Window.AutoUpdateWindow.ConfirmWindow.RuntimeData;
using Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow;
using Assets.Scripts.UI.Window.BeginnerOffer;
using Assets.Scripts.UI.Window.BoosterRemove;
using Assets.Scripts.UI.Window.BoosterRemove.RuntimeData;
using Assets.Scripts.UI.Window.BotBattlePreviewWindow;
using Assets.Scripts.UI.Window.BotDifficulty;
using Assets.Scripts.UI.Window.BuildInfoWindow;
using Assets.Scripts.UI.Window.BuyWindow;
using Assets.Scripts.UI.Window.ChooseAvatarWindow;
using Assets.Scripts.UI.Window.ConfirmMessageWideWindow;
using Assets.Scripts.UI.Window.CreateProfile;
using Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow;
using Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow;
using Assets.Scripts.UI.Window.DailyOffer;
using Assets.Scripts.UI.Window.DailyOfferCoreloop;
using Assets.Scripts.UI.Window.DailyOfferEnd;
using Assets.Scripts.UI.Window.DataSourceSelectionWindow.RuntimeData;
using Assets.Scripts.UI.Window.DataUploadToCloudWindow.RuntimeData;
using Assets.Scripts.UI.Window.Difficulty;
using Assets.Scripts.UI.Window.EventWindows.Halloween;
using Assets.Scripts.UI.Window.ExtraEnergyMessage;
using Assets.Scripts.UI.Window.FacebookAttentionWindow;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncNewDataWindow;
using Assets.Scripts.UI.Window.FacebookSyncMainWindow.SyncOverrideDataWindow;
using Assets.Scripts.UI.Window.FirstPurchaseOffer;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.Data;
using Assets.Scripts.UI.Window.FirstPurchaseOffer.RuntimeData;
using Assets.Scripts.UI.Window.FlowerPowerWindow;
using Assets.Scripts.UI.Window.GameModeSelect;
using Assets.Scripts.UI.Window.GetItemWindow;
using Assets.Scripts.UI.Window.GetItemWindow.RuntimeData;
using Assets.Scripts.UI.Window.GetRewardWindow;
using Assets.Scripts.UI.Window.GetRewardWindow.RuntimeData;
using Assets.Scripts.UI.Window.GoodiesBagsWindow;
using Assets.Scripts.UI.Window.InfoLoopWindow;
using Assets.Scripts.UI.Window.IngameMenu;
using Assets.Scripts.UI.Window.LCExtraCrystalWindow;
using Assets.Scripts.UI.Window.LCExtraStarWindow;
using Assets.Scripts.UI.Window.LevelBegin;
using Assets.Scripts.UI.Window.LevelBoostersAcquireWindow;
using Assets.Scripts.UI.Window.LevelExitWarningWindow;
using Assets.Scripts.UI.Window.LevelHelpWindow;
using Assets.Scripts.UI.Window.LevelPreviewWindow;
using Assets.Scripts.UI.Window.LevelPreviewWindow.RuntimeData;
using Assets.Scripts.UI.Window.ListPlayers;
using Assets.Scripts.UI.Window.LocationCompleteWindow;
using Assets.Scripts.UI.Window.LocationCompleteWindow.RuntimeData;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement;
using Assets.Scripts.UI.Window.MainTasksWindow.LeaderboardController;
using Assets.Scripts.UI.Window.MessageWindow;
using Assets.Scripts.UI.Window.MessageWindow.RuntimeData;
using Assets.Scripts.UI.Window.Options;
using Assets.Scripts.UI.Window.PendingWindow;
using Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData;
using Assets.Scripts.UI.Window.PreLevelBoostAquire;
using Assets.Scripts.UI.Window.PurchaseBoostWindow;
using Assets.Scripts.UI.Window.PuzzleWindow;
using Assets.Scripts.UI.Window.RateUsWindow;
using Assets.Scripts.UI.Window.RewardPopupWindow;
using Assets.Scripts.UI.Window.RewardPopupWindow.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClub;
using Assets.Scripts.UI.Window.RoyalClubBigShop;
using Assets.Scripts.UI.Window.RoyalClubCoreloop;
using Assets.Scripts.UI.Window.RoyalClubPurcaseSteam;
using Assets.Scripts.UI.Window.RoyalClubPurchased;
using Assets.Scripts.UI.Window.RoyalClubSteam;
using Assets.Scripts.UI.Window.RoyalClubSteam.Data;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window;
using Assets.Scripts.UI.Window.ShopWindow;
using Assets.Scripts.UI.Window.SisonWindow;
using Assets.Scripts.UI.Window.StoryEndsWindow;
using Assets.Scripts.UI.Window.TaroOffer;
using Assets.Scripts.UI.Window.TransactionCancelled;
using Assets.Scripts.UI.Window.UpgradeAvailable;
using Assets.Scripts.UI.Window.WaterFall;
using Assets.Scripts.UI.Window.WaterFall.RuntimeData;
using Assets.Scripts.UI.Window.WheelOfFortune;
using Assets.Scripts.UI.Window.YesNoDialog;
using Assets.Scripts.UI.Window.YesNoDialog.RuntimeData;
using I2.Loc;
using Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup;
using Scripts.System.Tools.DoubledSbReward.UI;
using Scripts.System.Tools.SnakeOfferFeature.UI.Popup;
using Scripts.System.Tools.StarterPack.UI.DiscardPopup;
using Scripts.System.Tools.StarterPack.UI.DiscardPopup.RuntimeData;
using Scripts.System.Tools.StarterPack.UI.MainPopup;
using UI.Panel.InGamePanel;
using UI.Panel.SwipeVisualsPanel;
using UI.Window.Cups_Event.Cups_LeaderboardWindow;
using UI.Window.Cups_Event.Cups_MainWindow;
using UI.Window.Cups_Event.CupsEventFinalize;
using UI.Window.Cups_Event.CupsEventFinalize.Data;
using UI.Window.Cups_Event.CupsEventFinalize.RuntimeData;
using UI.Window.DataSourceSelectionWindow;
using UI.Window.DataUploadToCloudWindow;
using UI.Window.EventWindows.NewYear;
using UI.Window.LevelComplete;
using UI.Window.LevelComplete.RuntimeData;
using UI.Window.OldRoyalClub;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI
{
    public class UIController : MonoBehaviour
    {
        /// <summary>
        /// Panels that have been shown and not yet removed. Entries are added by the panel Show
        /// methods and removed only in ClosePanel; CloseAllPanel closes panels but leaves them
        /// listed, which is why several Show methods use Contains to decide whether Initialize must
        /// run again.
        /// </summary>
        private List<IPanel> m_poolPanel = new List<IPanel>();

        /// <summary>
        /// Stack of legacy IWindow windows, most recent last. Entries are removed by
        /// CloseWindow(IWindow, bool) and cleared by CloswAllWindow; the last entry decides whether
        /// a modal window is brought back to the front, and an empty list turns the blocking panel
        /// off.
        /// </summary>
        private List<IWindow> m_poolWindow = new List<IWindow>();

        /// <summary>
        /// Stack of IBaseWindow windows registered by DisplayWindow, in first-display order and
        /// without duplicates. When a window is removed the new last entry is shown again, and when
        /// the list becomes empty the blocking panel hides and the in-game elements may slide back.
        /// </summary>
        private List<IBaseWindow> m_poolWindowNew = new List<IBaseWindow>();

        /// <summary>
        /// m_panel parents the panels and supplies the size used by WorldToCanvasPosition;
        /// m_panelSchrink is used only as the main menu's parent when the New Year variant is
        /// chosen at creation.
        /// </summary>
        [SerializeField]
        private RectTransform m_panel, m_panelSchrink;

        /// <summary>
        /// Parent of every window, the tip and the prefab-built windows; sibling order under it
        /// decides which of them draws on top.
        /// </summary>
        [SerializeField]
        private RectTransform m_window;

        /// <summary>
        /// Exposed through Effects; nothing in this class places objects under it.
        /// </summary>
        [SerializeField]
        private RectTransform m_effects;

        [SerializeField]
        private Camera m_mainCam;

        /// <summary>
        /// Fade panel that blocks input behind the top window. It is moved to the last sibling just
        /// before the window it covers, giving the order [older windows, blocker, top window], so
        /// only the top window receives clicks.
        /// </summary>
        [SerializeField]
        private GameObject m_windowBlockPanel;

        /// <summary>
        /// Exposed through BWMaterial; this class only stores it.
        /// </summary>
        [SerializeField]
        private Material m_BWmaterial;

        /// <summary>
        /// The atlases are only held here and handed out through the matching SpriteAtlas
        /// properties.
        /// </summary>
        [Header("Atlases")]
        [SerializeField]
        private SpriteAtlas m_boosterIconAtlas;

        [SerializeField]
        private SpriteAtlas m_crystalIconAtlas;

        [SerializeField]
        private SpriteAtlas m_energyIconAtlas;

        [SerializeField]
        private SpriteAtlas m_starbuildingIconsAtlas;

        [SerializeField]
        private SpriteAtlas m_shopPackIconsAtlas;

        /// <summary>
        /// Prefabs for windows built with Object.Instantiate rather than through the DiContainer.
        /// Each result is cached in its field after the first Instantiate, except the one from
        /// m_x2WindowPrefab, which ShowX2Window instantiates on every call.
        /// </summary>
        [Header("Windows")]
        [SerializeField]
        private GameObject m_botDifficultyPrefab;

        [SerializeField]
        private GameObject m_difficultyselectPrefab;

        [SerializeField]
        private GameObject m_listProfilsPrefab;

        [SerializeField]
        private GameObject m_x2WindowPrefab;

        [SerializeField]
        private GameObject m_halloweenWindowPrefab;

        [SerializeField]
        private GameObject m_levelBoostersAcquireWindowPrefab;

        /// <summary>
        /// Prefab for the single Tips instance, which the first ShowTips call creates under
        /// m_window.
        /// </summary>
        [Header("Tips")]
        [SerializeField]
        private GameObject m_tipsGameobject;

        /// <summary>
        /// Scene object switched on by ShowTutorialPanel and off by RestoreHighLitedObjects;
        /// IsTutorialPanelActive reports its hierarchy state.
        /// </summary>
        [Header("Tutorial")]
        [SerializeField]
        private TutorialPanelUI m_tutorialPanelUI;

        /// <summary>
        /// Canvas whose sortingOrder SwitchTutorialObjects changes for two specific tutorial steps.
        /// </summary>
        [SerializeField]
        private Canvas m_tutorialPanelCanvas;

        /// <summary>
        /// Temporary parent for UI objects lifted out by HighliteObjects until
        /// RestoreHighLitedObjects moves them back.
        /// </summary>
        [SerializeField]
        private RectTransform m_highlitedParent;

        /// <summary>
        /// Toggled only through the SetRaycastBlockerActivity event handler.
        /// </summary>
        [SerializeField]
        private GameObject m_raycastBlocker;

        private GetItemWindow m_itemWindow;

        private SplashScreen m_splashScreen;

        private MainMenu m_mainMenu;

        private Credits m_credits;

        private global::UI.Panel.InGamePanel.InGamePanel m_inGamePanel;

        private global::UI.Panel.SwipeVisualsPanel.SwipeVisuals m_swipeVisualsPanel;

        private ScreenHistory m_historyScren;

        private Options m_options;

        private OptionsProfile m_optionsProfile;

        private OptionsLanguage m_optionsLanguage;

        private BotDifficulty m_botDifficulty;

        private GameModeSelect m_gamemodeselect;

        private Difficulty m_difficultyselect;

        private YesNoDialog m_yesNoDialog;

        private MessageWindow m_messageWindow;

        private ExtendedMessageWindow m_extendedMessageWindow;

        private ListPlayers m_listProfils;

        private IngameMenu m_ingameLevelMenu;

        private IngameMenu m_ingameMenu;

        private CreateProfile m_createProfile;

        private LevelComplete m_levelComplete;

        private LevelCompleteCycled m_cycledlevelComplete;

        private LevelComplete m_levelLoseComplete;

        /// <summary>
        /// Assigned in the inspector rather than created from a path, so it must be set on the
        /// prefab or ShowLevelBegin fails on its first call.
        /// </summary>
        [SerializeField]
        private LevelBegin m_levelBegin;

        private LoadingScreen m_loadingScren;

        private Tips m_tips;

        /// <summary>
        /// Inspector-assigned frame; ShowMatchThreeLevelComplete drives it directly, without any
        /// list or blocking panel.
        /// </summary>
        [SerializeField]
        private MatchThreeMessageFrame m_matchThreeMessage;

        /// <summary>
        /// Inspector-assigned like m_levelBegin, and tracked in the legacy window list once shown.
        /// </summary>
        [SerializeField]
        private StarMenuWindow m_starMenuWindow;

        private PuzzleWindow m_puzzleWindow;

        private ChooseAvatarWindow m_avatarChoose;

        private Assets.Scripts.UI.Window.LevelPreviewWindow.LevelPreviewWindow m_levelPreview;

        private ADSTriggerWindow m_adsTriggerWindow;

        private ShopWindow m_shopWindow;

        private PurchaseBoostWindow m_purchaseBoostWindow;

        private LoselevelWindow m_loselevelWindow;

        private WheelOfFortuneWindow m_wofWindow;

        private HalloweenOfferWindow m_halloweenOfferWindow;

        /// <summary>
        /// Pairs of (highlighted object, its original parent) recorded by HighliteObjects. The list
        /// is created in Initialize, so highlight or restore events raised before Initialize would
        /// hit a null list.
        /// </summary>
        private List<KeyValuePair<Transform, Transform>> m_uiHighlitedObjects;

        private ExtraEnergyMessage m_extraEnergyMessage;

        private BotBattlePreviewWindow m_botPreviewWindow;

        private PuzzleLoadingPanel m_puzzleLoadingPanel;

        private MapFromPuzzleLoadingPanel m_mapLoadingPanel;

        private LocationCompleteWindow m_locationCompleteWindow;

        private StoryEndsWindow m_storyEndsWindow;

        private PreLevelShowcase m_x2Window;

        private LevelHelpWindow m_levelHelpWindow;

        private UpgradeAvailableWindow m_upgradeAvailableWindow;

        private LevelExitWarningWindow m_levelExitWarningWindow;

        private InfoLoop m_infoLoopWindow;

        private InfoLoopStarbuilding m_infoLoopSBWindow;

        private NoWiFiWindow m_noConnectionWindow;

        private AdressableProblemsWindow m_adressableProblemWindow;

        private PendingWindow m_pendingWindow;

        private RateUsWindow m_rateUsWindow;

        private AdsNotReadyPopup m_ADSNotReadyWindow;

        private TransactionFailedWindow m_transactionFailedWindow;

        private TransactionCancelledWindow m_transactionCancelledWindow;

        private MessageWindow m_starbuildingEndsWindow;

        private SisonWindowObject m_sisonWindow;

        private RewardPopupWindow m_rewardPopupWindow;

        private global::UI.Window.MainTasksWindow.MainTasksWindow m_mainTasksWindow;

        private FlowerPowerMainWindow m_flowerPowerMainWindow;

        private FlowerPowerHelpWindow m_flowerHelpWindow;

        private GoodieBagsMainWindow m_goodieBagsMainWindow;

        private GoodieBagsHelpWindow m_goodieHelpWindow;

        private LeaderboardHelpWindow m_leaderboardHelpWindow;

        private CupsMainWindow m_cupsEventMainWindow;

        private CupsCoreloopWindow m_cupsCoreloopWindow;

        private CupsLeaderboardWindow m_cupsLeaderboardWindow;

        private CupsEventFinalizeWindow m_cupsEventFinalizeWindow;

        private FacebookSyncWindow m_facebookSyncWindow;

        private FacebookOverrideSyncWindow m_facebookOverrideSyncWindow;

        private FacebookAttentionWindow m_facebookAttentionWindow;

        private ConfirmMessageWideWindow m_confirmMessageWideWindow;

        private DataSourceSelectionWindow m_dataSourceSelectionWindow;

        private DataUploadToCloudWindow m_dataUploadToCloudWindow;

        private CrownCollectionCoreLoopWindow m_crownCollectCoreLoopWindow;

        private BeginnerOfferWindow m_beginnerOfferWindow;

        private BuildInfoWindow m_buildInfoWindow;

        private PreLevelBoostAcquireWindow m_preLevelBoosterAcquireWindow;

        private ExtraStarWindow m_levelCompleteExtraStarWindow;

        private ExtraCrystalWindow m_levelCompleteExtraCrystalWindow;

        private NewYearPopup m_newYearPopup;

        /// <summary>
        /// Set by Zenject through Construct; InitEvents subscribes on it and DisplayWindow and the
        /// close paths raise IngamePanelElementsMove on it. The camera-input check is raised on
        /// ApplicationContainer.Instance.EventHolder instead.
        /// </summary>
        private EventHolder m_eventHolder;

        /// <summary>
        /// Stored by Initialize; CreateNewWindow and the splash and history panels instantiate
        /// through it so Zenject injects the new objects.
        /// </summary>
        private DiContainer m_container;

        private GetRewardWindow m_rewardWindow;

        private SpecialEventOfferWindow m_specialEventOfferWindow;

        private OrdinarySpecialOfferWindow m_ordinaryOfferWindow;

        private SafeMainWindow m_safeWindow;

        private SafeHelpWindow m_safeHelpWindow;

        private SafeCompleteWindow m_safeCompleteWindow;

        private SafeFillWindow m_safeFillWindow;

        private LevelBoostersAcquireWindow m_levelBoostersAcquireWindow;

        private BoosterRemoveWindow m_boosterRemoveWindow;

        private AutoUpdateConfirmWindow m_autoUpdateConfirmWindow;

        private AutoUpdateWarningWindow m_autoUpdateWarningWindow;

        private LoseLevelAdPlacementWindow m_loseLevelAdPlacementWindow;

        private RoyalClubWindow m_royalClubWindow;

        private RoyalClubBigShopWindow m_royalClubBigShopWindow;

        private RoyalClubCoreLoopWindow m_royalClubCoreloopWindow;

        private OldRoyalClubWindow m_oldRoyalClubWindow;

        private RoyalClubPurchasedWindow m_royalClubPurchasedWindow;

        private RoyalClubPurchaseSteamWindow m_royalClubPurchasedSteamWindow;

        private RoyalClubSteamWindow m_royalClubSteamWindow;

        private FirstPurchaseOfferWindow m_FirstPurchaseOfferWindow;

        private CycledLevelPreviewWindow m_cycledLevelPreview;

        private WaterFallPopup m_waterFallPopup;

        private DailyOfferPopup m_dailyOfferPopup;

        private TaroOfferPopup m_taroOfferPopup;

        private StarterPackPopup m_starterPackPopup;

        private DiscardStarterPackPopup m_discardStarterPackPopup;

        private DoubleSbRewardCloudWindow m_doubleSbCloudWindow;

        private SnakeOfferPopup m_snakeOfferPopup;

        private NoAdPlacementPopup m_noAdPopup;

        private DailyOfferCoreLoopWindow m_dailyOfferCoreLoopWindow;

        private DailyOfferEndWindow m_dailyOfferEndWindow;

        private FreeCrystalWindow _freeCrystalWindow;

        /// <summary>
        /// Null until ShowDataUploadToCloudWindow first runs, since the window is created lazily
        /// there.
        /// </summary>
        public DataUploadToCloudWindow DataUploadToCloudWindow => m_dataUploadToCloudWindow;

        public Transform WindowsTransform => m_window.transform;

        /// <summary>
        /// Reads through a local copy of m_inGamePanel and falls back to Vector3.zero before the
        /// panel exists. ClosePanel does not clear the field, so after the panel is closed the
        /// value still comes from the hidden panel.
        /// </summary>
        public Vector3 PlayerPortraitPosition
        {
            get
            {
                global::UI.Panel.InGamePanel.InGamePanel inGamePanel = m_inGamePanel;
                if (inGamePanel != null)
                {
                    return inGamePanel.PlayerPortraitPosition;
                }
                return Vector3.zero;
            }
        }

        /// <summary>
        /// Same fallback as PlayerPortraitPosition: zero until the in-game panel has been created.
        /// </summary>
        public Vector3 BotPortraitPosition
        {
            get
            {
                global::UI.Panel.InGamePanel.InGamePanel inGamePanel = m_inGamePanel;
                if (inGamePanel != null)
                {
                    return inGamePanel.BotPortraitPosition;
                }
                return Vector3.zero;
            }
        }

        public Vector3 HintButtonPosition
        {
            get
            {
                return Vector3.zero;
            }
        }

        public Vector3 SkipButtonPosition
        {
            get
            {
                return Vector3.zero;
            }
        }

        /// <summary>
        /// Returns null rather than a default when the in-game panel has not been created, so
        /// callers must check before using the transform.
        /// </summary>
        public Transform SkipButtonTransform
        {
            get
            {
                global::UI.Panel.InGamePanel.InGamePanel inGamePanel = m_inGamePanel;
                if (inGamePanel != null)
                {
                    return inGamePanel.SkipButtonTransform;
                }
                return null;
            }
        }

        /// <summary>
        /// Zero until the in-game panel has been created; afterwards the panel's value, even while
        /// it is hidden.
        /// </summary>
        public Vector3 MatchCounterPosition
        {
            get
            {
                global::UI.Panel.InGamePanel.InGamePanel inGamePanel = m_inGamePanel;
                if (inGamePanel != null)
                {
                    return inGamePanel.MatchCounterPosition;
                }
                return Vector3.zero;
            }
        }

        public List<KeyValuePair<Sprite, Transform>> SiluetsInCard
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// These expose cached panels and windows, each null until the matching Show method first
        /// creates it.
        /// </summary>
        public LoadingScreen Loadingscreen => m_loadingScren;

        public SplashScreen SplashScreen => m_splashScreen;

        public LevelComplete LevelComplete => m_levelComplete;

        public LevelComplete LevelLoseComplete => m_levelLoseComplete;

        /// <summary>
        /// Both return the live lists, not copies, so outside changes alter the stacks this class
        /// uses to decide blocker and panel state.
        /// </summary>
        public List<IWindow> PoolWindow => m_poolWindow;

        public List<IBaseWindow> PoolWindowNew => m_poolWindowNew;

        public RectTransform Effects => m_effects;

        public Material BWMaterial => m_BWmaterial;

        public SpriteAtlas BoosterIconsSpriteAtlas => m_boosterIconAtlas;

        public SpriteAtlas CrystalIconsSpriteAtlas => m_crystalIconAtlas;

        public SpriteAtlas EnergyIconsSpriteAtlas => m_energyIconAtlas;

        public SpriteAtlas StarbuildingIconsSpriteAtlas => m_starbuildingIconsAtlas;

        public SpriteAtlas ShopPackIconsSpriteAtlas => m_shopPackIconsAtlas;

        /// <summary>
        /// An unassigned field yields false. activeInHierarchy is also false when any parent is
        /// inactive, even if the panel's own GameObject is active.
        /// </summary>
        public bool IsTutorialPanelActive
        {
            get
            {
                if (!(m_tutorialPanelUI != null))
                {
                    return false;
                }
                return m_tutorialPanelUI.gameObject.activeInHierarchy;
            }
        }

        /// <summary>
        /// Zenject calls this [Inject] method when it injects the component; Initialize depends on
        /// it, because InitEvents subscribes on m_eventHolder.
        /// </summary>
        [Inject]
        private void Construct(EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
        }

        /// <summary>
        /// DontDestroyOnLoad keeps this object and every cached panel and window under it alive
        /// across scene loads, so the lazily created fields stay valid. m_container is stored
        /// before InitEvents so any handler that creates a window already has the container.
        /// </summary>
        public void Initialize(DiContainer container)
        {
            Object.DontDestroyOnLoad(base.gameObject);
            m_container = container;
            InitEvents();
            m_uiHighlitedObjects = new List<KeyValuePair<Transform, Transform>>();
        }

        /// <summary>
        /// Maps a world point to coordinates centred on m_panel: the viewport x and y, each 0 to 1,
        /// are scaled by the panel size and shifted by half of it. With sizeDelta 1080x1920,
        /// viewport (0.5, 0.5) gives (0, 0, 0) and viewport (1, 0) gives (540, -960, 0). The
        /// Vector2 cast discards the viewport depth, so z is always 0.
        /// </summary>
        public Vector3 WorldToCanvasPosition(Vector3 worldPos)
        {
            Vector2 vector = (Vector2)m_mainCam.WorldToViewportPoint(worldPos);
            return new Vector3(vector.x * m_panel.sizeDelta.x - m_panel.sizeDelta.x * 0.5f, vector.y * m_panel.sizeDelta.y - m_panel.sizeDelta.y * 0.5f, 0f);
        }

        /// <summary>
        /// Checks only the newer window list, so legacy IWindow windows never count. The is test
        /// also matches subclasses of T. A window hidden by CloseWindow with isRemoveFromPool false
        /// stays listed and is still reported as opened.
        /// </summary>
        public bool IsWindowOpened<T>() where T : IBaseWindow
        {
            foreach (IBaseWindow item in m_poolWindowNew)
            {
                if (item is T)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sets the blocking panel directly without consulting either list, so the next
        /// DisplayWindow or CloseWindow can override it.
        /// </summary>
        public void SwitchWindowFadeState(bool isActive)
        {
            m_windowBlockPanel.SetActive(isActive);
        }

        /// <summary>
        /// Zenject loads the prefab from Resources, instantiates it under m_window with injection
        /// and returns the component; Initialize then runs once here. Callers cache the result, so
        /// a window is initialized once unless its Show method calls Initialize again, as
        /// ShowBuildInfoWindow does.
        /// </summary>
        private T CreateNewWindow<T>(string prefabPath) where T : IBaseWindow
        {
            T result = m_container.InstantiatePrefabResourceForComponent<T>(prefabPath, m_window);
            result.Initialize();
            return result;
        }

        /// <summary>
        /// Registering only when absent keeps each window in the list once, so showing an already
        /// listed window keeps its original position in the stack. The in-game elements slide out
        /// unless shouldHideSidePanels is false, no in-game panel exists, or a popup sequence is
        /// running.
        /// </summary>
        private void DisplayWindow(IBaseWindow windowToDisplay, bool shouldHideSidePanels = true, bool shouldChangeFade = true)
        {
            if (!m_poolWindowNew.Contains(windowToDisplay))
            {
                m_poolWindowNew.Add(windowToDisplay);
            }
            windowToDisplay.Show();
            if (shouldHideSidePanels && m_inGamePanel != null && !ApplicationContainer.Instance.PopupQueueController.IsPopupSequenceActive)
            {
                m_eventHolder.IngamePanelElementsMove(isHide: true);
            }
            // ChangeWindowFadeState also raises the camera-input check, so passing
            // shouldChangeFade false skips both the fade and that check.
            if (shouldChangeFade)
            {
                ChangeWindowFadeState(windowToDisplay);
            }
        }

        /// <summary>
        /// All six values go into the single shared YesNoDialogDataModel and one cached dialog is
        /// reused. A second call while the dialog is open therefore replaces the text and callbacks
        /// of the visible dialog instead of opening another; DisplayWindow does not add it to the
        /// list twice.
        /// </summary>
        public void ShowYesNoDialog(string message, string header, Action yes, Action no, string yesButton = null, string noButton = null)
        {
            ApplicationContainer.Instance.RunTimeDataHub.YesNoDialogDataModel.Message = message;
            ApplicationContainer.Instance.RunTimeDataHub.YesNoDialogDataModel.Header = header;
            ApplicationContainer.Instance.RunTimeDataHub.YesNoDialogDataModel.OnYes = yes;
            ApplicationContainer.Instance.RunTimeDataHub.YesNoDialogDataModel.OnNo = no;
            ApplicationContainer.Instance.RunTimeDataHub.YesNoDialogDataModel.YesBttonText = yesButton;
            ApplicationContainer.Instance.RunTimeDataHub.YesNoDialogDataModel.NoButtonText = noButton;
            if (m_yesNoDialog == null)
            {
                m_yesNoDialog = CreateNewWindow<YesNoDialog>(ApplicationContainer.Instance.GlobalConst.UIYesNoDialogWindowPath);
            }
            DisplayWindow(m_yesNoDialog);
        }

        /// <summary>
        /// Convenience overload: the header and both button texts are passed as null.
        /// </summary>
        public void ShowYesNoDialog(string message, Action yes, Action no = null)
        {
            ShowYesNoDialog(message, null, yes, no, null, null);
        }

        /// <summary>
        /// Same shared-model rule as the yes/no dialog: calling again while the window is open
        /// overwrites its message, header, button text and callback. ShowStarbuildingEndsWindow
        /// writes nulls into this same model.
        /// </summary>
        public void ShowMessageDialog(string message, string header = null, string button = null, Action callback = null)
        {
            ApplicationContainer.Instance.RunTimeDataHub.MessageWindowDataModel.Message = message;
            ApplicationContainer.Instance.RunTimeDataHub.MessageWindowDataModel.Header = header;
            ApplicationContainer.Instance.RunTimeDataHub.MessageWindowDataModel.ButtonOk = button;
            ApplicationContainer.Instance.RunTimeDataHub.MessageWindowDataModel.OnOk = callback;
            if (m_messageWindow == null)
            {
                m_messageWindow = CreateNewWindow<MessageWindow>(ApplicationContainer.Instance.GlobalConst.UIYMessageWindowWindowPath);
            }
            DisplayWindow(m_messageWindow);
        }

        /// <summary>
        /// The !m_tips test uses Unity's object-to-bool conversion, so a destroyed tip is recreated
        /// as well as a missing one. Only one Tips instance exists; SetAsLastSibling after Show
        /// places it above every window under m_window, including the blocking panel. It is in no
        /// list, so closing windows does not affect it.
        /// </summary>
        public void ShowTips(string header, string message, Vector3 position, Action onFinish = null)
        {
            if (!m_tips)
            {
                m_tips = Instantiate(m_tipsGameobject, m_window.transform).GetComponent<Tips>();
            }
            m_tips.Show(header, message, position, onFinish);
            m_tips.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Same single-instance handling as the position overload; only the Show call differs,
        /// taking the isLeft flag instead of a position.
        /// </summary>
        public void ShowTips(string header, string message, bool isLeft, Action onFinish = null)
        {
            if (!m_tips)
            {
                m_tips = Instantiate(m_tipsGameobject, m_window.transform).GetComponent<Tips>();
            }
            m_tips.Show(header, message, isLeft, onFinish);
            m_tips.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Does nothing before the first ShowTips; otherwise it calls the tip's own OnClick.
        /// InitEvents also runs this on every energy value change.
        /// </summary>
        public void CloseTips()
        {
            if (!(m_tips == null))
            {
                m_tips.OnClick();
            }
        }

        /// <summary>
        /// Passes straight to the inspector-assigned frame; no window list, blocker or sibling
        /// order is involved.
        /// </summary>
        public void ShowMatchThreeLevelComplete(string message, Action onFinish, float lifeTime)
        {
            m_matchThreeMessage.Initialize(message, onFinish, lifeTime);
        }

        private void CloseAllWindow()
        {
            foreach (IWindow item in m_poolWindow)
            {
                item.Close();
            }
        }

        /// <summary>
        /// The splash screen appears only when no panel is listed at all, and closed-but-listed
        /// panels count. The blocker is turned off only when the legacy list is empty; the newer
        /// list is not checked here.
        /// </summary>
        public void InitStartPanel()
        {
            if (m_poolPanel.Count == 0)
            {
                ShowSplashScreen();
            }
            if (m_poolWindow.Count == 0)
            {
                m_windowBlockPanel.SetActive(value: false);
            }
        }

        /// <summary>
        /// Closes other panels first, then creates the menu once. The variant is chosen only at
        /// creation: if the first current event is New Year when the menu is first built, the New
        /// Year prefab under m_panelSchrink is used, and that instance is reused on later calls
        /// even after the event ends.
        /// </summary>
        private void ShowMainMenu()
        {
            CloseAllPanel();
            if (m_mainMenu == null)
            {
                // The && order checks IsAnyEventActive and a non-empty list before indexing [0],
                // so an empty event list cannot throw; only the first event in the list is
                // inspected.
                bool isNewYearEvent = ApplicationContainer.Instance.SpecialEventsHolder.IsAnyEventActive && ApplicationContainer.Instance.SpecialEventsHolder.GetCurrentEventsList().Count > 0 && ApplicationContainer.Instance.SpecialEventsHolder.GetCurrentEventsList()[0].eventType == Assets.Scripts.Core.SpecialEvent.Events.SpecialEventType.NewYear;
                Transform parent = isNewYearEvent ? m_panelSchrink.transform : m_panel.transform;
                string prefabPath = isNewYearEvent ? ApplicationContainer.Instance.GlobalConst.UIMainMenyNYPath : ApplicationContainer.Instance.GlobalConst.UIMainMenyPath;
                m_mainMenu = ObjectCreator<MainMenu>.Create(prefabPath, parent);
            }
            // Initialize runs when the menu enters the panel list: on the first show and again
            // after ClosePanel removed it. CloseAllPanel does not remove it, so returning from
            // another panel does not re-initialize it.
            if (!m_poolPanel.Contains(m_mainMenu))
            {
                m_poolPanel.Add(m_mainMenu);
                m_mainMenu.Initialize();
            }
            m_mainMenu.Show();
        }

        /// <summary>
        /// Same create-once, initialize-on-insert pattern as the main menu, but always under
        /// m_panel.
        /// </summary>
        private void ShowSplashScreen()
        {
            CloseAllPanel();
            if (m_splashScreen == null)
            {
                // Built through the DiContainer, so Zenject injects the splash screen; the main
                // menu uses ObjectCreator instead.
                m_splashScreen = m_container.InstantiatePrefabResourceForComponent<SplashScreen>(ApplicationContainer.Instance.GlobalConst.UISplashScreenPath, m_panel.transform);
            }
            if (!m_poolPanel.Contains(m_splashScreen))
            {
                m_poolPanel.Add(m_splashScreen);
                m_splashScreen.Initialize();
            }
            m_splashScreen.Show();
        }

        /// <summary>
        /// Every handler is attached with += and this class removes none of them, so each
        /// Initialize call adds another full set. The two CloseWindow overloads are bound to
        /// separate events by signature, and both OnShowMainMenuEvent and
        /// OnLoadMainSceneCompleteEvent lead to ShowMainMenu.
        /// </summary>
        private void InitEvents()
        {
            m_eventHolder.OnChangeStateWindowEvent += ChangeStateWindows;
            // A Play click always closes the other panels before showing the in-game panel.
            m_eventHolder.OnPlayButtonClickEvent += delegate
            {
                ShowIngamePanel(closeAllPanels: true);
            };
            // This event binds to the three-argument overload, which acts only when its
            // useLoadingScreen argument is true.
            m_eventHolder.OnShowIngamePanelEvent += ShowIngamePanel;
            m_eventHolder.OnProfileButtonClickEvent += ShowProfiles;
            m_eventHolder.OnSettingButtonClickEvent += ShowOptions;
            m_eventHolder.OnShowOptionsProfileWindowEvent += ShowOptionsProfile;
            m_eventHolder.OnShowOptionsLanguageWindowEvent += ShowOptionsLanguage;
            m_eventHolder.OnShowEnterNameWindowEvent += ShowCreateProfile;
            m_eventHolder.OnClosePanelEvent += ClosePanel;
            m_eventHolder.OnWindowCloseEvent += CloseWindow;
            m_eventHolder.OnWindowCloseNewEvent += CloseWindow;
            m_eventHolder.OnExitButtonClickEvent += OnExit;
            m_eventHolder.OnShowLevelCompleteWindowEvent += ShowLevelComplete;
            m_eventHolder.OnLevelLoseCompleteEvent += ShowLevelLoseComplete;
            m_eventHolder.OnLevelMenuButtonClickEvent += ShowIngameLevelMenu;
            m_eventHolder.OnShowMainMenuEvent += ShowMainMenu;
            m_eventHolder.OnLoadMainSceneCompleteEvent += ShowMainMenu;
            m_eventHolder.OnShowHistoryScrenEvent += ShowScreenHistory;
            m_eventHolder.OnShowLevelBeginEvent += ShowLevelBegin;
            m_eventHolder.OnShowLoadingScreenEvent += ShowLoadingScreen;
            m_eventHolder.OnCloseAllWindowsEvent += CloswAllWindow;
            m_eventHolder.OnShowStarMenuWindowEvent += ShowStarMenu;
            m_eventHolder.OnShowPuzzleWindowEvent += ShowPuzzleWindow;
            // The game-mode-select event opens the Difficulty window through ShowDifficultyWindow.
            m_eventHolder.OnShowGamemodeSelectWindowEvent += ShowDifficultyWindow;
            m_eventHolder.OnShowChooseAvatarWindowEvent += ShowChooseAvatarWindow;
            m_eventHolder.OnShowLevelPreviewEvent += ShowLevelPreview;
            m_eventHolder.OnShowLowEnergyWindowEvent += ShowLowEnergyWindow;
            m_eventHolder.OnShowShopWindowEvent += ShowShopWindow;
            m_eventHolder.OnShowGetItemWindowEvent += ShowGetItemWindow;
            m_eventHolder.OnShowGetRewardWindowEvent += ShowGetRewardWindow;
            m_eventHolder.OnShowPurchaseConsumableBoostWindowEvent += ShowPurchaseConsumableBoostWindow;
            m_eventHolder.OnShowPurchaseNonConsumableBoostWindowEvent += ShowPurchaseNonConsumableBoostWindow;
            m_eventHolder.OnShowLoselevelWindowEvent += ShowLoseLevelWindow;
            m_eventHolder.OnShowTutorialPanelEvent += ShowTutorialPanel;
            m_eventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
            m_eventHolder.OnRestoreTutorialHighlitedUIObjectsEvent += RestoreHighLitedObjects;
            m_eventHolder.OnTutorialHighliteObjectsUIEvent += HighliteObjects;
            m_eventHolder.OnShowWOFWindowEvent += ShowWOFWindow;
            m_eventHolder.OnShowX2WindowEvent += ShowX2Window;
            m_eventHolder.OnShowSpecialOfferWindowEvent += ShowSpecialOfferStandalone;
            m_eventHolder.OnShowExtraEnergyMessageEvent += ShowExtraEnergyMessage;
            m_eventHolder.OnShowBotBattlePreviewWindowEvent += ShowBotPreviewWindow;
            m_eventHolder.OnShowLoadingPuzzlePanelEvent += ShowPuzzleLoadingScreen;
            m_eventHolder.OnShowLoadingMapPanelEvent += ShowMapFromPuzzleLoadingScreen;
            m_eventHolder.OnShowLocationCompleteWindowEvent += ShowLocationCompleteWindow;
            m_eventHolder.OnShowStarbuildingCoreLoopWindowEvent += ShowStarBuildingInfoLoopWindow;
            m_eventHolder.OnShowPuzzleLoopWindowEvent += ShowPuzzleCoreInfoWindow;
            m_eventHolder.OnStoryEndEvent += ShowStoryEndsWindow;
            m_eventHolder.OnShowLevelHelpWindowEvent += ShowLevelHelpWindow;
            m_eventHolder.OnShowLevelExitWarningEvent += ShowLevelWarningWindow;
            m_eventHolder.OnShowNoConnectionWindowEvent += ShowNoConnectionWindow;
            m_eventHolder.OnShowAdressableProblemWindowEvent += ShowAddressablesProblemWindowWindow;
            m_eventHolder.OnShowPendingWindowEvent += ShowPendingWindow;
            m_eventHolder.OnShowRateUsWindowEvent += ShowRateUsWindow;
            m_eventHolder.OnShowADSUnavailableWindowEvent += ShowADSUnavailableWindow;
            m_eventHolder.OnShowTransactionFailedWindowEvent += ShowTransactionFailedWindow;
            m_eventHolder.OnShowTransactionCancelledWindowEvent += ShowTransactionCancelledWindow;
            m_eventHolder.OnShowSBEndWindowEvent += ShowStarbuildingEndsWindow;
            m_eventHolder.OnShowSisonWindowEvent += ShowSisonWindow;
            m_eventHolder.OnShowRewardPopupEvent += ShowRewardPopup;
            m_eventHolder.OnShowMainTasksWindowEvent += ShowMainTasksWindow;
            m_eventHolder.OnShowSpecialEventOfferWindowEvent += ShowSpecialEventOfferWindow;
            m_eventHolder.OnShowOrdinaryEventOfferWindowEvent += ShowOrdinaryEventOfferWindow;
            m_eventHolder.OnShowSafeWindowEvent += ShowSafeMainWindow;
            m_eventHolder.OnShowSafeHelpWindowEvent += ShowSafeHelpWindow;
            m_eventHolder.OnShowSafeCompleteWindowEvent += ShowSafeCompleteWindow;
            m_eventHolder.OnShowSafeFillWindowEvent += ShowSafeFillWindow;
            m_eventHolder.OnShowFlowerPowerMainWindowEvent += ShowFlowerPowerMainWindow;
            m_eventHolder.OnShowFlowerHelpWindowEvent += ShowHelpFlowerWindow;
            m_eventHolder.OnShowGoodieBagsMainWindowEvent += ShowGoodieBagsMainWindow;
            m_eventHolder.OnShowGoodieHelpWindowEvent += ShowGoodieHelpWindow;
            m_eventHolder.OnSetRaycastBlockerActivityEvent += SetRaycastBlockerActivity;
            m_eventHolder.OnShowLeaderboardHelpWindowEvent += ShowLeaderboardHelpWindow;
            m_eventHolder.OnShowCupsEventMainWindowEvent += ShowCupsEventMainWindow;
            m_eventHolder.OnShowCupsCoreloopWindowEvent += ShowCupsCoreloopWindow;
            m_eventHolder.OnShowCupsLeaderboardWindowEvent += ShowCupsLeaderboardWindow;
            m_eventHolder.OnShowCupsEventFinalizeWindowEvent += ShowCupsEventFinalizeWindow;
            m_eventHolder.OnShowFacebookSyncWidowEvent += ShowFacebookSyncWindow;
            m_eventHolder.OnShowFacebookOverrideSyncWidowEvent += ShowFacebookOverrideSyncWindow;
            m_eventHolder.OnShowFacebookAttentionWidowEvent += ShowFacebookAttentionWindow;
            m_eventHolder.OnShowConfirmMessageWideWindowEvent += ShowConfirmMessageWideWindow;
            m_eventHolder.OnShowDataSourceEvent += ShowDataSourceSelectionWindow;
            m_eventHolder.OnShowDataUploadToCloudEvent += ShowDataUploadToCloudWindow;
            m_eventHolder.OnShowCrownCollectionCoreLoopWindowEvent += ShowCrownCollectCoreLoopWindow;
            m_eventHolder.OnShowBeginnerOfferWindowEvent += ShowBeginnerOfferWindow;
            m_eventHolder.OnShowRoyalClubWindowEvent += ShowRoyalClubWindow;
            m_eventHolder.OnShowRoyalClubBigShopWindowEvent += ShowRoyalClubBigShopWindow;
            m_eventHolder.OnShowRoyalClubCoreLoopWindowEvent += ShowRoyalClubCoreLoopWindow;
            m_eventHolder.OnShowRoyalClubPurchasedWindowEvent += ShowRoyalClubPurchasedWindow;
            m_eventHolder.OnShowRoyalClubPurchasedSteamWindowEvent += ShowRoyalClubPurchasedSteamWindow;
            m_eventHolder.OnShowRoyalClubSteamWindowEvent += ShowRoyalClubSteamWindow;
            m_eventHolder.OnShowBuildInfoWindowEvent += ShowBuildInfoWindow;
            m_eventHolder.OnShowSwipeVisualsEvent += ShowSwipevisuals;
            m_eventHolder.OnShowPreLevelBoostAcquireWindowEvent += ShowPreLevelBoostAcquireWindow;
            m_eventHolder.OnShowExtraStarWindowEvent += ShowExtraStarWindow;
            m_eventHolder.OnShowAutoUpdateWarningWindowEvent += ShowAutoUpdateWarningWindow;
            m_eventHolder.OnShowAutoUpdateConfirmWindowEvent += ShowAutoUpdateConfirmWindow;
            m_eventHolder.OnShowLevelBoosterAcquireWindowEvent += ShowLevelBoosterAcquireWindow;
            // Any energy change closes an open tip.
            m_eventHolder.OnEnergyValueChangedEvent += CloseTips;
            m_eventHolder.OnShowBoosterRemoveWindowEvent += ShowRemoveBoosterWindow;
            m_eventHolder.OnShowExtraCrystalWindowEvent += ShowExtraCrystalWindow;
            m_eventHolder.OnShowLoseLevelAdPlacementWindowEvent += ShowLoseLevelAdPlacementWindow;
            m_eventHolder.OnShowNewYearPopupEvent += ShowNewYearPopup;
            m_eventHolder.OnShowFirstPurchaseOfferWindowEvent += ShowFirstPurchaseOfferWindow;
            m_eventHolder.OnShowCycledLevelPreviewEvent += ShowCycledLevelPreview;
            m_eventHolder.OnShowCycledLevelCompleteWindowEvent += ShowCycledLevelComplete;
            m_eventHolder.OnShowWaterFallPopupEvent += ShowWaterFallPopup;
            m_eventHolder.OnShowDailyOfferPopupEvent += ShowDailyOfferPopup;
            m_eventHolder.OnShowDailyOfferCoreLoopPopupEvent += ShowDailyOfferCoreLoopPopup;
            m_eventHolder.OnShowDailyOfferEndPopupEvent += ShowDailyOfferEndPopup;
            m_eventHolder.OnShowTaroOfferPopupEvent += ShowTaroOfferPopup;
            m_eventHolder.OnShowStarterPackOfferPopupEvent += ShowStarterPackOfferPopup;
            m_eventHolder.OnShowDiscardStarterPackOfferPopupEvent += ShowDiscardStarterPackOfferPopup;
            m_eventHolder.OnShowDoubleSbRewardCloudWindowEvent += ShowDoubleSbRewardCloudWindow;
            m_eventHolder.OnShowSnakeOfferPopupEvent += ShowSnakeOfferPopup;
            m_eventHolder.OnShowNoAdsPopupEvent += ShowNoAdsPopup;
            m_eventHolder.OnShowFreeCrystalWindowEvent += ShowFreeCrystalWindow;
        }

        /// <summary>
        /// Only useLoadingScreen is read: when false the call does nothing, and when true it
        /// behaves like the Play handler, closing all panels before showing the in-game panel.
        /// </summary>
        private void ShowIngamePanel(bool useDoorAnim, int chapter, bool useLoadingScreen)
        {
            if (useLoadingScreen)
            {
                ShowIngamePanel();
            }
        }

        /// <summary>
        /// Initialize runs only when the panel is first created, not when it re-enters the list
        /// after ClosePanel, unlike the main menu and splash screen. With closeAllPanels false,
        /// other panels stay visible underneath.
        /// </summary>
        private void ShowIngamePanel(bool closeAllPanels = true)
        {
            if (closeAllPanels)
            {
                CloseAllPanel();
            }
            if (m_inGamePanel == null)
            {
                m_inGamePanel = ObjectCreator<global::UI.Panel.InGamePanel.InGamePanel>.Create(ApplicationContainer.Instance.GlobalConst.UISIngamePanelPath, m_panel.transform);
                m_inGamePanel.Initialize();
            }
            if (!m_poolPanel.Contains(m_inGamePanel))
            {
                m_poolPanel.Add(m_inGamePanel);
            }
            m_inGamePanel.Show();
        }

        /// <summary>
        /// A fresh instance is instantiated from m_x2WindowPrefab on every call and the field
        /// points to the newest one. It is not added to either window list, so the close paths and
        /// the blocking panel do not track it.
        /// </summary>
        private void ShowX2Window(Action onFinish = null)
        {
            m_x2Window = Object.Instantiate(m_x2WindowPrefab, m_window.transform).GetComponent<PreLevelShowcase>();
            m_x2Window.Show(onFinish);
        }

        /// <summary>
        /// Shown without sliding the in-game elements out.
        /// </summary>
        private void ShowStoryEndsWindow()
        {
            if (m_storyEndsWindow == null)
            {
                m_storyEndsWindow = CreateNewWindow<StoryEndsWindow>(ApplicationContainer.Instance.GlobalConst.UIStoryEndsWindowPath);
            }
            DisplayWindow(m_storyEndsWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// CloseAllPanel leaves loading screens open, so SetAsLastSibling is what places the
        /// history screen above them under m_panel. Initialize runs only when the screen enters the
        /// panel list.
        /// </summary>
        private void ShowScreenHistory(bool isBegin, Action onComplete)
        {
            CloseAllPanel();
            if (m_historyScren == null)
            {
                m_historyScren = m_container.InstantiatePrefabResourceForComponent<ScreenHistory>(ApplicationContainer.Instance.GlobalConst.UIScreenHistoryPath, m_panel.transform);
            }
            if (!m_poolPanel.Contains(m_historyScren))
            {
                m_poolPanel.Add(m_historyScren);
                m_historyScren.Initialize();
            }
            m_historyScren.transform.SetAsLastSibling();
            m_historyScren.Show(isBegin, onComplete);
        }

        /// <summary>
        /// CloseAllPanel skips LoadingScreen, so an already visible loading screen stays up while
        /// the others close. The callback is passed through SetData after Show and after the screen
        /// moves to the front.
        /// </summary>
        private void ShowLoadingScreen(Action invock)
        {
            CloseAllPanel();
            if (m_loadingScren == null)
            {
                m_loadingScren = ObjectCreator<LoadingScreen>.Create(ApplicationContainer.Instance.GlobalConst.UILoadingScreenPath, m_panel.transform);
            }
            if (!m_poolPanel.Contains(m_loadingScren))
            {
                m_poolPanel.Add(m_loadingScren);
                m_loadingScren.Initialize();
            }
            m_loadingScren.Show();
            m_loadingScren.transform.SetAsLastSibling();
            m_loadingScren.SetData(invock);
        }

        /// <summary>
        /// The three level-result methods share one LevelCompleteWindowRuntimeData, so showing one
        /// overwrites data another open result window may still use. Win and lose use the same
        /// LevelComplete type but separate prefabs and separate cached fields.
        /// </summary>
        private void ShowLevelComplete(LevelData data, LevelModel levelModel)
        {
            LevelCompleteWindowRuntimeData levelCompleteWindowRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.LevelCompleteWindowRuntimeData;
            levelCompleteWindowRuntimeData.CurrentLevelData = data;
            levelCompleteWindowRuntimeData.LevelModel = levelModel;
            if (m_levelComplete == null)
            {
                m_levelComplete = CreateNewWindow<LevelComplete>(ApplicationContainer.Instance.GlobalConst.UILevelCompleteAnimatedPath);
            }
            DisplayWindow(m_levelComplete);
        }

        /// <summary>
        /// Writes the same shared level-result data as ShowLevelComplete but shows the
        /// LevelCompleteCycled window from its own prefab.
        /// </summary>
        private void ShowCycledLevelComplete(LevelData data, LevelModel levelModel)
        {
            LevelCompleteWindowRuntimeData levelCompleteWindowRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.LevelCompleteWindowRuntimeData;
            levelCompleteWindowRuntimeData.CurrentLevelData = data;
            levelCompleteWindowRuntimeData.LevelModel = levelModel;
            if (m_cycledlevelComplete == null)
            {
                m_cycledlevelComplete = CreateNewWindow<LevelCompleteCycled>(ApplicationContainer.Instance.GlobalConst.UICycledLevelCompleteAnimatedPath);
            }
            DisplayWindow(m_cycledlevelComplete);
        }

        /// <summary>
        /// Uses the LevelComplete type with the loser prefab and its own field, so it never reuses
        /// the win window.
        /// </summary>
        private void ShowLevelLoseComplete(LevelData data, LevelModel levelModel)
        {
            LevelCompleteWindowRuntimeData levelCompleteWindowRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.LevelCompleteWindowRuntimeData;
            levelCompleteWindowRuntimeData.CurrentLevelData = data;
            levelCompleteWindowRuntimeData.LevelModel = levelModel;
            if (m_levelLoseComplete == null)
            {
                m_levelLoseComplete = CreateNewWindow<LevelComplete>(ApplicationContainer.Instance.GlobalConst.UILevelComplete_loserPath);
            }
            DisplayWindow(m_levelLoseComplete);
        }

        /// <summary>
        /// m_levelBegin is not created here: it is the window that the prefab's inspector sets.
        /// Initialize runs on every show so the window resets before new data.
        /// </summary>
        private void ShowLevelBegin(string main, List<string> subSprites, Action onFinish)
        {
            // Added to the legacy list once, so CloseWindow(IWindow, bool) and CloswAllWindow can
            // reach it.
            if (!m_poolWindow.Contains(m_levelBegin))
            {
                m_poolWindow.Add(m_levelBegin);
            }
            // SetData follows Initialize, so whatever Initialize resets cannot overwrite the new
            // data; Show runs last with everything in place.
            m_levelBegin.Initialize();
            m_levelBegin.SetData(main, subSprites, onFinish);
            m_levelBegin.Show();
        }

        /// <summary>
        /// ShowLevelPreview and ShowCycledLevelPreview write the same LevelPreviewWindowRuntimeData
        /// and differ in IsCupLevel and in the window shown. Every field is set before
        /// DisplayWindow so the data is in place when Show runs.
        /// </summary>
        private void ShowLevelPreview(LevelModel levelModel, List<NonConsumableLevelBoostType> preSelectedBoosters, int bonuseIndex)
        {
            LevelPreviewWindowRuntimeData levelPreviewWindowRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.LevelPreviewWindowRuntimeData;
            levelPreviewWindowRuntimeData.OriginalLevelModel = levelModel;
            levelPreviewWindowRuntimeData.PreSelectedBoosters = preSelectedBoosters;
            levelPreviewWindowRuntimeData.BonusIndex = bonuseIndex;
            levelPreviewWindowRuntimeData.IsCupLevel = false;
            if (m_levelPreview == null)
            {
                m_levelPreview = CreateNewWindow<Assets.Scripts.UI.Window.LevelPreviewWindow.LevelPreviewWindow>(ApplicationContainer.Instance.GlobalConst.UILevelPreviewWindowPath);
            }
            DisplayWindow(m_levelPreview);
        }

        /// <summary>
        /// Options and the language window slide the in-game elements out; the profile options
        /// window keeps them in place.
        /// </summary>
        private void ShowOptions()
        {
            if (m_options == null)
            {
                m_options = CreateNewWindow<Options>(ApplicationContainer.Instance.GlobalConst.UIOptionsPath);
            }
            DisplayWindow(m_options);
        }

        private void ShowOptionsProfile()
        {
            if (m_optionsProfile == null)
            {
                m_optionsProfile = CreateNewWindow<OptionsProfile>(ApplicationContainer.Instance.GlobalConst.UIOptionsProfilePath);
            }
            DisplayWindow(m_optionsProfile, shouldHideSidePanels: false);
        }

        private void ShowOptionsLanguage()
        {
            if (m_optionsLanguage == null)
            {
                m_optionsLanguage = CreateNewWindow<OptionsLanguage>(ApplicationContainer.Instance.GlobalConst.UIOptionsLangueWindowPatch);
            }
            DisplayWindow(m_optionsLanguage);
        }

        /// <summary>
        /// Legacy pattern: instantiate from the inspector prefab once, add to the legacy list once,
        /// then Initialize with the new level and callback and Show on every call. No blocker or
        /// sibling order is set here; ChangeStateWindows handles that when its event is raised.
        /// </summary>
        public void ShowBotDifficulty(LevelModel levelModel, Action onFinish)
        {
            if (m_botDifficulty == null)
            {
                m_botDifficulty = Object.Instantiate(m_botDifficultyPrefab, m_window.transform).GetComponent<BotDifficulty>();
            }
            if (!m_poolWindow.Contains(m_botDifficulty))
            {
                m_poolWindow.Add(m_botDifficulty);
            }
            m_botDifficulty.Initialize(levelModel, onFinish);
            m_botDifficulty.Show();
        }

        /// <summary>
        /// Same legacy pattern as ShowBotDifficulty, re-initialized on every show but with no
        /// arguments.
        /// </summary>
        private void ShowDifficultyWindow()
        {
            if (m_difficultyselect == null)
            {
                m_difficultyselect = Object.Instantiate(m_difficultyselectPrefab, m_window.transform).GetComponent<Assets.Scripts.UI.Window.Difficulty.Difficulty>();
            }
            if (!m_poolWindow.Contains(m_difficultyselect))
            {
                m_poolWindow.Add(m_difficultyselect);
            }
            m_difficultyselect.Initialize();
            m_difficultyselect.Show();
        }

        /// <summary>
        /// Same legacy pattern again: cached instance, single list entry, Initialize and Show on
        /// each call.
        /// </summary>
        private void ShowProfiles()
        {
            if (m_listProfils == null)
            {
                m_listProfils = Object.Instantiate(m_listProfilsPrefab, m_window.transform).GetComponent<ListPlayers>();
            }
            if (!m_poolWindow.Contains(m_listProfils))
            {
                m_poolWindow.Add(m_listProfils);
            }
            m_listProfils.Initialize();
            m_listProfils.Show();
        }

        /// <summary>
        /// Shown without sliding the in-game elements out.
        /// </summary>
        private void ShowCreateProfile()
        {
            if (m_createProfile == null)
            {
                m_createProfile = CreateNewWindow<CreateProfile>(ApplicationContainer.Instance.GlobalConst.UIICreateProfilWindowsPath);
            }
            DisplayWindow(m_createProfile, shouldHideSidePanels: false);
        }

        /// <summary>
        /// The trigger type is fixed to RewardEnergy here. The message is translated at call time
        /// through I2's LocalizationManager, so it follows the language active when the window
        /// opens.
        /// </summary>
        private void ShowLowEnergyWindow(LevelModel levelModel, int bonuseIndex)
        {
            AdsTriggerRuntimeData adsTriggerRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.AdsTriggerRuntimeData;
            adsTriggerRuntimeData.LevelModel = levelModel;
            adsTriggerRuntimeData.BonusIndex = bonuseIndex;
            adsTriggerRuntimeData.CurrentTriggerType = MotivationTriggerType.RewardEnergy;
            adsTriggerRuntimeData.LocalizedMessageText = LocalizationManager.GetTranslation("common/low_energy_message");
            if (m_adsTriggerWindow == null)
            {
                m_adsTriggerWindow = CreateNewWindow<ADSTriggerWindow>(ApplicationContainer.Instance.GlobalConst.UIADSTriggerWindowPath);
            }
            DisplayWindow(m_adsTriggerWindow);
        }

        /// <summary>
        /// GetComponentInParent checks m_window itself before walking up, so it returns the nearest
        /// Canvas at or above the window root.
        /// </summary>
        private Canvas GetWindowCanvas()
        {
            return m_window.GetComponentInParent<Canvas>();
        }

        /// <summary>
        /// The item window also carries a pack sprite; it and the reward window below both keep the
        /// in-game elements in place.
        /// </summary>
        private void ShowGetItemWindow(List<ItemRewardModel> rewardModels, RewardClaimType rewardClaimType, Sprite packMainSprite, Action onFinish)
        {
            GetItemRuntimeData getItemRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.GetItemRuntimeData;
            getItemRuntimeData.RewardModels = rewardModels;
            getItemRuntimeData.RewardClaimType = rewardClaimType;
            getItemRuntimeData.MainPackSprite = packMainSprite;
            getItemRuntimeData.OnCloseWindowAction = onFinish;
            if (m_itemWindow == null)
            {
                m_itemWindow = CreateNewWindow<GetItemWindow>(ApplicationContainer.Instance.GlobalConst.UIGetItemWindowPath);
            }
            DisplayWindow(m_itemWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// Stores the rewards, claim type and close callback in GetRewardRuntimeData before the
        /// cached window is shown.
        /// </summary>
        private void ShowGetRewardWindow(List<ItemRewardModel> rewardModels, RewardClaimType rewardClaimType, Action onFinish)
        {
            GetRewardRuntimeData getRewardRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.GetRewardRuntimeData;
            getRewardRuntimeData.RewardModels = rewardModels;
            getRewardRuntimeData.RewardClaimType = rewardClaimType;
            getRewardRuntimeData.OnWindowCloseAction = onFinish;
            if (m_rewardWindow == null)
            {
                m_rewardWindow = CreateNewWindow<GetRewardWindow>(ApplicationContainer.Instance.GlobalConst.UIGetRewardWindowPath);
            }
            DisplayWindow(m_rewardWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// The close callback is stored only when none is pending: if OnCloseWindowAction still
        /// holds a callback from an earlier open, the new onCloseClick is dropped until some other
        /// code resets it to null. A reused window first has UnloadShopTab called; a newly created
        /// one skips it.
        /// </summary>
        private void ShowShopWindow(ShopWindow.ShopWindowTab tab, bool fullsize, Action onCloseClick, bool outOnClose)
        {
            Assets.Scripts.UI.Window.ShopWindow.RuntimeData.ShopRuntimeData shopRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.ShopRuntimeData;
            shopRuntimeData.TabType = tab;
            shopRuntimeData.OpenFullSize = fullsize;
            if (shopRuntimeData.OnCloseWindowAction == null)
            {
                shopRuntimeData.OnCloseWindowAction = onCloseClick;
            }
            shopRuntimeData.OutOnClose = outOnClose;
            if (m_shopWindow == null)
            {
                m_shopWindow = CreateNewWindow<ShopWindow>(ApplicationContainer.Instance.GlobalConst.UIShopWindowPath);
            }
            else
            {
                m_shopWindow.UnloadShopTab();
            }
            DisplayWindow(m_shopWindow);
        }

        /// <summary>
        /// Stores the booster as its int value and empties the pre-selection. LevelModel is not
        /// written, so it keeps whatever an earlier non-consumable call stored.
        /// </summary>
        private void ShowPurchaseConsumableBoostWindow(ConsumableLevelBoostType type, int levelNumber, LevelDataModel levelDataModel)
        {
            Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData.PurchaseBoostRuntimeData purchaseBoostRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.PurchaseBoostRuntimeData;
            purchaseBoostRuntimeData.LandingType = BoosterLandingType.Consumable;
            purchaseBoostRuntimeData.BoosterIndex = (int)type;
            purchaseBoostRuntimeData.LevelNumber = levelNumber;
            purchaseBoostRuntimeData.LevelDataModel = levelDataModel;
            purchaseBoostRuntimeData.PreSelectedBoostersIndex = new List<int>();
            if (m_purchaseBoostWindow == null)
            {
                m_purchaseBoostWindow = CreateNewWindow<PurchaseBoostWindow>(ApplicationContainer.Instance.GlobalConst.UIPurchaseBoostWindowPath);
            }
            DisplayWindow(m_purchaseBoostWindow);
        }

        /// <summary>
        /// Converts the selected boosters to int indices in list order; two pre-selected boosters
        /// give a two-entry list. preSelectedBoosters must not be null, as foreach over null
        /// throws. LevelDataModel is not written here and keeps its earlier value.
        /// </summary>
        private void ShowPurchaseNonConsumableBoostWindow(NonConsumableLevelBoostType type, int levelNumber, LevelModel levelModel, List<NonConsumableLevelBoostType> preSelectedBoosters, bool isCycledLevel = false)
        {
            Assets.Scripts.UI.Window.PurchaseBoostWindow.RuntimeData.PurchaseBoostRuntimeData purchaseBoostRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.PurchaseBoostRuntimeData;
            purchaseBoostRuntimeData.LandingType = BoosterLandingType.NonConsumable;
            purchaseBoostRuntimeData.BoosterIndex = (int)type;
            purchaseBoostRuntimeData.LevelNumber = levelNumber;
            purchaseBoostRuntimeData.LevelModel = levelModel;
            purchaseBoostRuntimeData.PreSelectedBoostersIndex = new List<int>();
            foreach (NonConsumableLevelBoostType preSelectedBooster in preSelectedBoosters)
            {
                purchaseBoostRuntimeData.PreSelectedBoostersIndex.Add((int)preSelectedBooster);
            }
            if (m_purchaseBoostWindow == null)
            {
                m_purchaseBoostWindow = CreateNewWindow<PurchaseBoostWindow>(ApplicationContainer.Instance.GlobalConst.UIPurchaseBoostWindowPath);
            }
            DisplayWindow(m_purchaseBoostWindow);
        }

        /// <summary>
        /// levelModel must not be null because IsBot is read from it. The window keeps the in-game
        /// elements in place.
        /// </summary>
        private void ShowLoseLevelWindow(LevelDataModel levelModel, int tryCount, bool isPairs, string levelModificationType, Action onDiscard)
        {
            Assets.Scripts.UI.Window.MessageWindow.RuntimeData.LoseLevelRuntimeData loseLevelRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.LoseLevelRuntimeData;
            loseLevelRuntimeData.LevelDataModel = levelModel;
            loseLevelRuntimeData.TryCount = tryCount;
            loseLevelRuntimeData.IsBot = levelModel.IsBot;
            loseLevelRuntimeData.LevelModificationType = levelModificationType;
            loseLevelRuntimeData.OnDiscardAction = onDiscard;
            if (m_loselevelWindow == null)
            {
                m_loselevelWindow = CreateNewWindow<LoselevelWindow>(ApplicationContainer.Instance.GlobalConst.UILoseLevelWindowPath);
            }
            DisplayWindow(m_loselevelWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// Only the Halloween event type opens a window; any other type returns without showing
        /// anything. The window is initialized once at creation, joins the legacy list once and
        /// receives closeable on every show.
        /// </summary>
        private void ShowSpecialOfferStandalone(Assets.Scripts.Core.SpecialEvent.Events.EventBase eventBase, bool closeable)
        {
            if (eventBase.eventType == Assets.Scripts.Core.SpecialEvent.Events.SpecialEventType.Halloween)
            {
                if (m_halloweenOfferWindow == null)
                {
                    m_halloweenOfferWindow = Object.Instantiate(m_halloweenWindowPrefab, m_window.transform).GetComponent<HalloweenOfferWindow>();
                    m_halloweenOfferWindow.Initialize();
                }
                if (!m_poolWindow.Contains(m_halloweenOfferWindow))
                {
                    m_poolWindow.Add(m_halloweenOfferWindow);
                }
                m_halloweenOfferWindow.Show(closeable);
            }
        }

        /// <summary>
        /// The parent panel and the optional close callback go into SisonWindowObjectDataModel
        /// before the cached window is shown.
        /// </summary>
        private void ShowSisonWindow(IPanel parent, Action onWindowCloseButtonClick = null)
        {
            ApplicationContainer.Instance.RunTimeDataHub.SisonWindowObjectDataModel.Panel = parent;
            ApplicationContainer.Instance.RunTimeDataHub.SisonWindowObjectDataModel.OnWindowCloseButtonClick = onWindowCloseButtonClick;
            if (m_sisonWindow == null)
            {
                m_sisonWindow = CreateNewWindow<SisonWindowObject>(ApplicationContainer.Instance.GlobalConst.UISeasonsWindowPath);
            }
            DisplayWindow(m_sisonWindow);
        }

        /// <summary>
        /// The close callback is stored in NewYearPopupRuntimeData; the popup itself is created
        /// once and reused.
        /// </summary>
        private void ShowNewYearPopup(Action onClose)
        {
            ApplicationContainer.Instance.RunTimeDataHub.NewYearPopupRuntimeData.OnCloseAction = onClose;
            if (m_newYearPopup == null)
            {
                m_newYearPopup = CreateNewWindow<global::UI.Window.EventWindows.NewYear.NewYearPopup>(ApplicationContainer.Instance.GlobalConst.UINewYearPopupPath);
            }
            DisplayWindow(m_newYearPopup);
        }

        private void ShowPuzzleCoreInfoWindow()
        {
            if (m_infoLoopWindow == null)
            {
                m_infoLoopWindow = CreateNewWindow<InfoLoop>(ApplicationContainer.Instance.GlobalConst.UICoreLoopPuzzleWindowPath);
            }
            DisplayWindow(m_infoLoopWindow);
        }

        /// <summary>
        /// The flag is stored before DisplayWindow so the starbuilding info window sees it when
        /// shown.
        /// </summary>
        private void ShowStarBuildingInfoLoopWindow(bool showSbMenu)
        {
            ApplicationContainer.Instance.RunTimeDataHub.InfoLoopDataModel.IsShowSbMenu = showSbMenu;
            if (m_infoLoopSBWindow == null)
            {
                m_infoLoopSBWindow = CreateNewWindow<InfoLoopStarbuilding>(ApplicationContainer.Instance.GlobalConst.UICoreLoopSBWindowPath);
            }
            DisplayWindow(m_infoLoopSBWindow);
        }

        /// <summary>
        /// Records whether the tasks window was opened from the map before showing it.
        /// </summary>
        private void ShowMainTasksWindow(bool isOpenedFromMap)
        {
            ApplicationContainer.Instance.RunTimeDataHub.MainTasksRuntimeData.IsWindowOpenedFromMap = isOpenedFromMap;
            if (m_mainTasksWindow == null)
            {
                m_mainTasksWindow = CreateNewWindow<global::UI.Window.MainTasksWindow.MainTasksWindow>(ApplicationContainer.Instance.GlobalConst.UIMainTasksWindowPath);
            }
            DisplayWindow(m_mainTasksWindow);
        }

        /// <summary>
        /// Both defaults are written even when omitted, so a call without arguments clears the
        /// first-time flag and callback left by an earlier call.
        /// </summary>
        private void ShowSafeMainWindow(bool isOpenedFirstTime = false, Action onClosedOrTriggered = null)
        {
            ApplicationContainer.Instance.RunTimeDataHub.SafeMainWindowDataModel.IsOpenedFirstTime = isOpenedFirstTime;
            ApplicationContainer.Instance.RunTimeDataHub.SafeMainWindowDataModel.OnClosedOrTriggered = onClosedOrTriggered;
            if (m_safeWindow == null)
            {
                m_safeWindow = CreateNewWindow<SafeMainWindow>(ApplicationContainer.Instance.GlobalConst.UISafe_Main_WindowWindowPath);
            }
            DisplayWindow(m_safeWindow);
        }

        /// <summary>
        /// A null default is stored as well, replacing any earlier finish callback.
        /// </summary>
        private void ShowSafeHelpWindow(Action onFinish = null)
        {
            ApplicationContainer.Instance.RunTimeDataHub.SafeHelpWindowDataModel.OnFinishAction = onFinish;
            if (m_safeHelpWindow == null)
            {
                m_safeHelpWindow = CreateNewWindow<SafeHelpWindow>(ApplicationContainer.Instance.GlobalConst.UISafe_Help_WindowWindowPath);
            }
            DisplayWindow(m_safeHelpWindow);
        }

        private void ShowSafeCompleteWindow(Action onComplete = null)
        {
            ApplicationContainer.Instance.RunTimeDataHub.SafeCompleteWindowDataModel.OnCompleteAction = onComplete;
            if (m_safeCompleteWindow == null)
            {
                m_safeCompleteWindow = CreateNewWindow<SafeCompleteWindow>(ApplicationContainer.Instance.GlobalConst.UISafe_Complete_WindowPath);
            }
            DisplayWindow(m_safeCompleteWindow);
        }

        /// <summary>
        /// The fill window keeps the in-game elements in place, unlike the other safe windows.
        /// </summary>
        private void ShowSafeFillWindow(Action onFinish)
        {
            ApplicationContainer.Instance.RunTimeDataHub.SafeFillRuntimeData.OnWindowCloseAction = onFinish;
            if (m_safeFillWindow == null)
            {
                m_safeFillWindow = CreateNewWindow<SafeFillWindow>(ApplicationContainer.Instance.GlobalConst.UISafe_Fill_WindowPath);
            }
            DisplayWindow(m_safeFillWindow, shouldHideSidePanels: false);
        }

        private void ShowFlowerPowerMainWindow(Action onWindowClosed)
        {
            ApplicationContainer.Instance.RunTimeDataHub.FlowerPowerMainWindowDataModel.OnWindowClosed = onWindowClosed;
            if (m_flowerPowerMainWindow == null)
            {
                m_flowerPowerMainWindow = CreateNewWindow<FlowerPowerMainWindow>(ApplicationContainer.Instance.GlobalConst.UIFlowerPowerMain_WindowPath);
            }
            DisplayWindow(m_flowerPowerMainWindow);
        }

        private void ShowHelpFlowerWindow(Action onWindowClosed)
        {
            ApplicationContainer.Instance.RunTimeDataHub.FlowerPowerHelpWindowDataModel.OnWindowClosed = onWindowClosed;
            if (m_flowerHelpWindow == null)
            {
                m_flowerHelpWindow = CreateNewWindow<FlowerPowerHelpWindow>(ApplicationContainer.Instance.GlobalConst.UIFlowerPowerHelp_WindowPath);
            }
            DisplayWindow(m_flowerHelpWindow);
        }

        private void ShowGoodieBagsMainWindow(Action onWindowClosed)
        {
            ApplicationContainer.Instance.RunTimeDataHub.GoodieBagsMainWindowDataModel.OnWindowClosed = onWindowClosed;
            if (m_goodieBagsMainWindow == null)
            {
                m_goodieBagsMainWindow = CreateNewWindow<GoodieBagsMainWindow>(ApplicationContainer.Instance.GlobalConst.UIGoodiesBagMain_WindowPath);
            }
            DisplayWindow(m_goodieBagsMainWindow);
        }

        private void ShowGoodieHelpWindow(Action onWindowClosed)
        {
            ApplicationContainer.Instance.RunTimeDataHub.GoodieBagsHelpWindowDataModel.OnWindowClosed = onWindowClosed;
            if (m_goodieHelpWindow == null)
            {
                m_goodieHelpWindow = CreateNewWindow<GoodieBagsHelpWindow>(ApplicationContainer.Instance.GlobalConst.UIBagsGoodiesHelp_WindowPath);
            }
            DisplayWindow(m_goodieHelpWindow);
        }

        /// <summary>
        /// Shown without sliding the in-game elements out.
        /// </summary>
        private void ShowLeaderboardHelpWindow()
        {
            if (m_leaderboardHelpWindow == null)
            {
                m_leaderboardHelpWindow = CreateNewWindow<LeaderboardHelpWindow>(ApplicationContainer.Instance.GlobalConst.UILeaderboardHelpWindowPath);
            }
            DisplayWindow(m_leaderboardHelpWindow, shouldHideSidePanels: false);
        }

        private void ShowCupsEventMainWindow(Action onWindowClosedAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.CupsMainWindowRuntimeData.OnWindowClosedAction = onWindowClosedAction;
            if (m_cupsEventMainWindow == null)
            {
                m_cupsEventMainWindow = CreateNewWindow<CupsMainWindow>(ApplicationContainer.Instance.GlobalConst.UICupsEventMain_WindowPath);
            }
            DisplayWindow(m_cupsEventMainWindow);
        }

        private void ShowCupsCoreloopWindow()
        {
            if (m_cupsCoreloopWindow == null)
            {
                m_cupsCoreloopWindow = CreateNewWindow<CupsCoreloopWindow>(ApplicationContainer.Instance.GlobalConst.UICupsEventCoreloop_WindowPath);
            }
            DisplayWindow(m_cupsCoreloopWindow);
        }

        /// <summary>
        /// Omitted arguments still overwrite the shared model: IsEventActive becomes true and
        /// OnClose becomes null.
        /// </summary>
        private void ShowCupsLeaderboardWindow(bool isEventActive = true, Action onClose = null)
        {
            Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.RuntimeData.CupsEventLeaderboardRuntimeData cupsEventLeaderboardRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.CupsLeaderboardRuntimeData;
            cupsEventLeaderboardRuntimeData.IsEventActive = isEventActive;
            cupsEventLeaderboardRuntimeData.OnClose = onClose;
            if (m_cupsLeaderboardWindow == null)
            {
                m_cupsLeaderboardWindow = CreateNewWindow<CupsLeaderboardWindow>(ApplicationContainer.Instance.GlobalConst.UICups_LeaderboardWindowPath);
            }
            DisplayWindow(m_cupsLeaderboardWindow);
        }

        /// <summary>
        /// Stores the finalize type and callback before the cached window is shown.
        /// </summary>
        private void ShowCupsEventFinalizeWindow(CupsEventFinalizeType type, Action onClose)
        {
            CupsEventFinalizedRuntimeData cupsEventFinalizedRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.CupsEventFinalizedRuntimeData;
            cupsEventFinalizedRuntimeData.OnWindowClosedAction = onClose;
            cupsEventFinalizedRuntimeData.WindowType = type;
            if (m_cupsEventFinalizeWindow == null)
            {
                m_cupsEventFinalizeWindow = CreateNewWindow<CupsEventFinalizeWindow>(ApplicationContainer.Instance.GlobalConst.UICups_EventFinalizeWindowPath);
            }
            DisplayWindow(m_cupsEventFinalizeWindow);
        }

        private void OnExit()
        {
        }

        /// <summary>
        /// Removing the panel from the list means its next show re-runs any Initialize tied to list
        /// insertion. If the in-game panel is still listed it is shown again; when the in-game
        /// panel itself was closed, it has just been removed, so it stays hidden.
        /// </summary>
        private void ClosePanel(IPanel panel)
        {
            panel.Close();
            m_poolPanel.Remove(panel);
            if (m_poolPanel.Contains(m_inGamePanel))
            {
                m_inGamePanel.Show();
            }
        }

        /// <summary>
        /// LoadingScreen and PuzzleLoadingPanel are skipped so they stay visible across a panel
        /// switch; MapFromPuzzleLoadingPanel is not exempt. Nothing is removed from the list.
        /// </summary>
        private void CloseAllPanel()
        {
            foreach (IPanel item in m_poolPanel)
            {
                if (!(item is LoadingScreen) && !(item is PuzzleLoadingPanel))
                {
                    item.Close();
                }
            }
        }

        /// <summary>
        /// Removes before closing, then looks at the new top. If it is modal it is moved to the
        /// front and the method returns early, leaving the blocker on and the in-game elements
        /// where they are. Example: with [A (modal), B], closing B brings A forward and stops.
        /// Otherwise the in-game elements slide back when requested and the blocker hides, even if
        /// non-modal windows remain.
        /// </summary>
        private void CloseWindow(IWindow window, bool isShowPanel)
        {
            m_poolWindow.Remove(window);
            window.Close();
            if (m_poolWindow.Count > 0 && m_poolWindow[m_poolWindow.Count - 1].IsModal)
            {
                m_poolWindow[m_poolWindow.Count - 1].transform.SetAsLastSibling();
                return;
            }
            if (m_inGamePanel != null && isShowPanel)
            {
                m_eventHolder.IngamePanelElementsMove(isHide: false);
            }
            m_windowBlockPanel.SetActive(value: false);
        }

        /// <summary>
        /// With isRemoveFromPool the window is removed, Dispose runs before Close, and the new last
        /// window is reactivated, shown again and moved to the front; with [Shop, Reward], closing
        /// Reward re-shows Shop. Without it the GameObject is only deactivated and stays listed, so
        /// the blocker stays on and IsWindowOpened still reports it.
        /// </summary>
        private void CloseWindow(IBaseWindow window, bool isRemoveFromPool, bool isShowPanel)
        {
            if (isRemoveFromPool)
            {
                m_poolWindowNew.Remove(window);
                window.Dispose();
                window.Close();
                if (m_poolWindowNew.Count > 0)
                {
                    ((MonoBehaviour)(object)m_poolWindowNew[m_poolWindowNew.Count - 1]).gameObject.SetActive(value: true);
                    m_poolWindowNew[m_poolWindowNew.Count - 1].Show();
                    ((MonoBehaviour)(object)m_poolWindowNew[m_poolWindowNew.Count - 1]).transform.SetAsLastSibling();
                }
            }
            else
            {
                ((MonoBehaviour)(object)window).gameObject.SetActive(value: false);
            }
            // Only when no newer-style window remains do the in-game elements slide back (unless a
            // popup sequence is running) and the blocker hide; legacy windows are not considered.
            if (m_poolWindowNew.Count == 0)
            {
                if (isShowPanel && !ApplicationContainer.Instance.PopupQueueController.IsPopupSequenceActive)
                {
                    m_eventHolder.IngamePanelElementsMove(isHide: false);
                }
                m_windowBlockPanel.SetActive(value: false);
            }
            // The camera-input check runs on every close, in both branches.
            ApplicationContainer.Instance.EventHolder.OnCheckSBCameraInputAvailability();
        }

        /// <summary>
        /// Closes everything in both lists, clears them and hides the blocker; the in-game elements
        /// are not slid back here.
        /// </summary>
        private void CloswAllWindow()
        {
            foreach (IWindow item in m_poolWindow)
            {
                item.Close();
            }
            foreach (IBaseWindow item2 in m_poolWindowNew)
            {
                item2.Close();
            }
            m_poolWindow.Clear();
            m_poolWindowNew.Clear();
            m_windowBlockPanel.SetActive(value: false);
        }

        /// <summary>
        /// A modal window gets the blocker moved to the front first and then itself, giving [...,
        /// blocker, window]; a non-modal window only moves itself. If the legacy list is empty the
        /// blocker is turned off again, even for a modal window just raised.
        /// </summary>
        private void ChangeStateWindows(IWindow window)
        {
            if (window.IsModal)
            {
                m_windowBlockPanel.SetActive(value: true);
                m_windowBlockPanel.transform.SetAsLastSibling();
            }
            window.transform.SetAsLastSibling();
            if (m_poolWindow.Count == 0)
            {
                m_windowBlockPanel.SetActive(value: false);
            }
            ApplicationContainer.Instance.EventHolder.OnCheckSBCameraInputAvailability();
        }

        /// <summary>
        /// The camera-input check runs first on every call. An empty list hides the blocker. With
        /// windows listed but a null lastWindow or one that is not a BaseWindow, neither the
        /// blocker nor sibling order changes.
        /// </summary>
        private void ChangeWindowFadeState(IBaseWindow lastWindow = null)
        {
            ApplicationContainer.Instance.EventHolder.OnCheckSBCameraInputAvailability();
            if (m_poolWindowNew.Count == 0)
            {
                m_windowBlockPanel.SetActive(value: false);
                return;
            }
            BaseWindow baseWindow = lastWindow as BaseWindow;
            if (!(baseWindow == null))
            {
                m_windowBlockPanel.SetActive(value: true);
                m_windowBlockPanel.transform.SetAsLastSibling();
                baseWindow.transform.SetAsLastSibling();
            }
        }

        /// <summary>
        /// Displayed only when the menu does not exist yet or is inactive in the hierarchy, so
        /// repeated menu-button events while it is open do nothing.
        /// </summary>
        private void ShowIngameLevelMenu()
        {
            if (m_ingameLevelMenu == null || !m_ingameLevelMenu.gameObject.activeInHierarchy)
            {
                if (m_ingameLevelMenu == null)
                {
                    m_ingameLevelMenu = CreateNewWindow<IngameMenu>(ApplicationContainer.Instance.GlobalConst.UIInGameMenuWindowPath);
                }
                DisplayWindow(m_ingameLevelMenu);
            }
        }

        /// <summary>
        /// m_starMenuWindow is also the window that the prefab's inspector sets. Showing it always
        /// slides the in-game panel elements out, whether or not a popup sequence is running.
        /// </summary>
        private void ShowStarMenu()
        {
            // Joins the legacy list once and is re-initialized on every show.
            if (!m_poolWindow.Contains(m_starMenuWindow))
            {
                m_poolWindow.Add(m_starMenuWindow);
            }
            m_starMenuWindow.Initialize();
            m_starMenuWindow.Show();
            if (m_inGamePanel != null)
            {
                m_eventHolder.IngamePanelElementsMove(isHide: true);
            }
        }

        /// <summary>
        /// The reward count is stored before the cached puzzle window is shown.
        /// </summary>
        private void ShowPuzzleWindow(int puzzles)
        {
            ApplicationContainer.Instance.RunTimeDataHub.PuzzleWindowRuntimeData.RewardPuzzleCount = puzzles;
            if (m_puzzleWindow == null)
            {
                m_puzzleWindow = CreateNewWindow<PuzzleWindow>(ApplicationContainer.Instance.GlobalConst.UIPuzzleWindowPath);
            }
            DisplayWindow(m_puzzleWindow);
        }

        /// <summary>
        /// Stores whether the shop should open on close and the close callback before showing the
        /// wheel.
        /// </summary>
        private void ShowWOFWindow(bool openShop, Action onClose = null)
        {
            Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData.WheelOfFortuneRuntimeData wheelOfFortuneRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.WheelOfFortuneRuntimeData;
            wheelOfFortuneRuntimeData.OpenShopOnClose = openShop;
            wheelOfFortuneRuntimeData.OnCloseAction = onClose;
            if (m_wofWindow == null)
            {
                m_wofWindow = CreateNewWindow<WheelOfFortuneWindow>(ApplicationContainer.Instance.GlobalConst.UIWheelOfFortuneWindowPath);
            }
            DisplayWindow(m_wofWindow);
        }

        private void ShowChooseAvatarWindow()
        {
            if (m_avatarChoose == null)
            {
                m_avatarChoose = CreateNewWindow<ChooseAvatarWindow>(ApplicationContainer.Instance.GlobalConst.UIChoosAvatarWindowPath);
            }
            DisplayWindow(m_avatarChoose);
        }

        /// <summary>
        /// A step whose WindowType is its zero value shows nothing. Otherwise the panel is
        /// activated before Initialize, the single arrow index is wrapped in a one-element array,
        /// and the ninth argument is always null.
        /// </summary>
        private void ShowTutorialPanel(TutorialStepData tutorialStepData)
        {
            if (tutorialStepData.WindowType != 0)
            {
                m_tutorialPanelUI.gameObject.SetActive(value: true);
                m_tutorialPanelUI.Initialize(tutorialStepData.WindowType, tutorialStepData.Text, tutorialStepData.OnOkButtonClick, tutorialStepData.IsHidPanel, new int[1] { tutorialStepData.IndexArrow }, tutorialStepData.HaveOkButton, tutorialStepData.IsDialog, tutorialStepData.IndexAvatar, null, tutorialStepData.IsSkippable);
            }
        }

        /// <summary>
        /// Deactivating a step restores highlighted objects first, which also hides the tutorial
        /// panel. The sorting order changes only for TUTORIAL_KEY_TRIPPLEWILD at index 3 or higher
        /// and TUTORIAL_KEY_FIRSTLEVEL at exactly index 6: TRIPPLEWILD index 4 sets 10 when active
        /// and 20 when inactive. Other steps leave it unchanged.
        /// </summary>
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            if (!isActive)
            {
                RestoreHighLitedObjects();
            }
            if ((name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD && index >= 3) || (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL && index == 6))
            {
                if (isActive)
                {
                    m_tutorialPanelCanvas.sortingOrder = 10;
                }
                else
                {
                    m_tutorialPanelCanvas.sortingOrder = 20;
                }
            }
        }

        /// <summary>
        /// Hides the tutorial panel, then moves each recorded object back through the parent
        /// setter, which keeps its world position. Destroyed or inactive objects are skipped and
        /// stay where they are, and the list is cleared regardless, so skipped objects are
        /// forgotten. Pairs are restored in order, so an object highlighted twice before a restore
        /// ends under m_highlitedParent.
        /// </summary>
        private void RestoreHighLitedObjects()
        {
            m_tutorialPanelUI.gameObject.SetActive(value: false);
            foreach (KeyValuePair<Transform, Transform> uiHighlitedObject in m_uiHighlitedObjects)
            {
                if (!(uiHighlitedObject.Key == null) && uiHighlitedObject.Key.gameObject.activeSelf)
                {
                    uiHighlitedObject.Key.parent = uiHighlitedObject.Value;
                }
            }
            m_uiHighlitedObjects.Clear();
        }

        /// <summary>
        /// Records each object's current parent before moving it; SetParent keeps world position by
        /// default, so objects do not jump on screen. The list itself must not be null.
        /// </summary>
        private void HighliteObjects(List<Transform> objects)
        {
            foreach (Transform @object in objects)
            {
                m_uiHighlitedObjects.Add(new KeyValuePair<Transform, Transform>(@object, @object.parent));
                @object.SetParent(m_highlitedParent);
            }
        }

        /// <summary>
        /// The close callback goes into ExtraEnergyMessageDataModel before the cached window is
        /// shown.
        /// </summary>
        private void ShowExtraEnergyMessage(Action onClose)
        {
            ApplicationContainer.Instance.RunTimeDataHub.ExtraEnergyMessageDataModel.OnClose = onClose;
            if (m_extraEnergyMessage == null)
            {
                m_extraEnergyMessage = CreateNewWindow<ExtraEnergyMessage>(ApplicationContainer.Instance.GlobalConst.UIExtraEnergyMessageWindowPath);
            }
            DisplayWindow(m_extraEnergyMessage);
        }

        /// <summary>
        /// The bot index and finish callback are stored, and the preview keeps the in-game elements
        /// in place.
        /// </summary>
        private void ShowBotPreviewWindow(int botIndex, Action onFinish)
        {
            ApplicationContainer.Instance.RunTimeDataHub.BotBattlePreviewRuntimeData.BotIndex = botIndex;
            ApplicationContainer.Instance.RunTimeDataHub.BotBattlePreviewRuntimeData.OnFinishAction = onFinish;
            if (m_botPreviewWindow == null)
            {
                m_botPreviewWindow = CreateNewWindow<BotBattlePreviewWindow>(ApplicationContainer.Instance.GlobalConst.UIBotBattlePreviewWindowPath);
            }
            DisplayWindow(m_botPreviewWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// CloseAllPanel is not called, so the puzzle loading panel overlays the current panel, and
        /// CloseAllPanel never closes it later. Initialize runs only at creation. The in-game
        /// elements slide out whether or not a popup sequence is running, and the panel moves to
        /// the front after Show.
        /// </summary>
        private void ShowPuzzleLoadingScreen(Action onMiddle, Action onFinish, bool isOpen, int step)
        {
            if (m_puzzleLoadingPanel == null)
            {
                m_puzzleLoadingPanel = ObjectCreator<PuzzleLoadingPanel>.Create(ApplicationContainer.Instance.GlobalConst.UISPuzzleLoadingPath, m_panel.transform);
                m_puzzleLoadingPanel.Initialize();
            }
            if (!m_poolPanel.Contains(m_puzzleLoadingPanel))
            {
                m_poolPanel.Add(m_puzzleLoadingPanel);
            }
            if (m_inGamePanel != null)
            {
                m_eventHolder.IngamePanelElementsMove(isHide: true);
            }
            m_puzzleLoadingPanel.Show(onMiddle, onFinish, isOpen, step);
            m_puzzleLoadingPanel.transform.SetAsLastSibling();
        }

        /// <summary>
        /// Same overlay pattern as the puzzle loading panel, but CloseAllPanel does close this one,
        /// since only LoadingScreen and PuzzleLoadingPanel are exempt.
        /// </summary>
        private void ShowMapFromPuzzleLoadingScreen()
        {
            if (m_mapLoadingPanel == null)
            {
                m_mapLoadingPanel = ObjectCreator<MapFromPuzzleLoadingPanel>.Create(ApplicationContainer.Instance.GlobalConst.UISMapFromPuzzleLoadingPath, m_panel.transform);
                m_mapLoadingPanel.Initialize();
            }
            if (!m_poolPanel.Contains(m_mapLoadingPanel))
            {
                m_poolPanel.Add(m_mapLoadingPanel);
            }
            if (m_inGamePanel != null)
            {
                m_eventHolder.IngamePanelElementsMove(isHide: true);
            }
            m_mapLoadingPanel.Show();
            m_mapLoadingPanel.transform.SetAsLastSibling();
        }

        /// <summary>
        /// The case index and close callback are stored before the cached window is shown.
        /// </summary>
        private void ShowLocationCompleteWindow(int caseIndex, Action onClose)
        {
            LocationCompleteRuntimeData locationCompleteRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.LocationCompleteRuntimeData;
            locationCompleteRuntimeData.CaseIndex = caseIndex;
            locationCompleteRuntimeData.OnCloseAction = onClose;
            if (m_locationCompleteWindow == null)
            {
                m_locationCompleteWindow = CreateNewWindow<LocationCompleteWindow>(ApplicationContainer.Instance.GlobalConst.UILocationCompleteWindowPath);
            }
            DisplayWindow(m_locationCompleteWindow);
        }

        /// <summary>
        /// Shown without sliding the in-game elements out.
        /// </summary>
        private void ShowLevelHelpWindow(LevelModel levelModel)
        {
            ApplicationContainer.Instance.RunTimeDataHub.LevelHelpRuntimeData.LevelModel = levelModel;
            if (m_levelHelpWindow == null)
            {
                m_levelHelpWindow = CreateNewWindow<LevelHelpWindow>(ApplicationContainer.Instance.GlobalConst.UILevelHelpWindowPath);
            }
            DisplayWindow(m_levelHelpWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// Both callbacks go into LevelExitRuntimeData, and the window keeps the in-game elements
        /// in place.
        /// </summary>
        private void ShowLevelWarningWindow(Action closeAction, Action continueAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.LevelExitRuntimeData.OnCloseAction = closeAction;
            ApplicationContainer.Instance.RunTimeDataHub.LevelExitRuntimeData.OnContinueAction = continueAction;
            if (m_levelExitWarningWindow == null)
            {
                m_levelExitWarningWindow = CreateNewWindow<LevelExitWarningWindow>(ApplicationContainer.Instance.GlobalConst.UILevelExitWarningWindowPath);
            }
            DisplayWindow(m_levelExitWarningWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// Retry and close callbacks are stored in NoWiFiRuntimeData before the cached window is
        /// shown.
        /// </summary>
        private void ShowNoConnectionWindow(Action onRetry, Action onClose)
        {
            Assets.Scripts.UI.Window.NoWiFiWindow.RuntimeData.NoWiFiRuntimeData noWiFiRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.NoWiFiRuntimeData;
            noWiFiRuntimeData.OnRetryAction = onRetry;
            noWiFiRuntimeData.OnCloseAction = onClose;
            if (m_noConnectionWindow == null)
            {
                m_noConnectionWindow = CreateNewWindow<NoWiFiWindow>(ApplicationContainer.Instance.GlobalConst.UINoWiFIWindowPath);
            }
            DisplayWindow(m_noConnectionWindow);
        }

        /// <summary>
        /// The problem type and both callbacks are stored before the cached window is shown.
        /// </summary>
        private void ShowAddressablesProblemWindowWindow(AdressableProblemType problemType, Action onRetry, Action onClose)
        {
            Assets.Scripts.UI.Window.AdressableProblemsWindow.RuntimeData.AddressableProblemsRuntimeData addressableProblemsRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.AddressableProblemsRuntimeData;
            addressableProblemsRuntimeData.ProblemType = problemType;
            addressableProblemsRuntimeData.OnRetryAction = onRetry;
            addressableProblemsRuntimeData.OnCloseAction = onClose;
            if (m_adressableProblemWindow == null)
            {
                m_adressableProblemWindow = CreateNewWindow<AdressableProblemsWindow>(ApplicationContainer.Instance.GlobalConst.UIAddressablesProblemWindowPath);
            }
            DisplayWindow(m_adressableProblemWindow);
        }

        private void ShowPendingWindow()
        {
            if (m_pendingWindow == null)
            {
                m_pendingWindow = CreateNewWindow<PendingWindow>(ApplicationContainer.Instance.GlobalConst.UIPendingWindowPath);
            }
            DisplayWindow(m_pendingWindow);
        }

        private void ShowRateUsWindow(Action onCloseOrTriggered)
        {
            ApplicationContainer.Instance.RunTimeDataHub.RateUsWindowRuntimeData.OnCloseOrTriggeredAction = onCloseOrTriggered;
            if (m_rateUsWindow == null)
            {
                m_rateUsWindow = CreateNewWindow<RateUsWindow>(ApplicationContainer.Instance.GlobalConst.UIRateUsWindowWindowPath);
            }
            DisplayWindow(m_rateUsWindow);
        }

        private void ShowADSUnavailableWindow(Action onClose)
        {
            ApplicationContainer.Instance.RunTimeDataHub.AdsNotReadyRuntimeData.OnCloseAction = onClose;
            if (m_ADSNotReadyWindow == null)
            {
                m_ADSNotReadyWindow = CreateNewWindow<AdsNotReadyPopup>(ApplicationContainer.Instance.GlobalConst.UIAdsNotReadyPopupPath);
            }
            DisplayWindow(m_ADSNotReadyWindow);
        }

        /// <summary>
        /// The failed and cancelled windows each keep the product id on their own model, so showing
        /// one does not overwrite the other.
        /// </summary>
        private void ShowTransactionFailedWindow(string productId)
        {
            ApplicationContainer.Instance.RunTimeDataHub.TransactionFailedRuntimeData.ProductID = productId;
            if (m_transactionFailedWindow == null)
            {
                m_transactionFailedWindow = CreateNewWindow<TransactionFailedWindow>(ApplicationContainer.Instance.GlobalConst.UITransactionFailedWIndowPath);
            }
            DisplayWindow(m_transactionFailedWindow);
        }

        private void ShowTransactionCancelledWindow(string productId)
        {
            ApplicationContainer.Instance.RunTimeDataHub.TransactionCancelledRuntimeData.ProductID = productId;
            if (m_transactionCancelledWindow == null)
            {
                m_transactionCancelledWindow = CreateNewWindow<TransactionCancelledWindow>(ApplicationContainer.Instance.GlobalConst.UITransactionСancelledWIndowPath);
            }
            DisplayWindow(m_transactionCancelledWindow);
        }

        /// <summary>
        /// This uses its own window, created from the starbuilding-end prefab, after clearing the
        /// shared message data model.
        /// </summary>
        private void ShowStarbuildingEndsWindow()
        {
            // These four fields are the same ones ShowMessageDialog writes, so this window and the
            // plain message dialog share one model.
            ApplicationContainer.Instance.RunTimeDataHub.MessageWindowDataModel.Message = null;
            ApplicationContainer.Instance.RunTimeDataHub.MessageWindowDataModel.Header = null;
            ApplicationContainer.Instance.RunTimeDataHub.MessageWindowDataModel.ButtonOk = null;
            ApplicationContainer.Instance.RunTimeDataHub.MessageWindowDataModel.OnOk = null;
            if (m_starbuildingEndsWindow == null)
            {
                m_starbuildingEndsWindow = CreateNewWindow<MessageWindow>(ApplicationContainer.Instance.GlobalConst.UIYStarbuildingEndsWindowWindowPath);
            }
            DisplayWindow(m_starbuildingEndsWindow);
        }

        /// <summary>
        /// Stores the popup type and close callback in RewardPopupRuntimeData before showing.
        /// </summary>
        private void ShowRewardPopup(RewardPopupType popupType, Action onClose)
        {
            RewardPopupRuntimeData rewardPopupRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.RewardPopupRuntimeData;
            rewardPopupRuntimeData.PopupType = popupType;
            rewardPopupRuntimeData.OnCloseAction = onClose;
            if (m_rewardPopupWindow == null)
            {
                m_rewardPopupWindow = CreateNewWindow<RewardPopupWindow>(ApplicationContainer.Instance.GlobalConst.UIRewardPopupWindowPath);
            }
            DisplayWindow(m_rewardPopupWindow);
        }

        /// <summary>
        /// The whole offer list and the callback go into SpecialEventOfferRuntimeData; the ordinary
        /// variant below takes a single offer.
        /// </summary>
        private void ShowSpecialEventOfferWindow(List<Assets.Scripts.System.DataBase.Models.PersonalOffer.OfferModel> offerModels, Action onCloseOrTriggered)
        {
            SpecialEventOfferRuntimeData specialEventOfferRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.SpecialEventOfferRuntimeData;
            specialEventOfferRuntimeData.OfferModels = offerModels;
            specialEventOfferRuntimeData.OnWindowCloseAction = onCloseOrTriggered;
            if (m_specialEventOfferWindow == null)
            {
                m_specialEventOfferWindow = CreateNewWindow<SpecialEventOfferWindow>(ApplicationContainer.Instance.GlobalConst.UIDoubleOfferWindowPath);
            }
            DisplayWindow(m_specialEventOfferWindow);
        }

        private void ShowOrdinaryEventOfferWindow(Assets.Scripts.System.DataBase.Models.PersonalOffer.OfferModel offerModel, Action onCloseOrTriggered)
        {
            OrdinarySpecialOfferRuntimeData ordinarySpecialOfferRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.OrdinarySpecialOfferRuntimeData;
            ordinarySpecialOfferRuntimeData.OfferModel = offerModel;
            ordinarySpecialOfferRuntimeData.OnWindowCloseAction = onCloseOrTriggered;
            if (m_ordinaryOfferWindow == null)
            {
                m_ordinaryOfferWindow = CreateNewWindow<OrdinarySpecialOfferWindow>(ApplicationContainer.Instance.GlobalConst.UIOrdinaryOfferWindowPath);
            }
            DisplayWindow(m_ordinaryOfferWindow);
        }

        /// <summary>
        /// The three account-sync windows take no data and only go through the
        /// create-once-and-display pattern.
        /// </summary>
        private void ShowFacebookSyncWindow()
        {
            if (m_facebookSyncWindow == null)
            {
                m_facebookSyncWindow = CreateNewWindow<FacebookSyncWindow>(ApplicationContainer.Instance.GlobalConst.UIFaceBoockSyncWindowPath);
            }
            DisplayWindow(m_facebookSyncWindow);
        }

        private void ShowFacebookOverrideSyncWindow()
        {
            if (m_facebookOverrideSyncWindow == null)
            {
                m_facebookOverrideSyncWindow = CreateNewWindow<FacebookOverrideSyncWindow>(ApplicationContainer.Instance.GlobalConst.UIFacebookOverrideSyncWindowPath);
            }
            DisplayWindow(m_facebookOverrideSyncWindow);
        }

        private void ShowFacebookAttentionWindow()
        {
            if (m_facebookAttentionWindow == null)
            {
                m_facebookAttentionWindow = CreateNewWindow<FacebookAttentionWindow>(ApplicationContainer.Instance.GlobalConst.UIFaceBookAttentionWindowWindowPath);
            }
            DisplayWindow(m_facebookAttentionWindow);
        }

        /// <summary>
        /// Header, message and both callbacks go into ConfirmMessageWideWindowDataModel before the
        /// cached window is shown.
        /// </summary>
        private void ShowConfirmMessageWideWindow(string headerText, string messageText, Action onOkAction, Action onCancelAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.ConfirmMessageWideWindowDataModel.Header = headerText;
            ApplicationContainer.Instance.RunTimeDataHub.ConfirmMessageWideWindowDataModel.Message = messageText;
            ApplicationContainer.Instance.RunTimeDataHub.ConfirmMessageWideWindowDataModel.ConfirmAction = onOkAction;
            ApplicationContainer.Instance.RunTimeDataHub.ConfirmMessageWideWindowDataModel.CancelAction = onCancelAction;
            if (m_confirmMessageWideWindow == null)
            {
                m_confirmMessageWideWindow = CreateNewWindow<ConfirmMessageWideWindow>(ApplicationContainer.Instance.GlobalConst.UIConfirmMessageWideWindowPath);
            }
            DisplayWindow(m_confirmMessageWideWindow);
        }

        /// <summary>
        /// The arguments are renamed on storage: onOkAction becomes OnLocalSaveAction and
        /// onCancelAction becomes OnSourceAction.
        /// </summary>
        private void ShowDataSourceSelectionWindow(string headerText, string messageText, Action onOkAction, Action onCancelAction)
        {
            DataSourceSelectionRuntimeData dataSourceSelectionRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.DataSourceSelectionRuntimeData;
            dataSourceSelectionRuntimeData.HeaderText = headerText;
            dataSourceSelectionRuntimeData.MessageText = messageText;
            dataSourceSelectionRuntimeData.OnLocalSaveAction = onOkAction;
            dataSourceSelectionRuntimeData.OnSourceAction = onCancelAction;
            if (m_dataSourceSelectionWindow == null)
            {
                m_dataSourceSelectionWindow = CreateNewWindow<DataSourceSelectionWindow>(ApplicationContainer.Instance.GlobalConst.UIDataSourceSelectionWindowPath);
            }
            DisplayWindow(m_dataSourceSelectionWindow);
        }

        /// <summary>
        /// Only the header and message are stored; no callbacks are passed for this window.
        /// </summary>
        private void ShowDataUploadToCloudWindow(string headerText, string messageText)
        {
            DataUploadToCloudRuntimeData dataUploadToCloudRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.DataUploadToCloudRuntimeData;
            dataUploadToCloudRuntimeData.HeaderText = headerText;
            dataUploadToCloudRuntimeData.MessageText = messageText;
            if (m_dataUploadToCloudWindow == null)
            {
                m_dataUploadToCloudWindow = CreateNewWindow<DataUploadToCloudWindow>(ApplicationContainer.Instance.GlobalConst.UIDataUploadToCloudWindowPath);
            }
            DisplayWindow(m_dataUploadToCloudWindow);
        }

        /// <summary>
        /// Shown without sliding the in-game elements out.
        /// </summary>
        private void ShowCrownCollectCoreLoopWindow()
        {
            if (m_crownCollectCoreLoopWindow == null)
            {
                m_crownCollectCoreLoopWindow = CreateNewWindow<CrownCollectionCoreLoopWindow>(ApplicationContainer.Instance.GlobalConst.UICrownCoreLoopWindowPath);
            }
            DisplayWindow(m_crownCollectCoreLoopWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// The close callback is stored in BeginnerOfferRuntimeData before showing.
        /// </summary>
        private void ShowBeginnerOfferWindow(Action onWindowClosedOrTriggered)
        {
            ApplicationContainer.Instance.RunTimeDataHub.BeginnerOfferRuntimeData.OnWindowCloseAction = onWindowClosedOrTriggered;
            if (m_beginnerOfferWindow == null)
            {
                m_beginnerOfferWindow = CreateNewWindow<BeginnerOfferWindow>(ApplicationContainer.Instance.GlobalConst.UIBeginnerOfferWindowPath);
            }
            DisplayWindow(m_beginnerOfferWindow);
        }

        /// <summary>
        /// Initialize runs again after the data is stored, so on the first show it runs twice, once
        /// inside CreateNewWindow; the second run sees the new BuildInfo.
        /// </summary>
        private void ShowBuildInfoWindow(BuildInfoModel buildInfo, Action onWindowClosedOrTriggered)
        {
            ApplicationContainer.Instance.RunTimeDataHub.BuildInfoWindowDataModel.BuildInfo = buildInfo;
            ApplicationContainer.Instance.RunTimeDataHub.BuildInfoWindowDataModel.OnWindowClosed = onWindowClosedOrTriggered;
            if (m_buildInfoWindow == null)
            {
                m_buildInfoWindow = CreateNewWindow<BuildInfoWindow>(ApplicationContainer.Instance.GlobalConst.UIBuldInfoWindowPath);
            }
            m_buildInfoWindow.Initialize();
            DisplayWindow(m_buildInfoWindow);
        }

        /// <summary>
        /// Construct runs only at creation. The panel stays in the panel list, so CloseAllPanel
        /// closes it and ClosePanel can remove it.
        /// </summary>
        private void ShowSwipevisuals(float offset, Vector2 point, bool isInner)
        {
            if (m_swipeVisualsPanel == null)
            {
                m_swipeVisualsPanel = ObjectCreator<global::UI.Panel.SwipeVisualsPanel.SwipeVisuals>.Create(ApplicationContainer.Instance.GlobalConst.UILoadingSwipeVisualsPath, m_panel.transform);
                m_swipeVisualsPanel.Construct();
            }
            if (!m_poolPanel.Contains(m_swipeVisualsPanel))
            {
                m_poolPanel.Add(m_swipeVisualsPanel);
            }
            m_swipeVisualsPanel.Show(offset, point, isInner);
        }

        /// <summary>
        /// Toggles the raycast blocker directly; no list or window state is involved.
        /// </summary>
        private void SetRaycastBlockerActivity(bool value)
        {
            m_raycastBlocker.SetActive(value);
        }

        /// <summary>
        /// Shown without sliding the in-game elements out.
        /// </summary>
        private void ShowPreLevelBoostAcquireWindow(Action onCloseAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.PreLevelRunTimeData.OnWindowCloseAction = onCloseAction;
            if (m_preLevelBoosterAcquireWindow == null)
            {
                m_preLevelBoosterAcquireWindow = CreateNewWindow<PreLevelBoostAcquireWindow>(ApplicationContainer.Instance.GlobalConst.UIPreLevelBoostAcquireWindowPath);
            }
            DisplayWindow(m_preLevelBoosterAcquireWindow, shouldHideSidePanels: false);
        }

        /// <summary>
        /// The extra star and extra crystal windows take no data and use the plain
        /// create-once-and-display pattern.
        /// </summary>
        private void ShowExtraStarWindow()
        {
            if (m_levelCompleteExtraStarWindow == null)
            {
                m_levelCompleteExtraStarWindow = CreateNewWindow<Assets.Scripts.UI.Window.LCExtraStarWindow.ExtraStarWindow>(ApplicationContainer.Instance.GlobalConst.UIExtraStarWindowPath);
            }
            DisplayWindow(m_levelCompleteExtraStarWindow);
        }

        private void ShowExtraCrystalWindow()
        {
            if (m_levelCompleteExtraCrystalWindow == null)
            {
                m_levelCompleteExtraCrystalWindow = CreateNewWindow<Assets.Scripts.UI.Window.LCExtraCrystalWindow.ExtraCrystalWindow>(ApplicationContainer.Instance.GlobalConst.UIExtraCrystalWindowPath);
            }
            DisplayWindow(m_levelCompleteExtraCrystalWindow);
        }

        /// <summary>
        /// Construct runs only when the window is first created. Initialize receives currentBoosters
        /// on every show.
        /// </summary>
        private void ShowLevelBoosterAcquireWindow(List<AnimatedAcquireBoosterModel> currentBoosters, bool needShowFadePanel = true)
        {
            if (m_levelBoostersAcquireWindow == null)
            {
                m_levelBoostersAcquireWindow = Object.Instantiate(m_levelBoostersAcquireWindowPrefab, m_window.transform).GetComponent<LevelBoostersAcquireWindow>();
                m_levelBoostersAcquireWindow.Construct();
            }
            // Initialize receives the booster list before the window joins the legacy list and
            // before Show.
            m_levelBoostersAcquireWindow.Initialize(currentBoosters);
            if (!m_poolWindow.Contains(m_levelBoostersAcquireWindow))
            {
                m_poolWindow.Add(m_levelBoostersAcquireWindow);
            }
            // The fade flag is passed to the window's own Show; this class does not touch its
            // blocking panel for this window.
            m_levelBoostersAcquireWindow.Show(needShowFadePanel);
        }

        /// <summary>
        /// The arguments are stored under different names: currentBoosterCount becomes
        /// RemovedBoosterCount and refundCrystalMult becomes CrystalDifferenceMultiplicator.
        /// </summary>
        private void ShowRemoveBoosterWindow(string localizedBoosterName, string boosterImageName, int currentBoosterCount, int refundCrystalMult)
        {
            BoosterRemoveRuntimeData boosterRemoveRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.BoosterRemoveRuntimeData;
            boosterRemoveRuntimeData.BoosterImageName = boosterImageName;
            boosterRemoveRuntimeData.LocalizedBoosterName = localizedBoosterName;
            boosterRemoveRuntimeData.RemovedBoosterCount = currentBoosterCount;
            boosterRemoveRuntimeData.CrystalDifferenceMultiplicator = refundCrystalMult;
            if (m_boosterRemoveWindow == null)
            {
                m_boosterRemoveWindow = CreateNewWindow<BoosterRemoveWindow>(ApplicationContainer.Instance.GlobalConst.UIBoosterRemoveWindowPath);
            }
            DisplayWindow(m_boosterRemoveWindow);
        }

        /// <summary>
        /// Stores the install-button callback before the cached warning window is shown.
        /// </summary>
        private void ShowAutoUpdateWarningWindow(Action onButtonClickAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.AutoUpdateWarningRuntimeData.OnInstallButtonClick = onButtonClickAction;
            if (m_autoUpdateWarningWindow == null)
            {
                m_autoUpdateWarningWindow = CreateNewWindow<AutoUpdateWarningWindow>(ApplicationContainer.Instance.GlobalConst.UIAutoUpdateWarningWindowPath);
            }
            DisplayWindow(m_autoUpdateWarningWindow);
        }

        /// <summary>
        /// Stores the claim callback and the energy duration in minutes before showing.
        /// </summary>
        private void ShowAutoUpdateConfirmWindow(int rewardedEnergyValueInMinutes, Action onButtonClickAction)
        {
            AutoUpdateConfirmRuntimeData autoUpdateConfirmRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.AutoUpdateConfirmRuntimeData;
            autoUpdateConfirmRuntimeData.OnClaimButtonClickAction = onButtonClickAction;
            autoUpdateConfirmRuntimeData.RewardedEnergyDurationInMinutes = rewardedEnergyValueInMinutes;
            if (m_autoUpdateConfirmWindow == null)
            {
                m_autoUpdateConfirmWindow = CreateNewWindow<AutoUpdateConfirmWindow>(ApplicationContainer.Instance.GlobalConst.UIAutoUpdateConfirmWindowPath);
            }
            DisplayWindow(m_autoUpdateConfirmWindow);
        }

        /// <summary>
        /// Copies the five applied-booster flags and the level data into the shared model before
        /// the window is shown.
        /// </summary>
        private void ShowLoseLevelAdPlacementWindow(bool hasAppliedExtraTime, bool hasAppliedExtraMatches, bool hasAppliedWildCard, bool hasAppliedLineHint, bool hasAppliedTimeFreeze, LevelDataModel levelDataModel)
        {
            Assets.Scripts.UI.Window.LoseLevelAdPlacement.RuntimeData.LoseLevelAdPlacementRuntimeData loseLevelAdPlacementRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.LoseLevelAdPlacementRuntimeData;
            loseLevelAdPlacementRuntimeData.HasAppliedTime = hasAppliedExtraTime;
            loseLevelAdPlacementRuntimeData.HasAppliedExtraMatches = hasAppliedExtraMatches;
            loseLevelAdPlacementRuntimeData.HasAppliedWildCard = hasAppliedWildCard;
            loseLevelAdPlacementRuntimeData.HasAppliedLineHint = hasAppliedLineHint;
            loseLevelAdPlacementRuntimeData.HasAppliedTimeFreeze = hasAppliedTimeFreeze;
            loseLevelAdPlacementRuntimeData.LevelDataModel = levelDataModel;
            if (m_loseLevelAdPlacementWindow == null)
            {
                m_loseLevelAdPlacementWindow = CreateNewWindow<LoseLevelAdPlacementWindow>(ApplicationContainer.Instance.GlobalConst.UILoseLevelAdPlacementWindowPath);
            }
            DisplayWindow(m_loseLevelAdPlacementWindow);
        }

        /// <summary>
        /// The feature flag picks the old or new window, each with its own model and field. The pad
        /// layout is used when AspectRatio is at or below ASPECT_RATIO_16X10, but the prefab
        /// applies only when a window is first created; once built with the pad layout, later calls
        /// reuse it whatever the ratio.
        /// </summary>
        private void ShowRoyalClubWindow(Action onWindowClosedOrTriggered)
        {
            bool useOldRoyalClub = !ApplicationContainer.Instance.FeatureConfigManager.Config.RoyalClubNewOfferEnabled;
            bool isPadScreen = ApplicationContainer.Instance.AspectRatio <= ApplicationContainer.Instance.GlobalConst.ASPECT_RATIO_16X10;
            if (useOldRoyalClub)
            {
                ApplicationContainer.Instance.RunTimeDataHub.OldRoyalClubRuntimeData.OnWindowCloseAction = onWindowClosedOrTriggered;
                string prefab = (isPadScreen ? ApplicationContainer.Instance.GlobalConst.UIOldRoyalClubWindowPadPath : ApplicationContainer.Instance.GlobalConst.UIOldRoyalClubWindowPhonePath);
                if (m_oldRoyalClubWindow == null)
                {
                    m_oldRoyalClubWindow = CreateNewWindow<OldRoyalClubWindow>(prefab);
                }
                DisplayWindow(m_oldRoyalClubWindow);
            }
            else
            {
                ApplicationContainer.Instance.RunTimeDataHub.RoyalClubRuntimeData.OnWindowCloseAction = onWindowClosedOrTriggered;
                string prefab = (isPadScreen ? ApplicationContainer.Instance.GlobalConst.UIRoyalClubWindowPadPath : ApplicationContainer.Instance.GlobalConst.UIRoyalClubWindowPhonePath);
                if (m_royalClubWindow == null)
                {
                    m_royalClubWindow = CreateNewWindow<RoyalClubWindow>(prefab);
                }
                DisplayWindow(m_royalClubWindow);
            }
        }

        /// <summary>
        /// The callback is stored and the path read each call, though the path is used only on
        /// first creation.
        /// </summary>
        private void ShowRoyalClubBigShopWindow(Action onCloseAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.RoyalClubBigShopRuntimeData.OnCloseAction = onCloseAction;
            string uIRoyalClubBigShopWindowPath = ApplicationContainer.Instance.GlobalConst.UIRoyalClubBigShopWindowPath;
            if (m_royalClubBigShopWindow == null)
            {
                m_royalClubBigShopWindow = CreateNewWindow<RoyalClubBigShopWindow>(uIRoyalClubBigShopWindowPath);
            }
            DisplayWindow(m_royalClubBigShopWindow);
        }

        private void ShowRoyalClubCoreLoopWindow()
        {
            string uIRoyalClubCoreLoopWindowPath = ApplicationContainer.Instance.GlobalConst.UIRoyalClubCoreLoopWindowPath;
            if (m_royalClubCoreloopWindow == null)
            {
                m_royalClubCoreloopWindow = CreateNewWindow<RoyalClubCoreLoopWindow>(uIRoyalClubCoreLoopWindowPath);
            }
            DisplayWindow(m_royalClubCoreloopWindow);
        }

        /// <summary>
        /// The reward flag, crown count and callback are stored before the cached window is shown.
        /// </summary>
        private void ShowRoyalClubPurchasedWindow(bool isUnlimReward, int rewardedCrownCount, Action onWindowClosedOrTriggered)
        {
            Assets.Scripts.UI.Window.RoyalClubPurchased.RuntimeData.RoyalClubPurchasedRuntimeData royalClubPurchasedRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.RoyalClubPurchasedRuntimeData;
            royalClubPurchasedRuntimeData.IsUnlimReward = isUnlimReward;
            royalClubPurchasedRuntimeData.RewardCrownCount = rewardedCrownCount;
            royalClubPurchasedRuntimeData.OnWindowClosedAction = onWindowClosedOrTriggered;
            string uIRoyalClubPurchasedWindowPath = ApplicationContainer.Instance.GlobalConst.UIRoyalClubPurchasedWindowPath;
            if (m_royalClubPurchasedWindow == null)
            {
                m_royalClubPurchasedWindow = CreateNewWindow<RoyalClubPurchasedWindow>(uIRoyalClubPurchasedWindowPath);
            }
            DisplayWindow(m_royalClubPurchasedWindow);
        }

        /// <summary>
        /// IsIpad chooses the square or wide prefab, which again applies only the first time the
        /// window is created.
        /// </summary>
        private void ShowRoyalClubPurchasedSteamWindow(Action onWindowClosedOrTriggered)
        {
            ApplicationContainer.Instance.RunTimeDataHub.RoyalClubPurchasedSteamRuntimeData.OnWindowClosedAction = onWindowClosedOrTriggered;
            string prefab = (ApplicationContainer.Instance.IsIpad ? ApplicationContainer.Instance.GlobalConst.UIRoyalClubPurchasedSteamWindowSquarePath : ApplicationContainer.Instance.GlobalConst.UIRoyalClubPurchasedSteamWindowWidePath);
            if (m_royalClubPurchasedSteamWindow == null)
            {
                m_royalClubPurchasedSteamWindow = CreateNewWindow<Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.RoyalClubPurchaseSteamWindow>(prefab);
            }
            DisplayWindow(m_royalClubPurchasedSteamWindow);
        }

        /// <summary>
        /// Entry type and callback are stored; the square or wide prefab choice applies only at
        /// first creation.
        /// </summary>
        private void ShowRoyalClubSteamWindow(RoyalSteamWindowEntryType entryType, Action onWindowClosedOrTriggered)
        {
            Assets.Scripts.UI.Window.RoyalClubSteam.RuntimeData.RoyalClubSteamRuntimeData royalClubSteamRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.RoyalClubSteamRuntimeData;
            royalClubSteamRuntimeData.EntryType = entryType;
            royalClubSteamRuntimeData.OnCloseAction = onWindowClosedOrTriggered;
            string prefab = (ApplicationContainer.Instance.IsIpad ? ApplicationContainer.Instance.GlobalConst.UIRoyalClubSteamSquarePath : ApplicationContainer.Instance.GlobalConst.UIRoyalClubSteamWidePath);
            if (m_royalClubSteamWindow == null)
            {
                m_royalClubSteamWindow = CreateNewWindow<Assets.Scripts.UI.Window.RoyalClubSteam.RoyalClubSteamWindow>(prefab);
            }
            DisplayWindow(m_royalClubSteamWindow);
        }

        /// <summary>
        /// Stores the show type, callback and shop flag before the cached offer window is shown.
        /// </summary>
        private void ShowFirstPurchaseOfferWindow(FirstPurchaseOfferShowType showType, bool isOpenedFromShop, Action onCloseAction)
        {
            FirstPurchaseOfferRuntimeData firstPurchaseOfferRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.FirstPurchaseOfferRuntimeData;
            firstPurchaseOfferRuntimeData.ShowType = showType;
            firstPurchaseOfferRuntimeData.OnCloseWindowAction = onCloseAction;
            firstPurchaseOfferRuntimeData.IsOpenedFromShop = isOpenedFromShop;
            if (m_FirstPurchaseOfferWindow == null)
            {
                m_FirstPurchaseOfferWindow = CreateNewWindow<Assets.Scripts.UI.Window.FirstPurchaseOffer.FirstPurchaseOfferWindow>(ApplicationContainer.Instance.GlobalConst.UIFirstPurchaseOfferWindowPath);
            }
            DisplayWindow(m_FirstPurchaseOfferWindow);
        }

        /// <summary>
        /// Writes the same preview model as ShowLevelPreview, with IsCupLevel set to true and the
        /// cycled preview window shown instead.
        /// </summary>
        private void ShowCycledLevelPreview(LevelModel levelModel, List<NonConsumableLevelBoostType> preSelectedBoosters, int bonuseIndex)
        {
            LevelPreviewWindowRuntimeData levelPreviewWindowRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.LevelPreviewWindowRuntimeData;
            levelPreviewWindowRuntimeData.OriginalLevelModel = levelModel;
            levelPreviewWindowRuntimeData.PreSelectedBoosters = preSelectedBoosters;
            levelPreviewWindowRuntimeData.BonusIndex = bonuseIndex;
            levelPreviewWindowRuntimeData.IsCupLevel = true;
            if (m_cycledLevelPreview == null)
            {
                m_cycledLevelPreview = CreateNewWindow<CycledLevelPreviewWindow>(ApplicationContainer.Instance.GlobalConst.UICycledLevelPreviewWindowPath);
            }
            DisplayWindow(m_cycledLevelPreview);
        }

        /// <summary>
        /// Stores the callback and the map-reward flag before the popup is shown.
        /// </summary>
        private void ShowWaterFallPopup(Action onCloseAction, bool hasApplierRewardFromMap)
        {
            WaterFallPopupRuntimeData waterFallPopupRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.WaterFallPopupRuntimeData;
            waterFallPopupRuntimeData.OnCloseAction = onCloseAction;
            waterFallPopupRuntimeData.HasApplierRewardFromMap = hasApplierRewardFromMap;
            if (m_waterFallPopup == null)
            {
                m_waterFallPopup = CreateNewWindow<WaterFallPopup>(ApplicationContainer.Instance.GlobalConst.UIWaterFallPopupPath);
            }
            DisplayWindow(m_waterFallPopup);
        }

        /// <summary>
        /// The daily offer popup, core-loop window and end window each keep their own cached
        /// instance; only the popup and the end window take a callback.
        /// </summary>
        private void ShowDailyOfferPopup(Action onCloseOrTriggerAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.DailyOfferRuntimeData.OnCloseOrTriggerAction = onCloseOrTriggerAction;
            if (m_dailyOfferPopup == null)
            {
                m_dailyOfferPopup = CreateNewWindow<DailyOfferPopup>(ApplicationContainer.Instance.GlobalConst.UIDailyOfferPopupPath);
            }
            DisplayWindow(m_dailyOfferPopup);
        }

        private void ShowDailyOfferCoreLoopPopup()
        {
            if (m_dailyOfferCoreLoopWindow == null)
            {
                m_dailyOfferCoreLoopWindow = CreateNewWindow<DailyOfferCoreLoopWindow>(ApplicationContainer.Instance.GlobalConst.UIDailyOfferCoreLoopPopupPath);
            }
            DisplayWindow(m_dailyOfferCoreLoopWindow);
        }

        private void ShowDailyOfferEndPopup(Action onCloseAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.DailyOfferEndRuntimeData.OnCloseAction = onCloseAction;
            if (m_dailyOfferEndWindow == null)
            {
                m_dailyOfferEndWindow = CreateNewWindow<DailyOfferEndWindow>(ApplicationContainer.Instance.GlobalConst.UIDailyOfferEndWindowPath);
            }
            DisplayWindow(m_dailyOfferEndWindow);
        }

        /// <summary>
        /// The callback goes into TaroOfferPopupRuntimeData before the cached popup is shown.
        /// </summary>
        private void ShowTaroOfferPopup(Action onCloseOrTrigger)
        {
            ApplicationContainer.Instance.RunTimeDataHub.TaroOfferPopupRuntimeData.OnCloseOrTrigger = onCloseOrTrigger;
            if (m_taroOfferPopup == null)
            {
                m_taroOfferPopup = CreateNewWindow<TaroOfferPopup>(ApplicationContainer.Instance.GlobalConst.UITaroOfferPopupPath);
            }
            DisplayWindow(m_taroOfferPopup);
        }

        private void ShowStarterPackOfferPopup(Action onExitAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.StarterPackRuntimeData.OnExitAction = onExitAction;
            if (m_starterPackPopup == null)
            {
                m_starterPackPopup = CreateNewWindow<StarterPackPopup>(ApplicationContainer.Instance.GlobalConst.UIStarterPackOfferPopupPath);
            }
            DisplayWindow(m_starterPackPopup);
        }

        /// <summary>
        /// Both callbacks go into DiscardStarterPackRuntimeData before the cached popup is shown.
        /// </summary>
        private void ShowDiscardStarterPackOfferPopup(Action onWatchAdAction, Action onDiscardAction)
        {
            DiscardStarterPackRuntimeData discardStarterPackRuntimeData = ApplicationContainer.Instance.RunTimeDataHub.DiscardStarterPackRuntimeData;
            discardStarterPackRuntimeData.OnWatchAdAction = onWatchAdAction;
            discardStarterPackRuntimeData.OnDiscardAction = onDiscardAction;
            if (m_discardStarterPackPopup == null)
            {
                m_discardStarterPackPopup = CreateNewWindow<DiscardStarterPackPopup>(ApplicationContainer.Instance.GlobalConst.UIDiscardStarterPackOfferPopupPath);
            }
            DisplayWindow(m_discardStarterPackPopup);
        }

        private void ShowDoubleSbRewardCloudWindow()
        {
            if (m_doubleSbCloudWindow == null)
            {
                m_doubleSbCloudWindow = CreateNewWindow<DoubleSbRewardCloudWindow>(ApplicationContainer.Instance.GlobalConst.UIDoubleSbRewardCloudWindowPath);
            }
            DisplayWindow(m_doubleSbCloudWindow);
        }

        /// <summary>
        /// The close callback is stored in SnakeOfferRuntimeData before the cached popup is shown.
        /// </summary>
        private void ShowSnakeOfferPopup(Action onCloseAction)
        {
            ApplicationContainer.Instance.RunTimeDataHub.SnakeOfferRuntimeData.OnClosePopupAction = onCloseAction;
            if (m_snakeOfferPopup == null)
            {
                m_snakeOfferPopup = CreateNewWindow<SnakeOfferPopup>(ApplicationContainer.Instance.GlobalConst.UISnakeOfferPopupPath);
            }
            DisplayWindow(m_snakeOfferPopup);
        }

        private void ShowNoAdsPopup()
        {
            if (m_noAdPopup == null)
            {
                m_noAdPopup = CreateNewWindow<NoAdPlacementPopup>(ApplicationContainer.Instance.GlobalConst.UINoAdPlacementPopup);
            }
            DisplayWindow(m_noAdPopup);
        }

        /// <summary>
        /// The close callback is stored in FreeCrystalRuntimeData and the window is created once,
        /// then reused on later calls.
        /// </summary>
        private void ShowFreeCrystalWindow(Action onClose)
        {
            ApplicationContainer.Instance.RunTimeDataHub.FreeCrystalRuntimeData.OnCloseAction = onClose;
            if (_freeCrystalWindow == null)
            {
                _freeCrystalWindow = CreateNewWindow<FreeCrystalWindow>(ApplicationContainer.Instance.GlobalConst.UIFreeCrystalWindowPath);
            }
            DisplayWindow(_freeCrystalWindow);
        }
    }
}
