/*
 * Runs the map screen's part of the in-game HUD as one state of the in-game panel state machine.
 * Initialize subscribes to game-wide events on the shared EventHolder and to button clicks, and
 * Dispose removes them, so those handlers stay live between the two calls even while the state is
 * not entered. Enter registers content counters and then shows the map widgets and refreshes the
 * star, crystal, cups event and side-panel views; Exit hides them and deregisters. Arrow, puzzle
 * and star building clicks become chapter switches or scene changes, guarded by a flag that stays
 * set until the chapter switch animation finishes.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using DG.Tweening;
using I2.Loc;
using Scripts.System.Tools.ContentOperations.Abstractions;
using Scripts.System.Tools.ContentOperations.Internal.Data;
using Scripts.System.Tools.MapEventsPriority.Abstraction;
using System;
using TMPro;
using UI.Panel.InGamePanel.Controllers.CommonPanels.PuzzlePanels;
using UI.Panel.InGamePanel.Controllers.CommonPanels.StarbuildingPanels;
using UI.Panel.InGamePanel.Controllers.CommonPanels.TutorialPanel;
using UI.Panel.InGamePanel.Models;
using UI.Panel.InGamePanel.Models.MapModels;
using UI.Panel.InGamePanel.StateMachine;
using UI.Window.Cups_Event.CupsEventFinalize.Data;
using UnityEngine;
using UnityEngine.UI;
using static Singleton<Assets.Scripts.System.Application.ApplicationContainer>;

namespace UI.Panel.InGamePanel.Controllers.CommonPanels.MapPanels
{
    public class MapPanelController : InGamePanelState
    {
        #region Private Fields

        /// <summary>
        /// Shown in both cups timer labels once their remaining time reaches zero or below.
        /// </summary>
        private const string END_TIME_TEXT = "--:--";
        /// <summary>
        /// Lays out event widgets in the left and right event panel holders; set up in Initialize,
        /// rebuilt on each UpdateMapView and disposed in Dispose.
        /// </summary>
        private readonly IMapsEventPriorityService m_mapsEventPriorityService;

        /// <summary>
        /// Read from the global constants on every access rather than stored; used by
        /// OnClickButtonSound.
        /// </summary>
        private string m_clickButtonSound => Instance.GlobalConst.BUTTON_CLICK;

        private MapViewModel m_mapViewModel;
        
        private CommonMenuViewModel m_commonViewModel;
        
        private GamePanelTutorialController m_tutorialController;
        
        private InGamePanelStateMachine m_inGamePanelStateMachine;
        
        private Coroutine m_energyCounterCycle;

        private bool m_areAchievementsActive => Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >= Instance.GlobalConst.ACHIEVEMENTS_TUTOR_OPEN_LEVEL;
        
        private bool m_isMapNotificationActive => false;
        
        /// <summary>
        /// Both tutorial properties query the tutorial controller each time, so the arrow handlers
        /// see the tutorial state as it is at click time.
        /// </summary>
        private bool m_isTutorialActive => Instance.TutorialController.IsActive;
        
        private string m_currentTutorialName => Instance.TutorialController.CurrentTutorialName;
        
        /// <summary>
        /// Set when an arrow or puzzle click starts a chapter or scene change; while set, arrow
        /// clicks and the star building button are ignored. In this class only
        /// OnChapterSwitchAnimationFinish clears it.
        /// </summary>
        private bool m_chapterSwichInProgress;

        private bool m_isStartCoroutineEvent;
        
        private GameObject m_tempTutorialObject;
        
        private Sequence m_offerSequence;

        /// <summary>
        /// Shared event bus taken from the container once in the constructor; every subscription
        /// and most outgoing requests of this controller go through it.
        /// </summary>
        private EventHolder m_eventHolder;

        /// <summary>
        /// Keeps the star building and puzzle content counters up to date while they are
        /// registered, between Enter and Exit.
        /// </summary>
        private IContentOperationsService m_contentOperationsService;

        #endregion


        /// <summary>
        /// Receives the view models and the state machine from the caller and reads the event
        /// holder and the two services from the application container once, keeping those
        /// references for the controller's lifetime.
        /// </summary>
        public MapPanelController(MapViewModel mapViewModel, CommonMenuViewModel commonMenuViewModel, GamePanelTutorialController panelTutorialController, InGamePanelStateMachine inGamePanelStateMachine)
        {
            m_mapViewModel = mapViewModel;
            m_commonViewModel = commonMenuViewModel;
            m_tutorialController = panelTutorialController;
            m_inGamePanelStateMachine = inGamePanelStateMachine;

            var applicationContainer = Instance;
            m_eventHolder = applicationContainer.EventHolder;
            m_mapsEventPriorityService = applicationContainer.MapsEventPriorityService;
            m_contentOperationsService = applicationContainer.ContentOperationsService;
        }

        /// <summary>
        /// Subscriptions made here last until Dispose, not only while the state is entered; the
        /// priority service is given its two panel holders after the handlers are wired.
        /// </summary>
        public override void Initialize()
        {
            InitializeEvents();
            InitializeButtons();
            m_mapsEventPriorityService.Initialize(
                m_mapViewModel.LeftEventsPanelHolder, m_mapViewModel.RightEventsPanelHolder);
        }

        /// <summary>
        /// Elements are registered first because OpenMapPanelView reaches UpdateMapView, which asks
        /// the content operations service to update the star building and puzzle counters.
        /// </summary>
        public override void Enter()
        {
            RegisterContentOperationElements();
            OpenMapPanelView();
        }

        /// <summary>
        /// Reverse order of Enter: the view, including the crown collect panel opened with it, is
        /// closed before the counters are deregistered.
        /// </summary>
        public override void Exit()
        {
            CloseMapPanelView();
            DeRegisterContentOperationElements();
        }
        
        /// <summary>
        /// Undoes Initialize: event handlers, button listeners and the priority service are
        /// released.
        /// </summary>
        public override void Dispose()
        {
            DisposeEvents();
            DisposeButtons();
            m_mapsEventPriorityService.Dispose();
        }

        #region Init & Dispose

        /// <summary>
        /// Each handler added here has a matching removal in DisposeEvents; a subscription without
        /// its removal would keep this controller referenced by the event holder after Dispose.
        /// </summary>
        private void InitializeEvents()
        {
            m_eventHolder.OnMapActiveEvent += UpdateMapView;
            m_eventHolder.OnActivateDoorOnMapEvent += ActiveDoorOnMap;
            
            // Arrow taps can arrive both as these events and as the button clicks wired in
            // InitializeButtons; both paths go through the same guarded handlers.
            m_eventHolder.OnMapLeftButtonTapEvent += OnMapLeftButtonClick;
            m_eventHolder.OnMapRightButtonTapEvent += OnMapRightButtonClick;

            m_eventHolder.UpdateStarCountEvent += UpdateStarCount;
            m_eventHolder.OnChapterSwitchAnimationFinishEvent += OnChapterSwitchAnimationFinish;

            m_eventHolder.OnLoadSBSceneFromMapEvent += CallStarbuildingLoading;
            m_eventHolder.OnSetCurrentCHapterNumberEvent += SetCurrentChapterNumber;

            // ReloadPanel only re-enables the star building button.
            m_eventHolder.OnReloadIngamePanelEvent += ReloadPanel;
            m_eventHolder.OnInventoryCounterChangedEvent += UpdateCrystalCount;

            // The cups timer events carry the remaining TimeSpan and only update text; they do not
            // re-evaluate which cups button is visible.
            m_eventHolder.OnCupsEventTimeTickEvent += CupsEventTimerTick;
            m_eventHolder.OnUpdateCupsEventMapViewEvent += UpdateCupsEventMapView;
            m_eventHolder.OnCupsScoreCountTimeTickEvent += CupsScoreCountTimerTick;
        }
        
        private void DisposeEvents()
        {
            // With no event holder there is nothing to unsubscribe from.
            if (m_eventHolder == null) return;
            m_eventHolder.OnMapActiveEvent -= UpdateMapView;
            m_eventHolder.OnActivateDoorOnMapEvent -= ActiveDoorOnMap;
            
            m_eventHolder.OnMapLeftButtonTapEvent -= OnMapLeftButtonClick;
            m_eventHolder.OnMapRightButtonTapEvent -= OnMapRightButtonClick;

            m_eventHolder.UpdateStarCountEvent -= UpdateStarCount;
            m_eventHolder.OnChapterSwitchAnimationFinishEvent -= OnChapterSwitchAnimationFinish;

            m_eventHolder.OnLoadSBSceneFromMapEvent -= CallStarbuildingLoading;
            m_eventHolder.OnSetCurrentCHapterNumberEvent -= SetCurrentChapterNumber;

            m_eventHolder.OnReloadIngamePanelEvent -= ReloadPanel;
            m_eventHolder.OnInventoryCounterChangedEvent -= UpdateCrystalCount;

            m_eventHolder.OnCupsEventTimeTickEvent -= CupsEventTimerTick;
            m_eventHolder.OnUpdateCupsEventMapViewEvent -= UpdateCupsEventMapView;
            m_eventHolder.OnCupsScoreCountTimeTickEvent -= CupsScoreCountTimerTick;
        }
        
        private void InitializeButtons()
        {
            // The tasks button gets two listeners, the action and the click sound; the cups
            // handlers call OnClickButtonSound themselves instead.
            m_mapViewModel.MapTasksButton.onClick.AddListener(OnTasksFromMapButtonClick);
            m_mapViewModel.MapTasksButton.onClick.AddListener(OnClickButtonSound);

            m_mapViewModel.CupEventEntryButton.onClick.AddListener(OnCupEventEntryButtonClick);
            m_mapViewModel.CupPlayButton.onClick.AddListener(OnCupPlayButtonClick);
            m_mapViewModel.CupScoreFinalizeButton.onClick.AddListener(OnCupEventScoreCountButtonClick);
            
            m_mapViewModel.MapStarBuildingButton.onClick.AddListener(OnStarBuildingButtonClick);
            m_mapViewModel.MapPuzzleButton.onClick.AddListener(OnPuzzleButtonClick);
            m_mapViewModel.SeasonBtn.onClick.AddListener(OnSeasonBtnClick);

            m_mapViewModel.LeftMapButton.onClick.AddListener(OnMapLeftButtonClick);
            m_mapViewModel.RightMapButton.onClick.AddListener(OnMapRightButtonClick);
        }
        
        /// <summary>
        /// Must remove the same delegates InitializeButtons added, since RemoveListener matches by
        /// method.
        /// </summary>
        private void DisposeButtons()
        {
            m_mapViewModel.MapTasksButton.onClick.RemoveListener(OnTasksFromMapButtonClick);
            m_mapViewModel.MapTasksButton.onClick.RemoveListener(OnClickButtonSound);
            
            m_mapViewModel.CupEventEntryButton.onClick.RemoveListener(OnCupEventEntryButtonClick);
            m_mapViewModel.CupPlayButton.onClick.RemoveListener(OnCupPlayButtonClick);
            m_mapViewModel.CupScoreFinalizeButton.onClick.RemoveListener(OnCupEventScoreCountButtonClick);

            m_mapViewModel.MapStarBuildingButton.onClick.RemoveListener(OnStarBuildingButtonClick);
            m_mapViewModel.MapPuzzleButton.onClick.RemoveListener(OnPuzzleButtonClick);
            m_mapViewModel.SeasonBtn.onClick.RemoveListener(OnSeasonBtnClick);

            m_mapViewModel.LeftMapButton.onClick.RemoveListener(OnMapLeftButtonClick);
            m_mapViewModel.RightMapButton.onClick.RemoveListener(OnMapRightButtonClick);
        }

        #endregion

        #region View updating

        /// <summary>
        /// Shows the common and map HUD parts, refreshes all counters, then decides from saved
        /// progress which optional buttons appear.
        /// </summary>
        private void OpenMapPanelView()
        {
            m_commonViewModel.CommonPanelTween.gameObject.SetActive(true);
            m_commonViewModel.ButtonMenu.gameObject.SetActive(true);
            m_commonViewModel.StarsCountButton.gameObject.SetActive(true);

            m_commonViewModel.MapPanelTween.gameObject.SetActive(true);
            m_mapViewModel.TopLeftPanel.gameObject.SetActive(true);
            m_mapViewModel.CurrentChapterObject.SetActive(true);
            m_mapViewModel.CurrentChapterObject.gameObject.SetActive(true);

            UpdateMapView();

            // A stored active season key switches the map to the season button and fills in its
            // number.
            if (Instance.DataBaseHolder.GameState.HasKey(Instance.GlobalConst.ACTIVE_SEASON))
            {
                m_mapViewModel.SeasonBtn.gameObject.SetActive(true);
                RefreshSeasonBtn();
            }
            else
            {
                m_mapViewModel.MapTasksButton.gameObject.SetActive(true);
                m_mapViewModel.SeasonBtn.gameObject.SetActive(false);
            }

            if(Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 2 ||
             Instance.DataBaseHolder.GameState.HasKey(Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 4.ToString()) == false)
            {
                m_mapViewModel.MapStarBuildingButton.interactable = false;
            } else
            {
                m_mapViewModel.MapStarBuildingButton.interactable = true;
            }
            
            // Star building and tasks buttons are shown and clickable once at least one level is
            // complete; with zero completed levels both are hidden.
            bool starBuildingActive = Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >= 1;
            m_mapViewModel.MapStarBuildingButton.gameObject.SetActive(starBuildingActive);
            m_mapViewModel.MapStarBuildingButton.interactable = starBuildingActive;
            m_mapViewModel.MapTasksButton.gameObject.SetActive(starBuildingActive);
            m_mapViewModel.MapTasksButton.interactable = starBuildingActive;

            // Puzzle visibility is decided after the other buttons so its sibling move and the
            // layout rebuild below see the final set of active buttons.
            InitializePuzzleButton();

            // Rebuilds the parent layout at once so buttons toggled above are positioned in this
            // frame rather than after the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(m_mapViewModel.MapStarBuildingButton.transform.parent as RectTransform);

            // Opens the crown collect panel alongside this state; CloseMapPanelView undoes it with
            // ExitMultiple.
            m_inGamePanelStateMachine.EnterMultiple<CrownCollectPanel.CrownCollectPanelController>();

            Instance.EventHolder.OnResetSpecialOfferMapButton();
        }

        /// <summary>
        /// Called on Enter, on the map active event and after a left arrow chapter switch;
        /// refreshes the star and crystal texts, the cups buttons, the event side panels and both
        /// content counters.
        /// </summary>
        private void UpdateMapView()
        {
            UpdateStarCount();
            UpdateCrystalCount();
            UpdateCupsEventMapView();
            m_mapsEventPriorityService.CreateOrUpdate();

            m_contentOperationsService.UpdateElements(ContentOperationsType.StarBuildingOperations);
            m_contentOperationsService.UpdateElements(ContentOperationsType.PuzzleOperations);
        }

        /// <summary>
        /// The button shows only when the saved value under the tutorial key ending in 17, read
        /// with a default of 0, equals 1 and the current puzzle index is none of 11, 23 or 35.
        /// Example: value 1 with index 12 shows it; value 1 with index 23 hides it.
        /// </summary>
        private void InitializePuzzleButton()
        {
            m_mapViewModel.MapPuzzleButton.gameObject.SetActive(
                Instance.DataBaseHolder.GameState.GetStateIntValue(
                    Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 17.ToString(), 0) == 1 &&
                Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() != 11 &&
                Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() != 23 &&
                Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() != 35
            );

            // Moving it to the last sibling puts it at the end of its parent's layout order.
            if (m_mapViewModel.MapPuzzleButton.gameObject.activeSelf)
            {
                m_mapViewModel.MapPuzzleButton.gameObject.transform.SetAsLastSibling();
            }
        }

        private void UpdateCrystalCount()
        {
            // Reads the current profile's crystal count; also runs on every inventory counter
            // change.
            m_commonViewModel.CrystalCount.text = Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
        }

        private void ReloadPanel()
        {
            m_mapViewModel.MapStarBuildingButton.interactable = true;
        }

        /// <summary>
        /// Chapter numbers arrive zero-based and are displayed one-based: chapter 0 shows 1.
        /// </summary>
        private void SetCurrentChapterNumber(int chapter)
        {
            m_commonViewModel.CurrentChapterText.text = (chapter + 1).ToString();
        }

        private void UpdateStarCount()
        {
            m_commonViewModel.StarCountText.text = Instance.DataBaseHolder.LevelDataController.GetStarCount().ToString();
        }

        #endregion

        #region OnClick

        /// <summary>
        /// Does nothing while a switch is in progress or the left button is inactive, which also
        /// filters taps raised through the event holder while the arrow is hidden.
        /// </summary>
        private void OnMapLeftButtonClick()
        {
            if (!m_chapterSwichInProgress && m_mapViewModel.LeftMapButton.IsActive())
            {
                // With a tutorial running, marks steps 27 and 28 done and step 26 only the first
                // time, restoring highlighted UI objects just on that first pass, then closes the
                // step and completes the TUTORIAL_KEY_GOTO_NEXT_CHAPTER tutorial.
                if (m_isTutorialActive)
                {
                    Instance.DataBaseHolder.GameState.SetState(
                        Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 27.ToString(), 1);
                    Instance.DataBaseHolder.GameState.SetState(
                        Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 28.ToString(), 1);
                    
                    if (Instance.DataBaseHolder.GameState.HasKey(
                            Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 26.ToString()) == false)
                    {
                        Instance.DataBaseHolder.GameState.SetState(
                            Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 26.ToString(), 1);
                        m_eventHolder.RestoreTutorialHighlitedUIObjects();
                    }

                    m_eventHolder.OnCloseStepTutorial();
                    m_eventHolder.TutorialTriggered(TutorialTriggerType.Complete, Instance.GlobalConst.TUTORIAL_KEY_GOTO_NEXT_CHAPTER);
                }

                // On the map scene the left arrow either enters the puzzle or requests a -1
                // chapter step. With puzzle index 3, chapter 5 equals 3 + 2, so the puzzle is
                // loaded with step -1; chapter 4 instead starts a switch and refreshes the view.
                if (Instance.ApplicationController.CurrentScene == SceneLoaded.Map)
                {
                    if (Instance.DataBaseHolder.SessionData.CurrentMapChapter ==
                        Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() + 2)
                    {
                        LoadPuzzleFromMap(-1);
                    }
                    else
                    {
                        m_chapterSwichInProgress = true;
                        m_eventHolder.OnNextChapter(-1, false);
                        UpdateMapView();
                    }
                }
                else if (m_isTutorialActive &&
                         m_currentTutorialName == Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE)
                {
                    Instance.UIController.ShowYesNoDialog(
                        LocalizationManager.GetTranslation("Tutorial/puzzleOutQuestion"),
                        LocalizationManager.GetTranslation("common/leaving_header"),
                        null,
                        () =>
                        {
                            m_eventHolder.TutorialTriggered(TutorialTriggerType.Skip,
                                Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE);
                            LoadMapFromPuzzle(-1);
                            UpdateMapView();
                        }, LocalizationManager.GetTranslation("common/stay_button"),
                        LocalizationManager.GetTranslation("common/leave_button"));
                }
                else
                {
                    // From any other scene that is not the map, the arrow returns to the map
                    // straight away.
                    LoadMapFromPuzzle(-1);
                }
            }
        }

        private void OnMapRightButtonClick()
        {
            if (!m_chapterSwichInProgress && m_mapViewModel.RightMapButton.IsActive())
            {
                // Marks tutorial step 1 done on the first right arrow use, closing that step and
                // restoring its highlighted objects; later clicks skip this because the stored
                // value is then 1.
                if (Instance.DataBaseHolder.GameState.GetStateIntValue(
                        Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 1.ToString()) != 1)
                {
                    m_eventHolder.OnCloseStepTutorial();
                    Instance.DataBaseHolder.GameState.SetState(
                        Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 1.ToString(), 1);
                    m_eventHolder.RestoreTutorialHighlitedUIObjects();
                }

                if (Instance.ApplicationController.CurrentScene == SceneLoaded.Map)
                {
                    // Mirror of the left arrow: with puzzle index 3, map chapter 3 loads the
                    // puzzle with step 1, and any other chapter starts a +1 chapter switch.
                    if (Instance.DataBaseHolder.SessionData.CurrentMapChapter ==
                        Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex())
                    {
                        LoadPuzzleFromMap(1);
                    }
                    else
                    {
                        m_chapterSwichInProgress = true;

                        m_eventHolder.OnNextChapter(1, false);
                    }
                }
                else if (m_isTutorialActive &&
                         m_currentTutorialName == Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE)
                {
                    // Same confirmation as the left arrow, but returning to the chapter one step
                    // past the puzzle.
                    Instance.UIController.ShowYesNoDialog(
                        LocalizationManager.GetTranslation("Tutorial/puzzleOutQuestion"),
                        LocalizationManager.GetTranslation("common/leaving_header"),
                        null,
                        () =>
                        {
                            m_eventHolder.TutorialTriggered(TutorialTriggerType.Skip,
                                Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE);
                            LoadMapFromPuzzle(1);
                        }, LocalizationManager.GetTranslation("common/stay_button"),
                        LocalizationManager.GetTranslation("common/leave_button"));
                }
                else
                {
                    LoadMapFromPuzzle(1);
                }
            }
        }

        /// <summary>
        /// Enters the puzzle with the step matching an adjacent chapter; from any other chapter it
        /// requests step 0, unloads the map and moves the panel machine to the puzzle state
        /// directly, without setting the switch flag.
        /// </summary>
        private void OnPuzzleButtonClick()
        {
            if (Instance.DataBaseHolder.SessionData.CurrentMapChapter ==
                Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex())
            {
                LoadPuzzleFromMap(1);
            }
            else if (Instance.DataBaseHolder.SessionData.CurrentMapChapter ==
                     Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() + 2)
            {
                LoadPuzzleFromMap(-1);
            }
            else
            {
                m_eventHolder.OnPuzzleButtonClick(0);
                m_eventHolder.OnUnloadMap();
                
                m_inGamePanelStateMachine.Enter<PuzzlePanelController>();
            }
        }

        private void OnTasksFromMapButtonClick()
        {
            // Lets the tutorial controller react before the tasks window opens.
            m_tutorialController.MapTasksButtonClick();
            m_eventHolder.ShowMainTasksWindow(true);
        }

        private void OnClickButtonSound()
        {
            Instance.AudioController.PlaySound(m_clickButtonSound);
        }

        private void OnSeasonBtnClick()
        {
            m_tutorialController.MapSeasonButtonClick();
            // Passes RefreshSeasonBtn with the window request so the label can be re-read from
            // session data when that callback is invoked.
            m_eventHolder.OnShowSisonWindow(null, RefreshSeasonBtn);
        }

        /// <summary>
        /// Shows the season number stored in session data.
        /// </summary>
        private void RefreshSeasonBtn() =>
            m_mapViewModel.SeasonNumberText.text =
                Instance.DataBaseHolder.SessionData.CurrentSeason.ToString();

        #endregion

        #region OtherCallbackHandlers

        /// <summary>
        /// Sets the switch flag, marks the session as coming from the puzzle and stores the target
        /// chapter before raising exit-to-map with the same number. With puzzle index 3, step -1
        /// gives chapter 3 and step 1 gives 5, the two chapters whose arrows lead into that puzzle.
        /// </summary>
        private void LoadMapFromPuzzle(int step)
        {
            m_chapterSwichInProgress = true;
            Instance.DataBaseHolder.SessionData.LoadFromPazzle = true;
            Instance.DataBaseHolder.SessionData.CurrentMapChapter =
                Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() + 1 + step;
            m_eventHolder.OnExitToMap(true, Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() + 1 + step, true);
        }

        private void OnStarBuildingButtonClick()
        {
            // Ignored while a chapter switch is in progress.
            if (!m_chapterSwichInProgress)
            {
                Instance.AudioController.PlaySound("starbuild/EnterMap EnterStarbuild");
                m_tutorialController.SbButtonTutorialClick();
                CallStarbuildingLoading(false);
            }
        }

        /// <summary>
        /// Shared by the button and the load-from-map event. The tutorial step, map and puzzle are
        /// closed before star building opens, and the window flag is stored on the common view
        /// model before the star building state is entered, so it is already set when that state
        /// starts.
        /// </summary>
        private void CallStarbuildingLoading(bool openSBWindow)
        {
            m_eventHolder.OnCloseStepTutorial();
            m_eventHolder.OnUnloadMap();
            m_eventHolder.OnUnloadPuzzle();
            m_eventHolder.OnStarBuildingOpen(true);

            m_commonViewModel.OpenSbWindowAfterLoading = openSBWindow;
            m_inGamePanelStateMachine.Enter<StarBuildingPanelController>();
        }

        /// <summary>
        /// Blocks further switches, notifies the tutorial, then requests the puzzle with the given
        /// step and unloads the map.
        /// </summary>
        private void LoadPuzzleFromMap(int step)
        {
            m_chapterSwichInProgress = true;

            m_tutorialController.MapPuzzleButtonClick();
            m_eventHolder.OnPuzzleButtonClick(step);
            m_eventHolder.OnUnloadMap();
        }

        /// <summary>
        /// The only place in this class that clears the switch flag; it also raises
        /// IngamePanelElementsMove with false.
        /// </summary>
        private void OnChapterSwitchAnimationFinish()
        {
            m_chapterSwichInProgress = false;
            m_eventHolder.IngamePanelElementsMove(false);
        }

        /// <summary>
        /// Shows each arrow only when the chapter lies inside the season's bounds: index 0 of the
        /// season's CHAPTER_MIN_MAX entry is the lower bound, index 1 the upper. With bounds 0 and
        /// 9, chapter 0 hides the left arrow and chapter 9 hides the right.
        /// </summary>
        private void ActiveDoorOnMap(int chapter)
        {
            m_mapViewModel.LeftMapButton.gameObject.SetActive(chapter > Instance.GlobalConst.CHAPTER_MIN_MAX[Instance.DataBaseHolder.SessionData.CurrentSeason][0]);
            m_mapViewModel.RightMapButton.gameObject.SetActive(chapter < Instance.GlobalConst.CHAPTER_MIN_MAX[Instance.DataBaseHolder.SessionData.CurrentSeason][1]);
        }
        #endregion

        #region Cups
        /// <summary>
        /// Hides all three cups buttons first and shows at most one; if the hub or an active cups
        /// event is missing, all stay hidden.
        /// </summary>
        private void UpdateCupsEventMapView()
        {
            DisableCupsEventView();
            
            GameEventsHub gameEventsHub = Instance.GameEventsHub;
            if (gameEventsHub == null)
            {
                return;
            }
            
            GameEventCups gameEventCups = gameEventsHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
            if (gameEventCups == null)
            {
                return;
            }
            
            // Watched and invite differ only in IsEntryWindowWatched, so they never hold together,
            // while the score count state can overlap either. The order below makes the play
            // button win over score count, and score count win over the invite.
            bool isEntryMsgWatched = gameEventCups.IsActive() && gameEventCups.Progress.IsEntryWindowWatched && gameEventCups.SecondsLeft() > 0;
            bool isInviteActive = gameEventCups.IsActive() && !gameEventCups.Progress.IsEntryWindowWatched && gameEventCups.SecondsLeft() > 0;
            bool isCountScoreActive = gameEventCups.IsActive() && gameEventCups.Progress.IsEventScoreCountShown && gameEventCups.Progress.IsEventScoreCountActive;

            if (isEntryMsgWatched)
            {
                ActivateCupsActiveView(gameEventCups);
            }
            else if (isCountScoreActive)
            {
                ActivateCupsScoreCountView();
            }
            else if (isInviteActive)
            {
                ActivateCupsInviteView();
            }
        }

        private void CupsEventTimerTick(TimeSpan span)
        {
            // Positive remaining time is formatted with Fmt.FmtInterval; zero or negative time
            // shows the placeholder.
            if (span.TotalSeconds > 0)
            {
                m_mapViewModel.CupsEventTimerText.text = Fmt.FmtInterval((float)span.TotalSeconds, false, true);
            }
            else
            {
                m_mapViewModel.CupsEventTimerText.text = END_TIME_TEXT;
            }
        }
        
        /// <summary>
        /// Same rule as the event timer, applied to the score count label.
        /// </summary>
        private void CupsScoreCountTimerTick(TimeSpan span)
        {
            if (span.TotalSeconds > 0)
            {
                m_mapViewModel.CupsEventScoreCountTimerText.text = Fmt.FmtInterval((float)span.TotalSeconds, false, true);
            }
            else
            {
                m_mapViewModel.CupsEventScoreCountTimerText.text = END_TIME_TEXT;
            }
        }
        
        private void ActivateCupsScoreCountView()
        {
            m_mapViewModel.CupScoreFinalizeButton.gameObject.SetActive(true);
        }
        
        private void ActivateCupsInviteView()
        {
            m_mapViewModel.CupEventEntryButton.gameObject.SetActive(true);
        }
        
        private void DisableCupsEventView()
        {
            m_mapViewModel.CupEventEntryButton.gameObject.SetActive(false);
            m_mapViewModel.CupPlayButton.gameObject.SetActive(false);
            m_mapViewModel.CupScoreFinalizeButton.gameObject.SetActive(false);
        }
        
        /// <summary>
        /// Starts the event's timer, shows the play button and writes the next level number taken
        /// from the event.
        /// </summary>
        private void ActivateCupsActiveView(GameEventCups evt)
        {
            evt.TriggerTimerStart();
            m_mapViewModel.CupPlayButton.gameObject.SetActive(true);
            m_mapViewModel.CupsCurrentLevelText.text = evt.NextLevelVisualNumber().ToString();
        }

        private void OnCupEventEntryButtonClick()
        {
            m_eventHolder.OnShowCupsEventMainWindow(null);
            OnClickButtonSound();
        }
        
        private void OnCupEventScoreCountButtonClick()
        {
            m_eventHolder.OnShowCupsEventFinalizeWindow(CupsEventFinalizeType.EventScoreCount, null);
            OnClickButtonSound();
        }

        /// <summary>
        /// Opens the leaderboard only if an active cups event still exists at click time; otherwise
        /// the click does nothing, not even the sound.
        /// </summary>
        private void OnCupPlayButtonClick()
        {
            GameEventsHub gameEventsHub = Instance.GameEventsHub;
            if (gameEventsHub == null)
            {
                return;
            }
            
            GameEventCups gameEventCups = gameEventsHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
            if (gameEventCups == null)
            {
                return;
            }
            
            Instance.EventHolder.OnShowCupsLeaderboardWindow(true, null);
            OnClickButtonSound();
        }

        #endregion

        /// <summary>
        /// Hides the HUD pieces shown in OpenMapPanelView and calls ExitMultiple to undo its
        /// EnterMultiple call.
        /// </summary>
        private void CloseMapPanelView()
        {
            m_commonViewModel.CommonPanelTween.gameObject.SetActive(false);
            m_commonViewModel.MapPanelTween.gameObject.SetActive(false);
            m_mapViewModel.TopLeftPanel.gameObject.SetActive(false);
            m_mapViewModel.CurrentChapterObject.SetActive(false);
            m_commonViewModel.StarsCountButton.gameObject.SetActive(false);
            m_mapViewModel.CurrentChapterObject.gameObject.SetActive(false);
            m_inGamePanelStateMachine.ExitMultiple();
        }

        /// <summary>
        /// Registration lasts from Enter to Exit; UpdateMapView refreshes these counters through
        /// the service.
        /// </summary>
        private void RegisterContentOperationElements()
        {
            m_contentOperationsService.RegisterNewElement(m_mapViewModel.SbContentCounter);
            m_contentOperationsService.RegisterNewElement(m_mapViewModel.PuzzleContentCounter);
        }

        private void DeRegisterContentOperationElements()
        {
            m_contentOperationsService.DeRegisterElement(m_mapViewModel.SbContentCounter);
            m_contentOperationsService.DeRegisterElement(m_mapViewModel.PuzzleContentCounter);
        }
    }
}
