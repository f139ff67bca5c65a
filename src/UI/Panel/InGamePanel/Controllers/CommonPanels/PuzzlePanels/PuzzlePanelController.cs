/*
 * Runs the puzzle panel as one state of the in-game panel state machine. Initialize hooks app-wide
 * events and button clicks, and Dispose undoes them. Enter shows the panel and registers a
 * content-operations counter, and Exit hides the panel and removes the counter. Showing the panel
 * decides which map arrows and whether the star-building button appear, based on level progress,
 * the tutorial step and the current season's chapter bounds. The star-building button signals map
 * and puzzle unloading through events, then switches the machine to StarBuildingPanelController.
 */
using Scripts.System.Tools.ContentOperations.Abstractions;
using Scripts.System.Tools.ContentOperations.Internal.Data;
using UI.Panel.InGamePanel.Controllers.CommonPanels.StarbuildingPanels;
using UI.Panel.InGamePanel.Controllers.CommonPanels.TutorialPanel;
using UI.Panel.InGamePanel.Models;
using UI.Panel.InGamePanel.Models.MapModels;
using UI.Panel.InGamePanel.Models.PuzzleModels;
using UI.Panel.InGamePanel.StateMachine;
using UnityEngine;

namespace UI.Panel.InGamePanel.Controllers.CommonPanels.PuzzlePanels
{
    public class PuzzlePanelController : InGamePanelState
    {
        private PuzzleViewModel m_puzzleViewModel;
        private MapViewModel m_mapViewModel;
        private CommonMenuViewModel m_commonMenuViewModel;
        private GamePanelTutorialController m_panelTutorialController;
        private InGamePanelStateMachine m_inGamePanelStateMachine;
        private IContentOperationsService m_contentOperationsService;

        public PuzzlePanelController(
            PuzzleViewModel puzzleViewModel,
            MapViewModel mapViewModel,
            CommonMenuViewModel menuViewModel,
            GamePanelTutorialController panelTutorialController,
            InGamePanelStateMachine inGamePanelStateMachine)
        {
            m_puzzleViewModel = puzzleViewModel;
            m_mapViewModel = mapViewModel;
            m_commonMenuViewModel = menuViewModel;
            m_panelTutorialController = panelTutorialController;
            m_inGamePanelStateMachine = inGamePanelStateMachine;
            // The service is taken once, here, from the application container, so the container
            // must already exist when this controller is constructed. Everything else is read from
            // the container at each use.
            m_contentOperationsService = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.
                Instance.ContentOperationsService;
        }

        /// <summary>
        /// Each subscription made here must be removed in Dispose. Otherwise the long-lived event
        /// holder and buttons keep calling into this controller after it is gone.
        /// </summary>
        public override void Initialize()
        {
            InitializeEvents();
            InitializeButtons();
        }

        public override void Enter()
        {
            // Enter passes true, so the puzzle counter is visible when this state is entered
            // directly.
            OpenPuzzlePanelView(true);
            RegisterContentOperationElements();
            // Registration comes first so that the counter registered just before is included when
            // star-building elements are refreshed.
            m_contentOperationsService.UpdateElements(ContentOperationsType.StarBuildingOperations);
        }

        public override void Exit()
        {
            ClosePuzzlePanelView();
            // Mirrors Enter: the panel is hidden and the same counter element is deregistered.
            DeRegisterContentOperationElements();
        }

        public override void Dispose()
        {
            DisposeEvents();
            DisposeButtons();
        }

        private void InitializeEvents()
        {
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnPuzzleButtonCoreLoopClickEvent += OnPuzzleCounterClick;
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnPuzzleActiveEvent += OpenPuzzlePanelView;
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnDiasablePuzzlePanelEvent += ClosePuzzlePanelView;
        }

        private void DisposeEvents()
        {
            // When the container is already gone, the event handlers are not detached, but the
            // button listeners are still removed by DisposeButtons.
            if (Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance == null)
            {
                return;
            }

            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnPuzzleButtonCoreLoopClickEvent -= OnPuzzleCounterClick;
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnPuzzleActiveEvent -= OpenPuzzlePanelView;
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnDiasablePuzzlePanelEvent -= ClosePuzzlePanelView;
        }

        private void InitializeButtons()
        {
            // The on-screen counter button and the core-loop click event both run
            // OnPuzzleCounterClick, so they share the same tutorial guard.
            m_puzzleViewModel.PuzzleCounterButton.onClick.AddListener(OnPuzzleCounterClick);
            m_puzzleViewModel.PuzzleStarBuildingButton.onClick.AddListener(OnStarBuildingButtonClick);
        }

        private void DisposeButtons()
        {
            m_puzzleViewModel.PuzzleCounterButton.onClick.RemoveListener(OnPuzzleCounterClick);
            m_puzzleViewModel.PuzzleStarBuildingButton.onClick.RemoveListener(OnStarBuildingButtonClick);
        }

