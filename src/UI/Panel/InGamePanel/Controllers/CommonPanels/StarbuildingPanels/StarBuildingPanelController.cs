/*
 * Runs the star-building screen as one state of the in-game panel state machine. Initialize
 * subscribes handlers to global EventHolder events and to the view's buttons, and Dispose removes
 * them; Enter shows the view and registers two content counters, and Exit hides the view and
 * deregisters them. On entry it chooses which location to show from the EventHolder index, then
 * any active tutorial, then saved progress. It also sets the left and right location arrows by
 * comparing the current puzzle index and completed level count with GlobalConst thresholds. Arrow,
 * tasks and map clicks raise a raycast blocker briefly, play a sound and forward the request to
 * EventHolder, the tutorial controller or the state machine.
 */
namespace UI.Panel.InGamePanel.Controllers.CommonPanels.StarbuildingPanels
{
    using Assets.Scripts.System.Application;
    using DG.Tweening;
    using Models;
    using Models.StarbuildingModels;
    using Scripts.System.Tools.ContentOperations.Abstractions;
    using Scripts.System.Tools.ContentOperations.Internal.Data;
    using TMPro;
    using UI.Panel.InGamePanel.StateMachine;
    using UI.Panel.InGamePanel.Controllers.CommonPanels.MapPanels;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// State object that the InGamePanelStateMachine drives through Initialize, Enter, Exit and
    /// Dispose. All game progress it reads comes from the ApplicationContainer singleton, so that
    /// singleton must exist before construction and before any handler runs.
    /// </summary>
    public class StarBuildingPanelController : InGamePanelState
    {
        /// <summary>
        /// Star-building widgets: location arrows, puzzle, map and StarBuy buttons, notification
        /// image, location name and the two content counters.
        /// </summary>
        private readonly StarBuildingViewModel m_starBuildingViewModel;

        /// <summary>
        /// Shared menu widgets (star counter, menu button, panel tween roots) that this state shows
        /// on Enter and hides on Exit, plus the OpenSbWindowAfterLoading flag.
        /// </summary>
        private readonly CommonMenuViewModel m_commonMenuViewModel;

        /// <summary>
        /// Receives tutorial notifications for clicks on the next-location, tasks, puzzle and map
        /// buttons; the puzzle and map calls can take over the click.
        /// </summary>
        private readonly TutorialPanel.GamePanelTutorialController m_tutorialController;

        /// <summary>
        /// Used only to switch to MapPanelController after the map has been requested.
        /// </summary>
        private readonly InGamePanelStateMachine m_inGamePanelStateMachine;

        /// <summary>
        /// Taken from the singleton in the constructor; keeps the registered counters updated by
        /// operation type.
        /// </summary>
        private readonly IContentOperationsService m_contentOperationsService;

        /// <summary>
        /// Recomputed on every read: true once the completed level count is at least
        /// ACHIEVEMENTS_TUTOR_OPEN_LEVEL.
        /// </summary>
        private bool m_areAchievementsActive => Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                                                .GetLevelCountComplete() >=
                                                Singleton<ApplicationContainer>.Instance.GlobalConst
                                                                               .ACHIEVEMENTS_TUTOR_OPEN_LEVEL;

        /// <summary>
        /// Read by SetSbNotificationImage to decide whether the notification image is shown.
        /// </summary>
        private bool m_isMapNotificationActive => false;

        /// <summary>
        /// Only stores references; events and button listeners are attached later in Initialize,
        /// not here.
        /// </summary>
        public StarBuildingPanelController(StarBuildingViewModel starBuildingViewModel,
            CommonMenuViewModel commonMenuViewModel,
            TutorialPanel.GamePanelTutorialController panelTutorialController,
            InGamePanelStateMachine inGamePanelStateMachine)
        {
            this.m_starBuildingViewModel = starBuildingViewModel;
            this.m_commonMenuViewModel = commonMenuViewModel;
            this.m_tutorialController = panelTutorialController;
            this.m_inGamePanelStateMachine = inGamePanelStateMachine;
            this.m_contentOperationsService = Singleton<ApplicationContainer>.Instance.ContentOperationsService;
        }

