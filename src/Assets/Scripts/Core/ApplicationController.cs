/*
 * Drives which scene is loaded (map, level, puzzle or star building) and tracks play time, pause,
 * network state and first-launch bookkeeping. Initialize subscribes handlers to the shared event
 * holder, and those handlers do the scene switching. Each switch runs UnloadCurrentScene, which
 * adds the elapsed time to the stored counters before unloading whatever m_currentScene names.
 * After loading, the handler records the new scene in m_currentScene. The time counters live in
 * the GameState store and grow from two "last captured" markers, which focus changes, scene
 * switches, quit and forced-capture events advance. The network check first reads the platform
 * reachability flag and then confirms with a ping that times out after one second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement;
using UI.Panel.InGamePanel;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Core
{
    public class ApplicationController : MonoBehaviour
    {
        /// <summary>
        /// Zenject factory, so instances are created through the container and receive their
        /// dependencies via Construct.
        /// </summary>
        public class ApplicationControllerFactory : PlaceholderFactory<ApplicationController>
        {
        }

        private bool m_isPlaying;
        private int m_currentLevel;
        private bool m_isGamePaused;
        private bool m_isBonus;
        private int m_levelNumber;
        private bool m_isCycledLevel;
        private LevelModel m_currentLevelModel;
        /// <summary>
        /// Index of the bonus level; nothing in this class writes it, so it keeps the default 0
        /// unless set elsewhere.
        /// </summary>
        private int m_indexBonoosLevel;
        private List<NonConsumableLevelBoostType> m_boosts;
        /// <summary>
        /// Starts as None so the first UnloadCurrentScene has nothing to unload.
        /// </summary>
        private SceneLoaded m_currentScene = SceneLoaded.None;

        /// <summary>
        /// Running 120-second ad-pause coroutine, or null when none is pending; SetPause uses the
        /// null check to know whether to stop it.
        /// </summary>
        private Coroutine m_timerADS;
        private bool m_isShowADS;
        private bool m_internetAvailable;
        /// <summary>
        /// Marker for CaptureTime: the seconds between this instant and the next capture are added
        /// to the session and offer counters, then the marker moves to now.
        /// </summary>
        private DateTime m_capturedTime;
        /// <summary>
        /// Separate marker for CaptureTimeToNext, which feeds only the idle-time counter, so the
        /// two sums can advance on different schedules.
        /// </summary>
        private DateTime m_capturedTimeToNext;

        private DataBaseHolder m_dataBaseHolder;
        private LoadLevelDataModel m_loadLevelDataModel;

        /// <summary>
        /// Guard so the PlayFab initialization event is raised only once while the connection stays
        /// up; IsNetworkReachable clears it when the network drops.
        /// </summary>
        private bool m_isPlayFabInitialized = false;
        private UnlimBoostHub m_unlimBoostHub;
        private UIController m_uiController;
        private IResourceService m_resourceService;

        private Coroutine m_ping;

        public bool IsPlaying
        {
            get { return m_isPlaying; }
            set { m_isPlaying = value; }
        }

        public int CurrentLevel
        {
            get { return m_currentLevel; }
            set { m_currentLevel = value; }
        }

        public bool IsGamePaused
        {
            get { return m_isGamePaused; }
        }

        public int LevelNumber
        {
            get { return m_levelNumber; }
        }

        public LevelModel CurrentLevelModel
        {
            get { return m_currentLevelModel; }
        }

        public bool IsBonus
        {
            get { return m_isBonus; }
        }

        public int BonusLevelIndex
        {
            get { return m_indexBonoosLevel; }
        }

        public bool IsCycledLevel
        {
            get { return m_isCycledLevel; }
        }

        public List<NonConsumableLevelBoostType> Boosts
        {
            get { return m_boosts; }
        }

        public SceneLoaded CurrentScene => m_currentScene;

        /// <summary>
        /// Called by Zenject on injection; it must run before Initialize, which relies on
        /// m_resourceService and m_uiController.
        /// </summary>
        [Inject]
        private void Construct(DataBaseHolder dataBaseHolder, LoadLevelDataModel loadLevelDataModel,
            UnlimBoostHub unlimBoostHub, UIController uiController, IResourceService resourceService)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_loadLevelDataModel = loadLevelDataModel;
            m_unlimBoostHub = unlimBoostHub;
            m_uiController = uiController;
            m_resourceService = resourceService;
        }

        /// <summary>
        /// Entry point after injection. Reachability is checked before anything else, so
        /// m_internetAvailable and the PlayFab trigger are set before the start panel opens.
        /// </summary>
        public void Initialize()
        {
            IsNetworkReachable();
            InitOfflineTime();

            // Both markers are reset only after InitOfflineTime, so time from before launch is not
            // counted a second time by the first capture.
            m_capturedTime = DateTime.UtcNow;
            m_capturedTimeToNext = DateTime.UtcNow;

            InitEvents();
            m_resourceService.PreLoad();
            m_uiController.InitStartPanel();
        }

        /// <summary>
        /// Wires the scene, pause and time-capture handlers to the global event holder. Unlimited
        /// boosts initialize only once network time is known, via the NTP date's OnTimeInitialized.
        /// </summary>
        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnStarBuildingOpenEvent += InitStarBuilding;
            ApplicationContainer.Instance.EventHolder.OnExitToMapEvent += InitMap;
            ApplicationContainer.Instance.EventHolder.OnPuzzleButtonClickEvent += InitPuzzle;
            ApplicationContainer.Instance.EventHolder.OnUnloadLevelEvent += UnloadLevel;
            ApplicationContainer.Instance.EventHolder.OnLoadMainSceneCompleteEvent += FirstEnterGame;
            ApplicationContainer.Instance.EventHolder.OnSetGamePausedEvent += SetPause;
            ApplicationContainer.Instance.EventHolder.OnLevelLoadEvent += LoadLevel;
            ApplicationContainer.Instance.EventHolder.OnForceCaptureTimeEvent += CaptureTime;
            ApplicationContainer.Instance.EventHolder.OnForceCaptureTimeNextEvent += CaptureTimeToNext;
            ApplicationContainer.Instance.NTPDate.OnTimeInitialized += InitUnlimBoosts;
        }

        /// <summary>
        /// Returns to the map in one of three ways: the door-style puzzle panel with the map load
        /// as its callback, a plain loading screen followed by an immediate load, or a direct load
        /// with no screen.
        /// </summary>
        private void InitMap(bool useDoorAnim, int chapter, bool useLoadingScreen = true)
        {
            ApplicationContainer.Instance.UIController.CloseTips();
            if (useDoorAnim)
            {
                // The last argument is the distance from the current puzzle index to the requested
                // chapter; for example, index 5 and chapter 3 pass 2.
                ApplicationContainer.Instance.EventHolder.ShowLoadingPuzzlePanel(
                    () => { LoalingMapScene(); },
                    null,
                    false,
                    ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() - chapter);

                return;
            }

            if (useLoadingScreen)
            {
                ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(null);
                LoalingMapScene();
                return;
            }
            
            LoalingMapScene();
        }

        /// <summary>
        /// Unloads the current scene before loading the map, so two content scenes are never loaded
        /// together. Balance analytics run afterwards, on every map load.
        /// </summary>
        private void LoalingMapScene()
        {
            Debug.Log("MapLoad");

            UnloadCurrentScene();
            ApplicationContainer.Instance.LoadMap();
            
            m_currentScene = SceneLoaded.Map;
            SendBalanceAnalyticsIfNeeded();
        }

        /// <summary>
        /// Stores the level parameters before the game scene loads, so that scene can read them
        /// through CurrentLevel, CurrentLevelModel, Boosts and IsCycledLevel. The bonus flag is
        /// cleared because this path loads a regular level.
        /// </summary>
        private void LoadLevel(int levelNumber, LevelModel levelModel, List<NonConsumableLevelBoostType> boost,
            bool isCycledLevel)
        {
            Debug.Log("LevelLoad");

            ApplicationContainer.Instance.UIController.CloseTips();

            m_currentLevel = levelNumber;
            m_isBonus = false;
            m_currentLevelModel = levelModel;
            m_boosts = boost;
            m_isCycledLevel = isCycledLevel;
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(null);
            UnloadCurrentScene();
            ApplicationContainer.Instance.LoadGame();
            m_currentScene = SceneLoaded.Game;
        }

        /// <summary>
        /// Tears down a running level without loading anything in its place. It does nothing if the
        /// current scene is not Game, apart from clearing the cycled-level flag.
        /// </summary>
        private void UnloadLevel()
        {
            m_isCycledLevel = false;
            if (m_currentScene == SceneLoaded.Game)
            {
                ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(null);
                ApplicationContainer.Instance.UnlodGame();
                // Finalizing right away hides the loading screen just shown, because no new scene
                // follows.
                if (ApplicationContainer.Instance.UIController.Loadingscreen != null) {
                    ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(null);
                }
                // Set to None so a later UnloadCurrentScene does not try to unload the game a
                // second time.
                m_currentScene = SceneLoaded.None;
            }
        }

        /// <summary>
        /// A step of 0 skips the animated puzzle panel. Any other step is passed to
        /// ShowLoadingPuzzlePanel, together with the tutorial trigger as its second callback.
        /// </summary>
        private void InitPuzzle(int step)
        {
            ApplicationContainer.Instance.UIController.CloseTips();
            if (step == 0)
            {
                InitPuzzleWithoutAnim();
                return;
            }

            ApplicationContainer.Instance.EventHolder.ShowLoadingPuzzlePanel(() =>
                {
                    LoadingPuzzleScene();
                    ApplicationContainer.Instance.EventHolder.OnSwitchInGamePanelState(InGamePanelStateType
                        .PuzzlePanelState);
                }, ApplicationContainer.Instance.EventHolder.OnShowPuzzleTutorial, true,
                step);
        }

        /// <summary>
        /// Loads the puzzle scene from the loading-screen callback. The panel switch and the
        /// tutorial are queued on FinalizeLoading, so they run only when a loading screen instance
        /// exists.
        /// </summary>
        private void InitPuzzleWithoutAnim()
        {
            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(() => LoadingPuzzleScene());
            if (ApplicationContainer.Instance.UIController.Loadingscreen != null)
            {
                ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(() =>
                {
                    ApplicationContainer.Instance.EventHolder
                        .OnSwitchInGamePanelState(InGamePanelStateType.PuzzlePanelState);
                    ApplicationContainer.Instance.EventHolder.OnShowPuzzleTutorial();
                });
            }
        }

        /// <summary>
        /// Shared by both puzzle entry paths; like the map loader, it unloads first and then
        /// records Pazle as the current scene.
        /// </summary>
        private void LoadingPuzzleScene()
        {
            Debug.Log("Pazle Load");

            UnloadCurrentScene();
            ApplicationContainer.Instance.LoadPazzle();
            m_currentScene = SceneLoaded.Pazle;
        }

        /// <summary>
        /// The scene is unloaded before the optional preload is awaited, so nothing is loaded while
        /// the star building assets stream in. Because the method is async void, the caller's event
        /// dispatch returns at the first await and the rest resumes later.
        /// </summary>
        private async void InitStarBuilding(bool isShowLoadingScreen)
        {
            Debug.Log("SB Load");
            
            ApplicationContainer.Instance.UIController.CloseTips();
            UnloadCurrentScene();
            if (isShowLoadingScreen)
            {
                ApplicationContainer.Instance.EventHolder.ShowLoadingScreen(null);
                await m_resourceService.PreLoadStarBulding();
            }

            // UnloadCurrentScene turns multi-touch off, so it has to be turned back on here, after
            // the unload, for the star building scene.
            Input.multiTouchEnabled = true;
            ApplicationContainer.Instance.LoadStarBuilding();
            if (ApplicationContainer.Instance.UIController.Loadingscreen != null)
            {
                ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(() =>
                {
                   ApplicationContainer.Instance.EventHolder.OnOpenCurrentStarBuildingLocation();
                });
            }
            // Recorded only after the load call, so until the await finishes m_currentScene still
            // names the scene that was just unloaded.
            m_currentScene = SceneLoaded.StarBuilding;
            SwitchSbLocationSaveState(true);
        }

        /// <summary>
        /// Unity's overloaded null check also treats already-destroyed objects as null;
        /// Object.Destroy removes the object at the end of the frame.
        /// </summary>
        private void DestroyObj(GameObject obj)
        {
            if (obj != null)
            {
                Object.Destroy(obj);
            }
        }

        /// <summary>
        /// Runs when the main scene finishes loading. It stamps the first-enter time once, using
        /// NTP time in invariant format, and raises first-open analytics and feature updates when
        /// no profile ID is stored yet.
        /// </summary>
        private void FirstEnterGame()
        {
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst
                .FIRST_ENTER_DATETIME))
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.FIRST_ENTER_DATETIME,
                    ApplicationContainer.Instance.NTPDate.Date.ToString(CultureInfo.InvariantCulture));
            }

            // An empty profile ID is treated as a first launch, and in that case
            // FIRST_ENTER_DATETIME is written again.
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfileID == string.Empty)
            {
                ApplicationContainer.Instance.EventHolder.OnSetActiveMainMenuEffects(false);
                ApplicationContainer.Instance.AnaliticsEventHolder.FirstOpen();
                ApplicationContainer.Instance.FeatureConfigManager.UpdateStates();
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance
                    .GlobalConst.FIRST_OPEN_TRIGGERED, 1);
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance
                    .GlobalConst.FIRST_ENTER_DATETIME, ApplicationContainer.Instance.NTPDate.Date.ToString());
            }

            // Called on every main-scene load, whether or not this is the first launch.
            ApplicationContainer.Instance.AnaliticsEventHolder.SetAdjustSessionCallback();
        }

        /// <summary>
        /// Sets the pause flag and the time scale: 0 while paused, otherwise the in-game TimeScale
        /// inside a level or 1 elsewhere. A pause with isADS set starts a 120-second real-time
        /// timer that later sets m_isShowADS; any other call cancels a pending timer and clears the
        /// flag.
        /// </summary>
        private void SetPause(bool value, bool isADS)
        {
            if (value == true && isADS == true)
            {
                m_isShowADS = false;
                // The timer uses WaitForSecondsRealtime, so it keeps counting even though this
                // same call sets timeScale to 0.
                m_timerADS = StartCoroutine(Timer(120, () =>
                {
                    m_isShowADS = true;
                    m_timerADS = null;
                }));
            }
            else if (m_timerADS != null)
            {
                m_isShowADS = false;
                StopCoroutine(m_timerADS);
                m_timerADS = null;
            }

            if (m_isShowADS == true)
            {
                m_isGamePaused = value;
                Time.timeScale = value == false
                    ? (ApplicationContainer.InGame() ? ApplicationContainer.Instance.TimeScale : 1)
                    : 0f;
            }
            else
            {
                m_isGamePaused = value;
                Time.timeScale = value == false
                    ? (ApplicationContainer.InGame() ? ApplicationContainer.Instance.TimeScale : 1)
                    : 0f;
            }
        }

        private void Update()
        {
            HandleInput();
        }

        /// <summary>
        /// Escape (the Android back button) opens the level menu only inside a level. It is ignored
        /// during a tutorial, while any loading, splash, win or lose screen exists, and while the
        /// lose-ad window is open.
        /// </summary>
        private void HandleInput()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                if (ApplicationContainer.Instance.TutorialController.IsActive)
                {
                    return;
                }

                if (ApplicationContainer.Instance.UIController.Loadingscreen != null ||
                    ApplicationContainer.Instance.UIController.SplashScreen != null ||
                    ApplicationContainer.Instance.UIController.LevelComplete != null ||
                    ApplicationContainer.Instance.UIController.LevelLoseComplete != null)
                {
                    return;
                }

                if (CurrentScene == SceneLoaded.Game)
                {
                    if (ApplicationContainer.Instance.UIController.IsWindowOpened<LoseLevelAdPlacementWindow>())
                    {
                        return;
                    }
                    
                    ApplicationContainer.Instance.EventHolder.OnLevelMenuButtonClick();
                }
            }
        }

        /// <summary>
        /// Losing focus first adds the time since the last marker to the counters and then freezes
        /// the game. Regaining focus moves both markers to now before capturing, so time spent away
        /// adds close to zero.
        /// </summary>
        private void OnApplicationFocus(bool hasFocus)
        {
            ApplicationContainer.Instance.EventHolder.UpdateApplicationFocus(hasFocus);
            if (hasFocus)
            {
                m_capturedTime = DateTime.UtcNow;
                m_capturedTimeToNext = DateTime.UtcNow;
            }
            CaptureTime();
            CaptureTimeToNext();
            // The counters are refreshed after the captures, so they see the updated stored sums.
            ApplicationContainer.Instance.TimersHolder.RefreshCounters();

            if (!hasFocus)
            {
                Time.timeScale = 0;
            }
            else
            {
                // A game paused through SetPause stays frozen after focus returns; only an
                // unpaused game gets its time scale back.
                if (!IsGamePaused)
                {
                    Time.timeScale = ApplicationContainer.InGame() ? ApplicationContainer.Instance.TimeScale : 1;
                    m_capturedTime = DateTime.UtcNow;
                    m_capturedTimeToNext = DateTime.UtcNow;
                }
            }
        }

        /// <summary>
        /// Only the idle counter is captured here; the session counters are last advanced by a
        /// focus or scene change.
        /// </summary>
        private void OnApplicationQuit()
        {
            CaptureTimeToNext();
            CheckEvents();
        }

        /// <summary>
        /// When the app quits mid-level, progress of the first active Flowers or Bags timed event
        /// is reset unless that level counts as won. Other event types and other scenes are left
        /// unchanged.
        /// </summary>
        private void CheckEvents()
        {
            if (m_currentScene != SceneLoaded.Game)
            {
                return;
            }

            GameEventsHub hub = ApplicationContainer.Instance.GameEventsHub;

            if (hub == null)
            {
                return;
            }

            ITimedGameEvent ev = hub.FindFirstActiveTimedEvent();
            if (ev == null)
            {
                return;
            }

            var type = ev.Info.Type;
            switch (type)
            {
                case GameEventType.Flowers:
                    if (!ev.IsWinLevel)
                    {
                        (ev as GameEventFlowers)?.ResetProgress();
                    }
                    break;
                case GameEventType.Bags:
                    if (!ev.IsWinLevel)
                    {
                        (ev as GameEventBags)?.ResetProgress();
                    }
                    break;
            }
        }

        /// <summary>
        /// Calls onComplete in both cases: after the ping finishes or times out, or after 0.1 real
        /// seconds when the device reports no network.
        /// </summary>
        public void TestNetwork(Action onComplete)
        {
            if (IsNetworkReachable())
            {
                PingNetwork(()=>
                {
                    // IsNetworkReachable has already tried initialization, so this call returns at
                    // once unless the flag was cleared in between.
                    CallPlayFabInitialization();
                    onComplete();
                });
            }
            else
            {
                StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.WaitForRealtime(0.1f, onComplete));
            }
        }

        /// <summary>
        /// Application.internetReachability only reports whether a network route exists, not that
        /// the internet answers; PingSequence confirms that. Besides returning the result, this
        /// updates m_internetAvailable and either clears the PlayFab flag or triggers
        /// initialization.
        /// </summary>
        public bool IsNetworkReachable()
        {
            if (Application.internetReachability == NetworkReachability.NotReachable)
            {
                m_internetAvailable = false;
                m_isPlayFabInitialized = false;
                return false;
            }
            else
            {
                m_internetAvailable = true;
                CallPlayFabInitialization();
                return true;
            }
        }

        public bool IsInternetAvailable()
        {
            return m_internetAvailable;
        }

        /// <summary>
        /// The coroutine handle is kept in m_ping and cleared by the sequence when it ends.
        /// </summary>
        public void PingNetwork(Action onComplete)
        {
            m_ping = StartCoroutine(PingSequence(ApplicationContainer.Instance.PingAddress, onComplete));
        }

        /// <summary>
        /// Waits up to one real-time second for the ping to the configured address. A ping still
        /// running after that counts as failed and sets m_internetAvailable to false; in both cases
        /// the ping is destroyed and onComplete runs.
        /// </summary>
        IEnumerator PingSequence(string address, Action onComplete)
        {
            Ping ping = new Ping(address);
            float start = Time.realtimeSinceStartup;
            
            bool failed = false;
            while (!ping.isDone && !failed)
            {
                // Uses realtimeSinceStartup so the timeout still expires while timeScale is 0.
                if (Time.realtimeSinceStartup - start > 1f)
                {
                    failed = true;
                    break;
                }
                yield return null;
            }
            ping.DestroyPing();
            
            m_internetAvailable = !failed;
            onComplete?.Invoke();

            m_ping = null;
        }

        /// <summary>
        /// Real-time wait, so the callback also fires while the game is paused at timeScale 0.
        /// </summary>
        private IEnumerator Timer(float time, Action onFinish)
        {
            yield return new WaitForSecondsRealtime(time);
            onFinish?.Invoke();
        }

        /// <summary>
        /// Counters are captured before unloading, so the time spent in the outgoing scene is
        /// recorded. This does not reset m_currentScene; every caller sets the new value after
        /// loading.
        /// </summary>
        private void UnloadCurrentScene()
        {
            CaptureTime();
            CaptureTimeToNext();

            switch (m_currentScene)
            {
                case SceneLoaded.Map:
                    ApplicationContainer.Instance.UnlodMap();
                    break;
                
                case SceneLoaded.Game:
                    ApplicationContainer.Instance.UnlodGame();
                    break;
                
                case SceneLoaded.Pazle:
                    ApplicationContainer.Instance.UnloadPazzles();
                    break;
                
                case SceneLoaded.StarBuilding:
                    ApplicationContainer.Instance.UnloadStarBuilding();
                    SwitchSbLocationSaveState(false);
                    break;
                
                case SceneLoaded.None:
                    break;
            }

            // Multi-touch is off by default after every unload; only the star building path turns
            // it back on.
            Input.multiTouchEnabled = false;
        }

        private void SwitchSbLocationSaveState(bool isInSBLocation)
        {
        }

        /// <summary>
        /// Runs once at startup. For each offer whose timer is active in GameState, it sets the
        /// stored sum to the seconds elapsed, in local time, since that offer's stored start date.
        /// For example, a date stored 600 seconds ago sets the sum to 600, whatever value it held
        /// before.
        /// </summary>
        private void InitOfflineTime()
        {
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION))
            {
                var beforeDate = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_DATE).TryParseDate();
                var ts = DateTime.Now - beforeDate;
                var sec = Convert.ToSingle(ts.TotalSeconds);

                var actionTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_ACTION_TIME);
                var idleTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_IDLE_TIME);

                // The values read above are replaced, not added to: the elapsed wall-clock time
                // becomes both the action sum and the idle sum.
                actionTime = sec;
                idleTime = sec;

                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_ACTION_TIME, actionTime);
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_IDLE_TIME, idleTime);
            }

            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_POPUP_SHOWN_KEY) &&
                ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_START_DATETIME) &&
                !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_POPUP_OVER_KEY))
            {
                var beforeDate = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_START_DATETIME).TryParseDate();
                var ts = DateTime.Now - beforeDate;
                var sec = Convert.ToSingle(ts.TotalSeconds);

                var actionTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_SUM_ACTION_TIME);
                var preTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_PRE_TIME);

                // Only the beginner action sum is rewritten; the pre-time value read above is not
                // stored in this block.
                actionTime = sec;

                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_SUM_ACTION_TIME, actionTime);
            }

            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED) &&
                ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED) &&
                !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER))
            {
                var beforeDate = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_START_DATE_TIME).TryParseDate();
                var ts = DateTime.Now - beforeDate;
                var sec = Convert.ToSingle(ts.TotalSeconds);

                var actionTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_PRE_TIME);

                actionTime = sec;

                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_PRE_TIME, actionTime);
            }
        }

        /// <summary>
        /// Converts the time since m_capturedTime to seconds, moves the marker to now and adds
        /// those seconds to each active counter. For example, a marker 30 seconds old with
        /// SUMM_SESSIONS_TIME at 100 stores 130, and the same 30 goes to every offer counter whose
        /// key conditions hold.
        /// </summary>
        private void CaptureTime()
        {
            var ts = DateTime.UtcNow - m_capturedTime;
            var sec = Convert.ToSingle(ts.TotalSeconds);
            m_capturedTime = DateTime.UtcNow;

            var sum = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                ApplicationContainer.Instance.GlobalConst.SUMM_SESSIONS_TIME);
            sum += sec;
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                ApplicationContainer.Instance.GlobalConst.SUMM_SESSIONS_TIME, sum);

            // While EXCLUSIVEOFFER_WAS_SHOWN is 0, the exclusive-time sum is held at 0 and starts
            // counting only after the offer has been shown.
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance
                .GlobalConst.EXCLUSIVEOFFER_WAS_SHOWN) == 0)
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.SUMM_EXCLUSIVE_TIME, 0);
            }
            else
            {
                var sumExTime =
                    ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(ApplicationContainer
                        .Instance.GlobalConst.SUMM_EXCLUSIVE_TIME);
                sumExTime += sec;
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.SUMM_EXCLUSIVE_TIME, sumExTime);
            }

            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION))
            {
                var actionTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                                     ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_ACTION_TIME)
                                 + sec;
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_ACTION_TIME, actionTime);
            }

            // The beginner counters grow only between the popup being shown and the "over" key
            // being written.
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_POPUP_SHOWN_KEY) &&
                !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_POPUP_OVER_KEY))
            {
                var actionTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_SUM_ACTION_TIME);
                var gameTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_SUM_GAME_TIME);
                actionTime += sec;
                gameTime += sec;
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_SUM_ACTION_TIME, actionTime);
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.BEGINNER_OFFER_SUM_GAME_TIME, gameTime);
            }

            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED) &&
                !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_PRE_COOLDOWN_OVER))
            {
                var actionTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                                     ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_PRE_TIME)
                                 + sec;
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_PRE_TIME, actionTime);
            }

            // The first-purchase counters grow only once their keys exist; this method never
            // creates those keys.
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_ACTION_TIME_KEY))
            {
                var spent =
                    ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(ApplicationContainer
                        .Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_ACTION_TIME_KEY) + sec;
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_ACTION_TIME_KEY, spent);
            }

            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_COOLDOWN_TIME_KEY))
            {
                var spent =
                    ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(ApplicationContainer
                        .Instance.GlobalConst.FIRST_PURCHASE_OFFER_SUM_COOLDOWN_TIME_KEY) + sec;
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance
                    .GlobalConst.FIRST_PURCHASE_OFFER_SUM_COOLDOWN_TIME_KEY, spent);
            }
        }
        
        /// <summary>
        /// Same marker scheme as CaptureTime, but it feeds only the personal-offer idle sum.
        /// Because its marker is separate, callers can advance it alone, as OnApplicationQuit and
        /// the forced-capture event do.
        /// </summary>
        private void CaptureTimeToNext()
        {
            var ts = DateTime.UtcNow - m_capturedTimeToNext;
            var sec = Convert.ToSingle(ts.TotalSeconds);
            m_capturedTimeToNext = DateTime.UtcNow;

            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION))
            {
                var idleTime = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateFloatValue(
                                   ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_IDLE_TIME)
                               + sec;
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                    ApplicationContainer.Instance.GlobalConst.PERSONAL_OFFER_SUM_IDLE_TIME, idleTime);
            }
        }

        /// <summary>
        /// Raises the PlayFab initialization event only when the internet is flagged available and
        /// it has not been raised yet. It can fire again only after IsNetworkReachable clears the
        /// flag.
        /// </summary>
        private void CallPlayFabInitialization()
        {
            if (m_isPlayFabInitialized)
            {
                return;
            }

            if (m_internetAvailable && !m_isPlayFabInitialized)
            {
                m_isPlayFabInitialized = true;
                ApplicationContainer.Instance.EventHolder.OnInitializePlayFab();
            }
        }

        private void InitUnlimBoosts()
        {
            m_unlimBoostHub.Initialize();
        }

        /// <summary>
        /// Compares the stored scenario with the one reported by FileManager. Only on a change is
        /// the new value stored and the UA balance event sent, so it is sent once per scenario
        /// change. string.Equals also treats two nulls as equal.
        /// </summary>
        private void SendBalanceAnalyticsIfNeeded()
        {
            var lastUsedScenario =
                ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateStringValue(
                    ApplicationContainer.Instance.GlobalConst.LAST_USED_SCENARIO_KEY);
            var currentScenario = ApplicationContainer.Instance.FileManager.GetVersionScenario();
            if (string.Equals(lastUsedScenario, currentScenario))
            {
                return;
            }

            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                ApplicationContainer.Instance.GlobalConst.LAST_USED_SCENARIO_KEY, currentScenario);
            ApplicationContainer.Instance.AnaliticsEventHolder.UaBalanceAdjust(currentScenario);
        }
    }
}