        private void OpenPuzzlePanelView(bool isShowCounter = false)
        {
            m_commonMenuViewModel.PuzzlePanelTween.gameObject.SetActive(true);
            m_commonMenuViewModel.CommonPanelTween.gameObject.SetActive(true);
            m_commonMenuViewModel.ButtonMenu.gameObject.SetActive(true);
            m_mapViewModel.CurrentChapterObject.gameObject.SetActive(true);
            // The counter is switched on and then off again when isShowCounter is false, so it
            // ends up visible exactly when the flag is true. Callers that omit the argument hide
            // it.
            m_puzzleViewModel.PuzzleCounter.SetActive(true);
            if (!isShowCounter)
            {
                m_puzzleViewModel.PuzzleCounter.SetActive(false);
            }

            // Star building is offered once at least one level is complete: a count of 0 hides the
            // button, and 1 or more shows it.
            var canShowStarBuilding = Singleton<Assets.Scripts.System.Application.ApplicationContainer>
                    .Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >= 1;

            // While the tutorial is active on step 25, the button stays visible but cannot be
            // clicked.
            var isTutorialStarBuilding = Singleton<Assets.Scripts.System.Application.ApplicationContainer>
                    .Instance.TutorialController.IsActive &&
                Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.TutorialController.
                    CurrentTutorialStepIndex == 25;

            m_puzzleViewModel.PuzzleStarBuildingButton.gameObject.SetActive(canShowStarBuilding);
            m_puzzleViewModel.PuzzleStarBuildingButton.interactable = canShowStarBuilding &&
                                                                      !isTutorialStarBuilding;
            // The arrows depend on the current season's CHAPTER_MIN_MAX pair {min, max}. The left
            // arrow shows when index >= min, and the right arrow (below) shows when index < max.
            // With bounds {3, 7}: index 2 shows only the right arrow, index 5 shows both, and
            // index 7 shows only the left arrow.
            m_mapViewModel.LeftMapButton.gameObject.SetActive(
                Singleton<Assets.Scripts.System.Application.ApplicationContainer>.
                Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() >=
                Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.
                    CHAPTER_MIN_MAX[Singleton<Assets.Scripts.System.Application.ApplicationContainer>.
                        Instance.DataBaseHolder.SessionData.CurrentSeason][0]);
            // Writes the index and the upper chapter bound to the Unity console, with no effect on
            // the panel.
            Debug.Log("Index = " + Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.
                          DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex().ToString() + " LastChapter = " +
                      Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.
                          CHAPTER_MIN_MAX[Singleton<Assets.Scripts.System.Application.ApplicationContainer>.
                              Instance.DataBaseHolder.SessionData.CurrentSeason][1].ToString());
            m_mapViewModel.RightMapButton.gameObject.SetActive(
                Singleton<Assets.Scripts.System.Application.ApplicationContainer>.
                    Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() <
                Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.
                    CHAPTER_MIN_MAX[Singleton<Assets.Scripts.System.Application.ApplicationContainer>.
                        Instance.DataBaseHolder.SessionData.CurrentSeason][1]);
            // The denominator is fixed at 11, so 4 collected puzzles displays "4/11".
            m_puzzleViewModel.PuzzleText.text = string.Format("{0}/11", Singleton<Assets.Scripts.System.
                Application.ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount());
        }

        /// <summary>
        /// Hides the same objects that OpenPuzzlePanelView enables. The star-building button and
        /// map arrows keep their last active state.
        /// </summary>
        private void ClosePuzzlePanelView()
        {
            m_commonMenuViewModel.PuzzlePanelTween.gameObject.SetActive(false);
            m_commonMenuViewModel.CommonPanelTween.gameObject.SetActive(false);
            m_commonMenuViewModel.ButtonMenu.gameObject.SetActive(false);
            m_mapViewModel.CurrentChapterObject.gameObject.SetActive(false);
            m_puzzleViewModel.PuzzleCounter.SetActive(false);
        }

        /// <summary>
        /// Clicks are ignored while any tutorial is active. Otherwise the puzzle loop window is
        /// requested and its sound is played.
        /// </summary>
        private void OnPuzzleCounterClick()
        {
            if (Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                return;
            }

            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder.
                OnShowPuzzleLoopWindow();
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.AudioController.
                OnCoreLoopSound();
        }

        private void OnStarBuildingButtonClick()
        {
            // The tutorial controller acts as a gate: a false result aborts the click before any
            // sound, session data or events are touched.
            if (!m_panelTutorialController.SbFromPuzzleTutorialClick())
            {
                return;
            }

            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.AudioController.
                PlaySound("starbuild/EnterMap EnterStarbuild");
            // The stored chapter is the map index minus one, so a map index of 3 stores chapter 2.
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.
                SessionData.CurrentMapChapter = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.
                    Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex() - 1;
            m_panelTutorialController.SbButtonTutorialClick();
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder.
                OnCloseStepTutorial();
            // Map and puzzle unloading and the star-building opening are all signalled before the
            // state switch, which comes last.
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnUnloadMap();
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnUnloadPuzzle();
            Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.EventHolder
                .OnStarBuildingOpen(true);
            m_inGamePanelStateMachine.Enter<StarBuildingPanelController>();
        }

        private void RegisterContentOperationElements()
        {
            // The same SbContentCounter object is passed to DeRegisterElement in Exit, so Enter
            // and Exit are expected to alternate.
            m_contentOperationsService.RegisterNewElement(m_puzzleViewModel.SbContentCounter);
        }

        private void DeRegisterContentOperationElements()
        {
            m_contentOperationsService.DeRegisterElement(m_puzzleViewModel.SbContentCounter);
        }
    }
}