        /// <summary>
        /// Must run once before the state is entered and be paired with Dispose, because each call
        /// adds another copy of every event and click handler.
        /// </summary>
        public override void Initialize()
        {
            this.InitializeEvents();
            this.InitializeButtons();
        }

        /// <summary>
        /// The view opens first so the location and arrows are set before the counters refresh.
        /// UpdateStarCount inside OpenStarBuildingView already refreshes PuzzleOperations, but the
        /// counters are registered only afterwards, so the refreshes below are what update the
        /// newly registered elements.
        /// </summary>
        public override void Enter()
        {
            this.OpenStarBuildingView();

            // Registration must come before UpdateElements so both counters are included in the
            // refresh.
            this.RegisterContentOperationElements();
            this.m_contentOperationsService.UpdateElements(ContentOperationsType.StarBuildingOperations);
            this.m_contentOperationsService.UpdateElements(ContentOperationsType.PuzzleOperations);
        }

        /// <summary>
        /// Mirrors Enter. The puzzle button and arrows keep their state, since they are hidden
        /// along with the panel roots.
        /// </summary>
        public override void Exit()
        {
            this.CloseStarBuildingView();
            
            this.DeRegisterContentOperationElements();
        }

        /// <summary>
        /// Removes every event and click handler added by Initialize.
        /// </summary>
        public override void Dispose()
        {
            this.DisposeEvents();
            this.DisposeButtons();
        }

        /// <summary>
        /// These handlers fire whenever the events are raised, even while this state is not
        /// entered, because they stay attached from Initialize until Dispose.
        /// </summary>
        private void InitializeEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetSBButtonsActivityEvent += this.SetSbLocationButtonsActivity;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSBLocationOpenEvent += this.OnSBLocationOpen;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveStarBuildingControlsEvent += this.SetActiveStarBuildingControls;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadingScreenFinishEvent += this.OnLoadingFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnAchievementsProgressUpdatedEvent +=
                this.SetSbNotificationImage;
        }

        /// <summary>
        /// Returns without unsubscribing when the singleton instance is already null, so the calls
        /// below never dereference a null container.
        /// </summary>
        private void DisposeEvents()
        {
            if (Singleton<ApplicationContainer>.Instance == null)
                return;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetSBButtonsActivityEvent -= this.SetSbLocationButtonsActivity;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSBLocationOpenEvent -= this.OnSBLocationOpen;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveStarBuildingControlsEvent -= this.SetActiveStarBuildingControls;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadingScreenFinishEvent -= this.OnLoadingFinish;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnAchievementsProgressUpdatedEvent -=
                this.SetSbNotificationImage;
        }

        /// <summary>
        /// Each button maps to one click handler; DisposeButtons removes the same delegates.
        /// </summary>
        private void InitializeButtons()
        {
            this.m_starBuildingViewModel.StarBuyButton.onClick.AddListener(this.OnTasksFromStarBuildingButtonClick);
            this.m_starBuildingViewModel.SbRightButton.onClick.AddListener(this.OnNextLocationButtonClick);
            this.m_starBuildingViewModel.SbLeftButton.onClick.AddListener(this.OnPrevLocationButtonClick);
            this.m_starBuildingViewModel.SbPuzzleButton.onClick.AddListener(this.OnPuzzleButtonClick);
            this.m_starBuildingViewModel.SbMapButton.onClick.AddListener(this.OnMapButtonClick);
        }

        private void DisposeButtons()
        {
            this.m_starBuildingViewModel.StarBuyButton.onClick.RemoveListener(this.OnTasksFromStarBuildingButtonClick);
            this.m_starBuildingViewModel.SbRightButton.onClick.RemoveListener(this.OnNextLocationButtonClick);
            this.m_starBuildingViewModel.SbLeftButton.onClick.RemoveListener(this.OnPrevLocationButtonClick);
            this.m_starBuildingViewModel.SbPuzzleButton.onClick.RemoveListener(this.OnPuzzleButtonClick);
            this.m_starBuildingViewModel.SbMapButton.onClick.RemoveListener(this.OnMapButtonClick);
        }

        /// <summary>
        /// Shows the shared menu widgets and refreshes the star count. It then picks the location
        /// index, sets arrow visibility and interactability, sets puzzle button visibility and
        /// rebuilds the layout. Steps later in the method override earlier ones.
        /// </summary>
        private void OpenStarBuildingView()
        {
            this.m_commonMenuViewModel.StarsCountButton.gameObject.SetActive(true);
            this.m_commonMenuViewModel.ButtonMenu.gameObject.SetActive(true);
            // Moves the puzzle button to the end of its parent's child order so a layout group
            // places it last; the layout is rebuilt at the end of this method.
            this.m_starBuildingViewModel.SbPuzzleButton.transform.SetAsLastSibling();
            this.m_commonMenuViewModel.StarBuildingPanelTween.gameObject.SetActive(true);
            this.m_commonMenuViewModel.CommonPanelTween.gameObject.SetActive(true);

            this.UpdateStarCount();

            // A value of -1 is treated below as "no location chosen", which starts the
            // saved-progress fallback.
            var currentIndex = Singleton<ApplicationContainer>.Instance.EventHolder.GetStarBuildingLocationIndex();

            // An active tutorial whose key matches a known star-building key replaces the index
            // here. Any result other than -1 skips the fallback below.
            currentIndex = this.GetIndexIfTutorialActive(currentIndex);

            // Fallback: start at 0, or at the saved CURRENT_SB_LOCATION when that key exists. Then
            // run the area checks in order. Each check that passes overwrites the index, so the
            // last passing check wins. For example, if both the area-2 and area-3 checks pass, the
            // result is AREA3_INDEX.
            if (currentIndex == -1)
            {
                currentIndex = 0;

                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.CURRENT_SB_LOCATION))
                {
                    currentIndex =
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.CURRENT_SB_LOCATION, 0);
                }

                // Area 2 needs both the chapter threshold and SB_2_OPEN_LEVEL_NUMBER completed
                // levels, and is chosen only while the LOCATION_1_OPENED key is absent.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                   .GetCurrentPuzzleIndex() >=
                    Singleton<ApplicationContainer>.Instance.GlobalConst.AREA2_ACTIVE_CHAPTER &&
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                   .GetLevelCountComplete() >=
                    Singleton<ApplicationContainer>.Instance.GlobalConst.SB_2_OPEN_LEVEL_NUMBER &&
                    !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.LOCATION_1_OPENED))
                {
                    currentIndex = Singleton<ApplicationContainer>.Instance.GlobalConst.AREA2_INDEX;
                }

                // Area 3 needs only the chapter threshold and the absence of LOCATION_2_OPENED;
                // there is no level-count or tutorial-key condition.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                   .GetCurrentPuzzleIndex() >=
                    Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_ACTIVE_CHAPTER && !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.LOCATION_2_OPENED))
                {
                    currentIndex = Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_INDEX;
                }

                // Areas 4 to 6 also need their TUTORIAL_KEY_OPEN_SB_n key to be present in the
                // game state, alongside the chapter threshold and the absent LOCATION_n_OPENED
                // key.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                   .GetCurrentPuzzleIndex() >=
                    Singleton<ApplicationContainer>.Instance.GlobalConst.AREA4_ACTIVE_CHAPTER &&
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst
                                                                            .TUTORIAL_KEY_OPEN_SB_4) &&
                    !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.LOCATION_3_OPENED))
                {
                    currentIndex = Singleton<ApplicationContainer>.Instance.GlobalConst.AREA4_INDEX;
                }

                // Same pattern for area 5: chapter threshold, TUTORIAL_KEY_OPEN_SB_5 present,
                // LOCATION_4_OPENED absent.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                   .GetCurrentPuzzleIndex() >=
                    Singleton<ApplicationContainer>.Instance.GlobalConst.AREA5_ACTIVE_CHAPTER &&
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst
                                                                            .TUTORIAL_KEY_OPEN_SB_5) &&
                    !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.LOCATION_4_OPENED))
                {
                    currentIndex = Singleton<ApplicationContainer>.Instance.GlobalConst.AREA5_INDEX;
                }

                // Same pattern for area 6: chapter threshold, TUTORIAL_KEY_OPEN_SB_6 present,
                // LOCATION_5_OPENED absent.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                   .GetCurrentPuzzleIndex() >=
                    Singleton<ApplicationContainer>.Instance.GlobalConst.AREA6_ACTIVE_CHAPTER &&
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst
                                                                            .TUTORIAL_KEY_OPEN_SB_6) &&
                    !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.LOCATION_5_OPENED))
                {
                    currentIndex = Singleton<ApplicationContainer>.Instance.GlobalConst.AREA6_INDEX;
                }
            }

            // The int is cast to SBLocation. A value that matches no case in the switch leaves
            // both arrows in whatever active state they already had.
            this.SetSbLocationButtonsActivity((SBLocation)currentIndex);

            // This sets interactability, separately from the visibility set just above. The right
            // arrow can be pressed once the puzzle index reaches the area-2 or the area-3 active
            // chapter.
            this.m_starBuildingViewModel.SbRightButton.interactable = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                                                                    .GetCurrentPuzzleIndex() >= Singleton<ApplicationContainer>.Instance
                                                                                                        .GlobalConst.AREA2_ACTIVE_CHAPTER ||
                                                                       Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                                                                      .GetCurrentPuzzleIndex() >=
                                                                       Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_ACTIVE_CHAPTER;
            // The left arrow's first threshold is one lower than the right arrow's. With a
            // hypothetical AREA2_ACTIVE_CHAPTER of 5, the left arrow is interactable from puzzle
            // index 4 and the right from 5.
            this.m_starBuildingViewModel.SbLeftButton.interactable = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                                                                   .GetCurrentPuzzleIndex() >= Singleton<ApplicationContainer>
                                                                                                       .Instance.GlobalConst.AREA2_ACTIVE_CHAPTER -
                                                                      1 ||
                                                                      Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController
                                                                                                     .GetCurrentPuzzleIndex() >=
                                                                      Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_ACTIVE_CHAPTER;

            // The state key is TUTORIAL_STEP_NUMBER followed by the integer of
            // SBTutorSteps.OpenPuzzleWindow as text, defaulting to 0. The button shows only when
            // that value is exactly 1 and the current puzzle index is not 11, 23 or 35.
            this.m_starBuildingViewModel.SbPuzzleButton.gameObject.SetActive(
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER +
                    ((int)SBTutorSteps.OpenPuzzleWindow).ToString(), 0) ==
                1 &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() != 11 &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() != 23 &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() != 35);

            // Runs after the interactable assignments above so its tutorial lock is the final
            // value.
            this.DisableScrollButtonsForTutorial();

            // Applies the sibling-order and visibility changes to the puzzle button's parent
            // layout in this frame instead of waiting for the next layout pass.
            LayoutRebuilder.ForceRebuildLayoutImmediate(this.m_starBuildingViewModel.SbPuzzleButton.transform.parent as RectTransform);
        }

        /// <summary>
        /// Disables both location arrows only while the tutorial controller is active and its
        /// current tutorial is TUTORIAL_KEY_THIRD_LOCATION_1. It does nothing in every other case.
        /// </summary>
        private void DisableScrollButtonsForTutorial()
        {
            var controller = Singleton<ApplicationContainer>.Instance.TutorialController;

            if (!controller.IsActive)
            {
                return;
            }

            if (controller.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_THIRD_LOCATION_1)
            {
                this.m_starBuildingViewModel.SbRightButton.interactable = false;
                this.m_starBuildingViewModel.SbLeftButton.interactable = false;
            }
        }
        
        /// <summary>
        /// When a tutorial is active, each recognised open or improve tutorial key returns a fixed
        /// area index from GlobalConst. The keys are checked in order and the first match wins. An
        /// inactive tutorial or an unrecognised key returns the input unchanged.
        /// </summary>
        private int GetIndexIfTutorialActive(int currentIndex)
        {
            if (!Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
                return currentIndex;

            var tutorialKey = Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName;

            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA1_INDEX;

            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_INDEX;
            
            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_5)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA5_INDEX;
            
            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA5_INDEX;
            
            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_1)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA1_INDEX;
            
            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_2)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA2_INDEX;
            
            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_3)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_INDEX;
            
            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_4)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA4_INDEX;
            
            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_5)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA5_INDEX;
            
            if (tutorialKey == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_6)
                return Singleton<ApplicationContainer>.Instance.GlobalConst.AREA6_INDEX;

            return currentIndex;
        }

        /// <summary>
        /// Hides exactly the four shared objects that OpenStarBuildingView shows.
        /// </summary>
        private void CloseStarBuildingView()
        {
            this.m_commonMenuViewModel.StarsCountButton.gameObject.SetActive(false);
            this.m_commonMenuViewModel.ButtonMenu.gameObject.SetActive(false);
            this.m_commonMenuViewModel.StarBuildingPanelTween.gameObject.SetActive(false);
            this.m_commonMenuViewModel.CommonPanelTween.gameObject.SetActive(false);
        }

        /// <summary>
        /// Also handles OnSetSBButtonsActivityEvent. It only sets whether the arrows are active
        /// (shown), not whether they can be pressed. The left arrow is shown for every location
        /// except First. The right arrow's condition differs per location, and Sixth always hides
        /// it.
        /// </summary>
        private void SetSbLocationButtonsActivity(SBLocation currentIndex)
        {
            bool isRightButtonActive;

            switch (currentIndex)
            {
                // On the first location the right arrow needs both the area-2 chapter and
                // SB_2_OPEN_LEVEL_NUMBER completed levels, matching the area-2 condition in
                // OpenStarBuildingView.
                case SBLocation.First:
                    this.m_starBuildingViewModel.SbRightButton.gameObject.SetActive(Singleton<ApplicationContainer>.Instance.DataBaseHolder
                                                                               .LevelDataController
                                                                               .GetCurrentPuzzleIndex() >=
                                                                           Singleton<ApplicationContainer>.Instance
                                                                                                          .GlobalConst
                                                                                                          .AREA2_ACTIVE_CHAPTER &&
                                                                           Singleton<ApplicationContainer>.Instance
                                                                                                          .DataBaseHolder
                                                                                                          .LevelDataController
                                                                                                          .GetLevelCountComplete() >=
                                                                           Singleton<ApplicationContainer>.Instance
                                                                                                          .GlobalConst
                                                                                                          .SB_2_OPEN_LEVEL_NUMBER);
                    this.m_starBuildingViewModel.SbLeftButton.gameObject.SetActive(false);
                    break;

                // On the second location the right arrow depends only on the completed level count
                // reaching AREA3_ACTIVE_LEVEL, not on the puzzle index.
                case SBLocation.Second:
                    isRightButtonActive = Singleton<ApplicationContainer>.Instance.DataBaseHolder
                                                                         .LevelDataController.GetLevelCountComplete() >=
                                          Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_ACTIVE_LEVEL;

                    this.m_starBuildingViewModel.SbRightButton.gameObject.SetActive(isRightButtonActive);
                    this.m_starBuildingViewModel.SbLeftButton.gameObject.SetActive(true);
                    break;

                // On the third location the right arrow depends only on the puzzle index reaching
                // AREA4_ACTIVE_CHAPTER.
                case SBLocation.Third:
                    isRightButtonActive = Singleton<ApplicationContainer>.Instance.DataBaseHolder
                                                                         .LevelDataController.GetCurrentPuzzleIndex() >=
                                          Singleton<ApplicationContainer>.Instance.GlobalConst.AREA4_ACTIVE_CHAPTER;

                    this.m_starBuildingViewModel.SbRightButton.gameObject.SetActive(isRightButtonActive);
                    this.m_starBuildingViewModel.SbLeftButton.gameObject.SetActive(true);
                    break;

                // On the fourth location the right arrow needs both the area-5 chapter and
                // SB_5_OPEN_LEVEL_NUMBER completed levels.
                case SBLocation.Fourth:
                    isRightButtonActive = Singleton<ApplicationContainer>.Instance.DataBaseHolder
                                                                         .LevelDataController.GetCurrentPuzzleIndex()>= Singleton<ApplicationContainer>.Instance.GlobalConst.AREA5_ACTIVE_CHAPTER &&
                                          Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete()>= Singleton<ApplicationContainer>.Instance.GlobalConst.SB_5_OPEN_LEVEL_NUMBER;

                    this.m_starBuildingViewModel.SbRightButton.gameObject.SetActive(isRightButtonActive);
                    this.m_starBuildingViewModel.SbLeftButton.gameObject.SetActive(true);
                    break;

                // On the fifth location the right arrow depends only on the puzzle index reaching
                // AREA6_ACTIVE_CHAPTER.
                case SBLocation.Fifth:
                    isRightButtonActive = Singleton<ApplicationContainer>.Instance.DataBaseHolder
                                                                         .LevelDataController.GetCurrentPuzzleIndex() >=
                                          Singleton<ApplicationContainer>.Instance.GlobalConst.AREA6_ACTIVE_CHAPTER;

                    this.m_starBuildingViewModel.SbRightButton.gameObject.SetActive(isRightButtonActive);
                    this.m_starBuildingViewModel.SbLeftButton.gameObject.SetActive(true);
                    break;

                // Sixth is the last case, so there is no next location to move to.
                case SBLocation.Sixth:
                    this.m_starBuildingViewModel.SbRightButton.gameObject.SetActive(false);
                    this.m_starBuildingViewModel.SbLeftButton.gameObject.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Writes the current star total into the counter text, then refreshes the PuzzleOperations
        /// elements.
        /// </summary>
        private void UpdateStarCount()
        {
            this.m_commonMenuViewModel.StarCountText.text = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount().ToString();
            
            this.m_contentOperationsService.UpdateElements(ContentOperationsType.PuzzleOperations);
        }

        /// <summary>
        /// The isAnimated flag is not read; every loading-screen finish checks the one-shot flag.
        /// </summary>
        private void OnLoadingFinish(bool isAnimated)
        {
            this.OpenSBWindowIfNeeded();
        }
        
        /// <summary>
        /// One-shot request flag on the shared menu model. When set, it moves the in-game panel
        /// elements, shows the main tasks window and clears the flag, so later loading finishes do
        /// nothing until something sets it again.
        /// </summary>
        private void OpenSBWindowIfNeeded()
        {
            if (!this.m_commonMenuViewModel.OpenSbWindowAfterLoading)
                return;

            Singleton<ApplicationContainer>.Instance.EventHolder.IngamePanelElementsMove(true);
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowMainTasksWindow(false);

            this.m_commonMenuViewModel.OpenSbWindowAfterLoading = false;
        }

        /// <summary>
        /// Locks the arrows for the configured delay and raises the raycast blocker, with Timer
        /// lowering it 0.5 s later. It then plays the switch sound, tells the tutorial, and
        /// requests a move of +1 location.
        /// </summary>
        private void OnNextLocationButtonClick()
        {
            this.DelaySbLocationButtons();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetRaycastBlockerActivity(true);
            this.Timer();
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("starbuild/Loc Switch");

            this.m_tutorialController.SbNextLocationButtonClick();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeStarBuildingLocation(1);
        }

        /// <summary>
        /// Same sequence as the next-location click but requests -1, and does not notify the
        /// tutorial controller.
        /// </summary>
        private void OnPrevLocationButtonClick()
        {
            this.DelaySbLocationButtons();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetRaycastBlockerActivity(true);
            this.Timer();
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("starbuild/Loc Switch");

            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeStarBuildingLocation(-1);
        }

        /// <summary>
        /// Builds a DOTween sequence: the first callback turns the arrows off at once, then it
        /// waits DelayBetweenSbScrollButtons seconds and turns them back on. SetRecyclable lets
        /// DOTween reuse the sequence object once it finishes.
        /// </summary>
        private void DelaySbLocationButtons()
        {
            var delayedButtonsOff = DOTween.Sequence();
            delayedButtonsOff.SetRecyclable(true);

            delayedButtonsOff.AppendCallback(() =>
            {
                // SetActiveStarBuildingControls(false) sets both arrows non-interactable without
                // hiding them.
                this.SetActiveStarBuildingControls(false);
            });

            delayedButtonsOff.AppendInterval(this.m_starBuildingViewModel.DelayBetweenSbScrollButtons);

            delayedButtonsOff.AppendCallback(() =>
            {
                // Re-enabling recomputes interactability from progress rather than restoring the
                // values from before the click.
                this.SetActiveStarBuildingControls(true);
            });
        }

        /// <summary>
        /// SbPuzzleButtonTutorClick returns true when the tutorial consumed the click. Only
        /// otherwise is the default puzzle redirect raised.
        /// </summary>
        private void OnPuzzleButtonClick()
        {
            if (!this.m_tutorialController.SbPuzzleButtonTutorClick())
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleButtonClick((int)StarBuildingRedirectOptions.Default);
            }
        }

        /// <summary>
        /// Raises the blocker for 0.5 s and plays the StarBuy sound. It then tells the tutorial,
        /// closes any step tutorial, shows the main tasks window and asks for the current chapter
        /// progress to update.
        /// </summary>
        private void OnTasksFromStarBuildingButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetRaycastBlockerActivity(true);
            this.Timer();
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("starbuild/Enter StarBuy");

            this.m_tutorialController.SbTasksButtonClick();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowMainTasksWindow(false);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnUpdateCurrentChapterProgress();
        }

        /// <summary>
        /// Each call starts its own sequence that waits 0.5 s, kills itself and lowers the raycast
        /// blocker. There is no shared handle, so overlapping calls each lower the blocker
        /// independently.
        /// </summary>
        private void Timer()
        {
            var delayedCall = DOTween.Sequence();
            delayedCall.AppendInterval(0.5f).AppendCallback(() =>
            {
                delayedCall.Kill();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetRaycastBlockerActivity(false);
            });
        }

        /// <summary>
        /// The tutorial controller receives CallMapLoading as a callback. When it returns true it
        /// has taken over the click, and this method returns without playing the sound or loading
        /// the map itself.
        /// </summary>
        private void OnMapButtonClick()
        {
            if (this.m_tutorialController.SbMapButtonTutorClick(() =>
            {
                this.CallMapLoading();
            }))
                return;

            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("starbuild/EnterMap EnterStarbuild");
            this.CallMapLoading();
        }

        /// <summary>
        /// Closes any step tutorial and exits to the map. It loads the map for
        /// SessionData.CurrentMapChapter, then unloads the level and puzzle. Switching to
        /// MapPanelController is the last step.
        /// </summary>
        private void CallMapLoading()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnExitToMap(false, -1, true);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadMap(
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData
                                               .CurrentMapChapter,
                false);

            Singleton<ApplicationContainer>.Instance.EventHolder.OnUnloadLevel();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnUnloadPuzzle();

            this.m_inGamePanelStateMachine.Enter<MapPanelController>();
        }

        /// <summary>
        /// Also handles OnSetActiveStarBuildingControlsEvent. False locks both arrows. True
        /// recomputes both from the same puzzle-index condition: interactable once the index
        /// reaches the area-2 or area-3 active chapter.
        /// </summary>
        private void SetActiveStarBuildingControls(bool value)
        {
            if (value)
            {
                this.m_starBuildingViewModel.SbRightButton.interactable = Singleton<ApplicationContainer>
                                                                                        .Instance.DataBaseHolder
                                                                                        .LevelDataController
                                                                                        .GetCurrentPuzzleIndex() >=
                                                                            Singleton<ApplicationContainer>.Instance
                                                                                .GlobalConst.AREA2_ACTIVE_CHAPTER ||
                                                                            Singleton<ApplicationContainer>.Instance
                                                                                .DataBaseHolder.LevelDataController
                                                                                .GetCurrentPuzzleIndex() >=
                                                                            Singleton<ApplicationContainer>.Instance
                                                                                .GlobalConst.AREA3_ACTIVE_CHAPTER;

                this.m_starBuildingViewModel.SbLeftButton.interactable = Singleton<ApplicationContainer>
                                                                                       .Instance.DataBaseHolder
                                                                                       .LevelDataController
                                                                                       .GetCurrentPuzzleIndex() >=
                                                                           Singleton<ApplicationContainer>.Instance
                                                                               .GlobalConst.AREA2_ACTIVE_CHAPTER ||
                                                                           Singleton<ApplicationContainer>.Instance
                                                                               .DataBaseHolder.LevelDataController
                                                                               .GetCurrentPuzzleIndex() >=
                                                                           Singleton<ApplicationContainer>.Instance
                                                                                .GlobalConst.AREA3_ACTIVE_CHAPTER;
            }
            else
            {
                this.m_starBuildingViewModel.SbRightButton.interactable = false;
                this.m_starBuildingViewModel.SbLeftButton.interactable = false;
            }
        }

        /// <summary>
        /// Shows the StarBuy button and sets the location name's localization term to
        /// STARBUILDING_LOCALIZATION_PATH followed by the key. Then it refreshes the notification
        /// image.
        /// </summary>
        private void OnSBLocationOpen(int index, string key)
        {
            this.m_starBuildingViewModel.StarBuyButton.gameObject.SetActive(true);
            this.m_starBuildingViewModel.LocationNameText.Term =
                Singleton<ApplicationContainer>.Instance.GlobalConst.STARBUILDING_LOCALIZATION_PATH + key;

            this.SetSbNotificationImage();
        }

        /// <summary>
        /// Also handles OnAchievementsProgressUpdatedEvent, so achievement updates and location
        /// openings both refresh the image from m_isMapNotificationActive.
        /// </summary>
        private void SetSbNotificationImage()
        {
            this.m_starBuildingViewModel.SbNotificationImage.SetActive(this.m_isMapNotificationActive);
        }

        /// <summary>
        /// Called from Enter before UpdateElements so both counters take part in the refresh.
        /// </summary>
        private void RegisterContentOperationElements()
        {
            this.m_contentOperationsService.RegisterNewElement(this.m_starBuildingViewModel.TasksContentCounter);
            this.m_contentOperationsService.RegisterNewElement(this.m_starBuildingViewModel.PuzzleContentCounter);
        }

        /// <summary>
        /// Called from Exit; removes the same two counters that Enter registered.
        /// </summary>
        private void DeRegisterContentOperationElements()
        {
            this.m_contentOperationsService.DeRegisterElement(m_starBuildingViewModel.TasksContentCounter);
            this.m_contentOperationsService.DeRegisterElement(m_starBuildingViewModel.PuzzleContentCounter);
        }
    }
}
