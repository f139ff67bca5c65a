/*
 * Turns tutorial progress into UI changes on the in-game panel, and panel clicks into tutorial
 * progress. Two global events drive it; both are subscribed in Initialize and removed in Dispose.
 * One event shows a text panel for a numbered step, and the other locks, unlocks or highlights
 * controls for a named tutorial at a step index. Public click hooks compare the current tutorial
 * name and step with GlobalConst keys and raise NextStep, Complete or Skip. Controls come from the
 * view models given to the constructor. Lasting progress sits in GameState keys built from
 * TUTORIAL_STEP_NUMBER plus a step number.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using DG.Tweening;
using System.Collections.Generic;
using UI.Panel.InGamePanel.Models;
using UI.Panel.InGamePanel.Models.LevelModels;
using UI.Panel.InGamePanel.Models.MapModels;
using UI.Panel.InGamePanel.Models.PuzzleModels;
using UI.Panel.InGamePanel.Models.StarbuildingModels;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Panel.InGamePanel.Controllers.CommonPanels.TutorialPanel
{
    /// <summary>
    /// An in-game panel state that holds no tutorial state of its own. Every decision re-reads the
    /// tutorial controller, GlobalConst and GameState through the ApplicationContainer singleton,
    /// so the outcome of a call depends on what those hold at that moment.
    /// </summary>
    public class GamePanelTutorialController : InGamePanelState
    {
        /// <summary>
        /// Computed on every read, not cached. SbButtonTutorialClick reads it after raising three
        /// TutorialTriggered calls, so it sees whatever those calls left in the tutorial
        /// controller.
        /// </summary>
        private bool m_isTutorialActive => Singleton<ApplicationContainer>.Instance.TutorialController.IsActive;
        /// <summary>
        /// Also re-read on every access. A chain of comparisons against it sees one value only as
        /// long as nothing between the comparisons raises a trigger; the else-if chains below raise
        /// at most one trigger, and only after the match.
        /// </summary>
        private string m_currentTutorialName => Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName;

        /// <summary>
        /// Menu view model: menu, energy, crystal and stars buttons, the energy label, the map,
        /// puzzle and star-building panel tweens, and the tutorial panel object.
        /// </summary>
        private CommonMenuViewModel m_menuViewModel;
        /// <summary>
        /// Level view model: hint, line-hint, time-freeze and help buttons, the timer and combo
        /// objects, the ice-drop renderers whose sorting orders the time-freeze tutorial changes,
        /// and the wildcard model.
        /// </summary>
        private CommonLevelViewModel m_levelViewModel;
        /// <summary>
        /// Used only by the level-bot tutorial, which highlights score, lamp and portrait objects
        /// for the player at step 1 and for the bot at step 2.
        /// </summary>
        private BotModeViewModel m_botViewModel;
        /// <summary>
        /// Used only by the association tutorial, which always reaches for the first entry of
        /// SiluetImages.
        /// </summary>
        private SiluetsModeViewModel m_siluetsViewModel;
        /// <summary>
        /// Used only by the fake card-spot tutorial, which highlights and then disables the
        /// skip-card button.
        /// </summary>
        private CardSpotModeViewModel m_cardSpotViewModel;
        /// <summary>
        /// Star-building view model: map, puzzle, left/right and star-buy buttons. SbLeftButton and
        /// SbRightButton are outside the common set and are always switched by hand.
        /// </summary>
        private StarBuildingViewModel m_starBuildingViewModel;
        /// <summary>
        /// Map view model: map puzzle, tasks, season and left/right buttons, all in the common set,
        /// plus MapStarBuildingButton, which is not in that set.
        /// </summary>
        private MapViewModel m_mapViewModel;
        /// <summary>
        /// Puzzle view model: the puzzle-to-star-building button and the PuzzleText object, whose
        /// parent is highlighted by the puzzle tutorials.
        /// </summary>
        private PuzzleViewModel m_puzzleViewModel;
        private OddOneModeViewModel m_oddModViewModel;

        /// <summary>
        /// Only stores references; nothing is null-checked. Each view model is first dereferenced
        /// when an event or click reaches a branch that uses it, so a missing one fails at that
        /// point rather than at construction.
        /// </summary>
        public GamePanelTutorialController(CommonMenuViewModel menuViewModel,
            CommonLevelViewModel levelViewModel,
            BotModeViewModel botViewModel,
            SiluetsModeViewModel siluetsViewModel,
            CardSpotModeViewModel cardSpotViewModel,
            StarBuildingViewModel starBuildingViewModel,
            MapViewModel mapViewModel,
            PuzzleViewModel puzzleViewModel,
            OddOneModeViewModel oddOneModeViewModel)
        {
            m_menuViewModel = menuViewModel;
            m_levelViewModel = levelViewModel;
            m_botViewModel = botViewModel;
            m_siluetsViewModel = siluetsViewModel;
            m_cardSpotViewModel = cardSpotViewModel;
            m_starBuildingViewModel = starBuildingViewModel;
            m_mapViewModel = mapViewModel;
            m_puzzleViewModel = puzzleViewModel;
            m_oddModViewModel = oddOneModeViewModel;
        }

        /// <summary>
        /// Must run before tutorial events are expected; until then neither ShowTutorialText nor
        /// SwitchTutorialObjects is attached and those events leave this panel untouched.
        /// </summary>
        public override void Initialize()
        {
            InitializeEvents();
        }

        /// <summary>
        /// Detaches both handlers. Calling Initialize twice without Dispose would attach them twice
        /// and run every handler twice per event.
        /// </summary>
        public override void Dispose()
        {
            DisposeEvents();
        }

        private void InitializeEvents()
        {
            // Numbered-step text events are routed to ShowTutorialText, which ignores step numbers
            // it has no branch for.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorialTextEvent += ShowTutorialText;
            // Named-tutorial switch events are routed to SwitchTutorialObjects, which receives the
            // tutorial key, step index and whether the step is starting or ending.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
        }

        private void DisposeEvents()
        {
            // When the singleton instance is already null there is no EventHolder to detach from,
            // so unsubscribing is skipped instead of dereferencing null.
            if (Singleton<ApplicationContainer>.Instance == null) return;

            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorialTextEvent -= ShowTutorialText;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
        }

        /// <summary>
        /// Returns true to let the caller go on with its own handling. It returns false only when
        /// it intercepts the click: the current tutorial is WAITFORCOMPLETEPUZZLE and the scene is
        /// not Map. It reads CurrentTutorialName directly and never checks IsActive.
        /// </summary>
        public bool SbFromPuzzleTutorialClick()
        {
            if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE &&
                Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene != Assets.Scripts.System.Application.SceneLoaded.Map)
            {
                // The arguments are the translated question, the header, a null slot, the callback
                // and two button labels. Only the callback, passed fourth, runs the whole exit
                // sequence; nothing here runs until the dialog invokes it.
                Singleton<ApplicationContainer>.Instance.UIController.ShowYesNoDialog(I2.Loc.LocalizationManager.GetTranslation("Tutorial/puzzleOutQuestion"),
                I2.Loc.LocalizationManager.GetTranslation("common/leaving_header"),
                null,
                delegate
                {
                    // The waiting-for-puzzle tutorial is skipped first, so later steps no longer
                    // find it current.
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Skip, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE, 0);
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("starbuild/EnterMap EnterStarbuild");
                    // The chapter is set one below the current map index. For example, a map index
                    // of 3 stores chapter 2, and an index of 0 stores -1. It is written before the
                    // unload and open events below are raised.
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentMapChapter = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex() - 1;
                    // Closes the visible tutorial step, then unloads the map and the puzzle and
                    // opens star building with true. Last, the panel state is switched to
                    // StarBuildingPanelState, in that order.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorialEvent();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnUnloadMap();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnUnloadPuzzle();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnStarBuildingOpen(true);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchInGamePanelState(InGamePanelStateType.StarBuildingPanelState);
                },
                I2.Loc.LocalizationManager.GetTranslation("common/stay_button"),
                I2.Loc.LocalizationManager.GetTranslation("common/leave_button"));
                // False tells the caller the click was consumed; any navigation now happens only
                // through the dialog callback.
                return false;
            }
            return true;
        }

        /// <summary>
        /// The first three triggers fire on every call, whether or not a tutorial is active. They
        /// skip GOTOSTBSCENE and complete NOTCOMPLETEPUZZLE and HALFCOMPLETEPUZZLE, before the
        /// active flag is even read.
        /// </summary>
        public void SbButtonTutorialClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Skip, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GOTOSTBSCENE, 0);
            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE, 0);
            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE, 0);

            // Evaluated after the three triggers above, so this reflects the tutorial controller
            // state those triggers produced.
            if (m_isTutorialActive)
            {
                // LAST_CHAPTER is indexed by the session's CurrentSeason, so that season must be a
                // valid index. For example, with CurrentSeason 1 and LAST_CHAPTER[1] equal to the
                // current puzzle index, the step-29 key is considered.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_CHAPTER[Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason])
                {
                    // The key is TUTORIAL_STEP_NUMBER followed by the text "29". The HasKey check
                    // means it is written with value 1 only once; later clicks leave it alone.
                    if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 29.ToString()))
                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 29.ToString(), 1);
                }
                // Highlights are restored before the step closes. Any tutorial advanced below then
                // starts from un-highlighted UI.
                Singleton<ApplicationContainer>.Instance.EventHolder.RestoreTutorialHighlitedUIObjects();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();

                // At most one of these names matches, so at most one NextStep is raised. A current
                // tutorial not in the list gets no step change, although the highlight restore and
                // step close above still ran.
                if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_THIRD_LOCATION_1)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_THIRD_LOCATION_1, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_5)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_5, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_1)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_1, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_2)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_2, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_3)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_3, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_4)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_4, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_5)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_5, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_6)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_6, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND, 0);
            }
        }

        /// <summary>
        /// Advances only OPEN_SB_2, OPEN_SB_4 or OPEN_SB_6, and only while a tutorial is active.
        /// Any other current name leaves this click with no tutorial effect.
        /// </summary>
        public void SbNextLocationButtonClick()
        {
            if (m_isTutorialActive)
            {
                if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6, 0);
            }
        }

        /// <summary>
        /// For a tutorial that waits on the tasks button, this either advances it to the next step
        /// or completes it. The OPEN_SB and IMPROVE_SB names are completed here with Complete,
        /// while SbButtonTutorialClick only advances them with NextStep.
        /// </summary>
        public void SbTasksButtonClick()
        {
            if (m_isTutorialActive)
            {
                // SBALLTASKCOMPLETE advances only at step 0. At any other step the chain
                // continues, finds no other match for that name, and does nothing.
                if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE &&
                    Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 0)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_THIRD_LOCATION_1)
                {
                    // THIRD_LOCATION_1 advances only from step 1. Steps 0, 2 and later are matched
                    // by the outer branch, which then stops, so the OPEN_SB and IMPROVE_SB checks
                    // after it are never reached for that name.
                    if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 1)
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_THIRD_LOCATION_1, 0);
                }
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_5)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_5, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_1)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_1, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_2)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_2, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_3)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_3, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_4)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_4, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_5)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_5, 0);
                else if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_6)
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_6, 0);
            }
        }

        /// <summary>
        /// Returns true whenever a tutorial is active, because the click is then fully handled
        /// here, either by a dialog or by raising the puzzle click. It returns false when no
        /// tutorial is active, leaving the caller to act.
        /// </summary>
        public bool SbPuzzleButtonTutorClick()
        {
            if (m_isTutorialActive)
            {
                // All three must hold: the current tutorial is SBALLTASKCOMPLETE, fewer than 13
                // levels are complete, and the star-building menu data is not empty. An empty menu
                // list skips the dialog and goes straight to the else branch.
                if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE && Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 13 &&
                    Singleton<ApplicationContainer>.Instance.EventHolder.GetStarBuildingMenuData().Count != 0)
                {
                    // A confirmation dialog. The puzzle click is raised only from its callback, so
                    // nothing changes unless the dialog invokes it.
                    Singleton<ApplicationContainer>.Instance.UIController.ShowYesNoDialog(I2.Loc.LocalizationManager.GetTranslation("Tutorial/SBOutQuestion"),
                    I2.Loc.LocalizationManager.GetTranslation("common/leaving_header"),
                    null,
                    delegate
                    {
                        // Raises the same puzzle-button event, with argument 0, that the else
                        // branch raises directly.
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleButtonClick(0);
                    },
                    I2.Loc.LocalizationManager.GetTranslation("common/stay_button"),
                    I2.Loc.LocalizationManager.GetTranslation("common/leave_button"));
                    // Returns true although the navigation is still pending on the dialog. The
                    // caller must not also navigate.
                    return true;
                }
                else
                {
                    // While the step-23 key has not been stored, the open tutorial step is closed
                    // and its highlighted objects are restored. This clears any highlight on
                    // SbPuzzleButton before leaving.
                    if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 23.ToString()))
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnRestoreTutorialHighlitedUIObjectsEvent();
                    }

                    // Only an exact count of 11 collected puzzles completes SBALLTASKCOMPLETE.
                    // With 10 or 12 the tutorial is left as it is and only the puzzle click
                    // follows.
                    if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount() == 11)
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE, 0);

                    // Raised after the optional completion above, so listeners see the tutorial
                    // already completed when the count was 11.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleButtonClick(0);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// All four triggers are raised on every active click, without comparing the current
        /// tutorial name. The two puzzle tutorials advance a step, GOTOPUZZLESCENEFIRST completes
        /// and GOTOPUZZLESCENE is skipped. The visible step is then closed.
        /// </summary>
        public void MapPuzzleButtonClick()
        {
            if (m_isTutorialActive)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE, 0);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE, 0);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GOTOPUZZLESCENEFIRST, 0);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Skip, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GOTOPUZZLESCENE, 0);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
            }
        }

        /// <summary>
        /// Advances both final-story tutorials, season one and season two, on the same click
        /// without checking which one is current.
        /// </summary>
        public void MapSeasonButtonClick()
        {
            if (m_isTutorialActive)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY, 0);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2, 0);
            }
        }

        /// <summary>
        /// Advances ACHIEVEMENTS only when it is the current tutorial. This pairs with
        /// SwitchTutorialObjects, which enables and highlights MapTasksButton at that tutorial's
        /// step 0.
        /// </summary>
        public void MapTasksButtonClick()
        {
            if (m_isTutorialActive && m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ACHIEVEMENTS)
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ACHIEVEMENTS, 0);
        }

        /// <summary>
        /// onFinish is the caller's own continuation and may be null. It returns true with onFinish
        /// either run now or deferred to a dialog while a tutorial is active, and false without
        /// touching onFinish when none is active.
        /// </summary>
        public bool SbMapButtonTutorClick(System.Action onFinish)
        {
            if (m_isTutorialActive)
            {
                // Uses the same SBALLTASKCOMPLETE and fewer-than-13-levels test as the puzzle
                // button. Unlike SbPuzzleButtonTutorClick, there is no star-building menu data
                // check.
                if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE && Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 13)
                {
                    Singleton<ApplicationContainer>.Instance.UIController.ShowYesNoDialog(I2.Loc.LocalizationManager.GetTranslation("Tutorial/SBOutQuestion"),
                I2.Loc.LocalizationManager.GetTranslation("common/leaving_header"),
                null,
                delegate
                {
                    // The caller's continuation runs first, and only then is SBALLTASKCOMPLETE
                    // completed, both inside the dialog callback.
                    onFinish?.Invoke();
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE, 0);
                },
                I2.Loc.LocalizationManager.GetTranslation("common/stay_button"),
                I2.Loc.LocalizationManager.GetTranslation("common/leave_button"));
                    return true;
                }
                else
                {
                    // Only OUT_TO_MAP_FIRST gets extra handling here. For any other active
                    // tutorial, the click simply runs onFinish immediately.
                    if (m_currentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OUT_TO_MAP_FIRST)
                    {
                        // The Adjust analytics event is sent before the tutorial is completed, and
                        // only for OUT_TO_MAP_FIRST.
                        Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.TutorialCompleteAdjust();
                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, m_currentTutorialName, 0);
                    }
                    // Runs synchronously in this branch, before the method returns true.
                    onFinish?.Invoke();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Wraps one numbered step into a TutorialStepData tagged with DEPRECATED_TUTORIAL, then
        /// hands it to the EventHolder to display. onFinish becomes the OK-button action, and the
        /// three optional flags and indices are copied onto the step data. isDialog and imageKey
        /// are not copied.
        /// </summary>
        private void InitTutorialPanel(int index, Assets.Scripts.System.Application.TutorialWindowType type, string text, System.Action onFinish, bool isHidPanel = false, int indexArrow = -1, bool needOkBtn = false, bool isDialog = false, int indexAvatar = 0, string imageKey = null)
        {
            // The final constructor argument is always false here. The object initializer then
            // sets the OK callback, the hide-panel flag, the arrow index, whether an OK button
            // exists, and the avatar index.
            TutorialStepData tutorialStepData = new TutorialStepData(Singleton<ApplicationContainer>.Instance.GlobalConst.DEPRECATED_TUTORIAL, index, type, text, false)
            {
                OnOkButtonClick = onFinish,
                IsHidPanel = isHidPanel,
                IndexArrow = indexArrow,
                HaveOkButton = needOkBtn,
                IndexAvatar = indexAvatar
            };

            // Only raises the display event; whatever OnOkButtonClick does runs later, when the OK
            // button is clicked.
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowTutorialPanel(tutorialStepData);
        }

        /// <summary>
        /// Sets one value on fourteen buttons across five view models. MapStarBuildingButton,
        /// SbLeftButton, SbRightButton and the hint buttons are not part of this set. Callers that
        /// want a single control usable call this with false first and re-enable the exception
        /// afterwards; the reverse order would lock the exception again.
        /// </summary>
        private void CommonControlsSetInteractable(bool value)
        {
            m_menuViewModel.ButtonMenu.interactable = value;
            m_menuViewModel.BuyEnergyButton.interactable = value;
            m_menuViewModel.BuyCrystalButton.interactable = value;
            m_mapViewModel.MapPuzzleButton.interactable = value;
            m_mapViewModel.MapTasksButton.interactable = value;
            m_mapViewModel.SeasonBtn.interactable = value;
            m_starBuildingViewModel.SbMapButton.interactable = value;
            m_levelViewModel.HelpButton.interactable = value;
            m_puzzleViewModel.PuzzleStarBuildingButton.interactable = value;
            m_mapViewModel.LeftMapButton.interactable = value;
            m_mapViewModel.RightMapButton.interactable = value;
            m_starBuildingViewModel.StarBuyButton.interactable = value;
            m_starBuildingViewModel.SbPuzzleButton.interactable = value;
            m_menuViewModel.StarsCountButton.interactable = value;
        }

        /// <summary>
        /// Dispatches on a numbered step. Steps 3, 14 to 17 and 20 to 26 each have a branch, and
        /// any other number returns with nothing changed. Each branch locks controls and shows a
        /// panel, except step 20, which shows one only while its GameState key is absent.
        /// </summary>
        private void ShowTutorialText(string text, int tutorialStep, bool needOkBtn)
        {
            // Step 14 locks the common set plus the star-building arrows and buttons. It shows a
            // top panel with the panel-hiding flag set, no arrow (-1) and an OK button, whose
            // action undoes the lock.
            if (tutorialStep == 14)
            {
                m_mapViewModel.MapStarBuildingButton.interactable = false;
                CommonControlsSetInteractable(false);
                m_starBuildingViewModel.SbLeftButton.interactable = false;
                m_starBuildingViewModel.SbRightButton.interactable = false;
                m_starBuildingViewModel.SbPuzzleButton.interactable = false;
                m_starBuildingViewModel.StarBuyButton.interactable = false;
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, delegate
                {
                    // Runs on OK. It re-enables the controls, stores key
                    // TUTORIAL_STEP_NUMBER+"14", closes the step and starts the star-building
                    // tutorial, in that order. SbLeftButton is not re-enabled here, so it keeps
                    // the false set on entry.
                    m_mapViewModel.MapStarBuildingButton.interactable = true;
                    m_starBuildingViewModel.SbRightButton.interactable = true;
                    m_starBuildingViewModel.SbPuzzleButton.interactable = true;
                    CommonControlsSetInteractable(true);
                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                    // tutorialStep is captured by the lambda and is 14 whenever this callback
                    // runs, so the key written is TUTORIAL_STEP_NUMBER followed by "14".
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + tutorialStep.ToString(), 1);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSBTutorial();
                }, true, -1, true);
            }
            else if (tutorialStep == 3)
            {
                // Step 3 shows a bottom panel with arrow index 6 and an OK button. On OK it stores
                // key "3", closes the step and starts the star-buy tutorial, but never unlocks the
                // common controls itself.
                CommonControlsSetInteractable(false);
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Bottom, text, delegate
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 3.ToString(), 1);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowStarBuyTutorial();
                }, false, 6, true);
            }
            else if (tutorialStep == 15)
            {
                // Step 15 has no callback. The common controls stay locked until a later switch
                // event unlocks them, for example DEPRECATED_TUTORIAL ending.
                CommonControlsSetInteractable(false);
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Bottom, text, null, false, 7);
            }
            else if (tutorialStep == 16)
            {
                // Step 16 leaves only SbMapButton usable. It is enabled after the bulk lock
                // because that lock includes it; the other star-building buttons and
                // MapStarBuildingButton are switched off one by one.
                m_mapViewModel.MapStarBuildingButton.interactable = false;
                CommonControlsSetInteractable(false);
                m_starBuildingViewModel.SbMapButton.interactable = true;
                m_starBuildingViewModel.SbPuzzleButton.interactable = false;
                m_starBuildingViewModel.SbRightButton.interactable = false;
                m_starBuildingViewModel.StarBuyButton.interactable = false;
                // Panel elements are snapped into place, with argument 0, before the map button is
                // highlighted, so the highlight is taken at the final position.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                {
                    m_starBuildingViewModel.SbMapButton.transform
                });
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, null, false, 1);
                // Unlike steps 14 and 3, step 16 marks itself done as soon as it is shown, not
                // when an OK is clicked. Star-building camera input is then forced off.
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 16.ToString(), 1);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnForceChangeSBCameraInputAvailability(false);
            }
            else if (tutorialStep == 20)
            {
                // Step 20 shows only while key TUTORIAL_STEP_NUMBER+"20" is absent; once present,
                // the event is ignored. This method never writes that key.
                if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + tutorialStep.ToString()))
                {
                    // The button's GameObject is activated and made interactable, and its parent,
                    // not the button itself, is highlighted.
                    m_mapViewModel.MapStarBuildingButton.gameObject.SetActive(true);
                    m_mapViewModel.MapStarBuildingButton.interactable = true;
                    InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, null, false, 1);
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                    {
                        m_mapViewModel.MapStarBuildingButton.transform.parent
                    });
                }
            }
            else if (tutorialStep == 21)
            {
                // Step 21 leaves only StarBuyButton usable. It highlights that button's parent and
                // shows a top panel with arrow index 2.
                m_mapViewModel.MapStarBuildingButton.interactable = false;
                CommonControlsSetInteractable(false);
                m_starBuildingViewModel.SbRightButton.interactable = false;
                m_starBuildingViewModel.SbMapButton.interactable = false;
                m_starBuildingViewModel.SbPuzzleButton.interactable = false;
                m_starBuildingViewModel.StarBuyButton.interactable = true;
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                {
                    m_starBuildingViewModel.StarBuyButton.transform.parent
                });
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, null, false, 2);
                // SetAsLastSibling moves each object to the end of its parent's children. In uGUI
                // later siblings draw over earlier ones, so if the two objects share a parent the
                // star-building panel ends up drawn above the tutorial panel.
                m_menuViewModel.TutorialPanelObject.transform.SetAsLastSibling();
                m_menuViewModel.StarBuildingPanelTween.transform.SetAsLastSibling();
            }
            else if (tutorialStep == 22)
            {
                // Step 22 matches step 15: a bottom panel with arrow index 7, no callback, and the
                // controls left locked.
                CommonControlsSetInteractable(false);
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Bottom, text, null, false, 7);
            }
            else if (tutorialStep == 17)
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, delegate { OnTutorialFinishAction(); }, true);
            else if (tutorialStep == 23)
            {
                // Step 23 highlights SbPuzzleButton only in the StarBuilding scene, after
                // activating and enabling it. In any other scene it only snaps the panel elements.
                // The top panel with arrow index 1 is shown in both cases.
                if (Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene == Assets.Scripts.System.Application.SceneLoaded.StarBuilding)
                {
                    m_mapViewModel.MapStarBuildingButton.interactable = false;
                    CommonControlsSetInteractable(false);
                    m_starBuildingViewModel.SbMapButton.interactable = false;
                    m_starBuildingViewModel.SbPuzzleButton.gameObject.SetActive(true);
                    m_starBuildingViewModel.SbPuzzleButton.interactable = true;
                    m_starBuildingViewModel.SbRightButton.interactable = false;
                    m_starBuildingViewModel.StarBuyButton.interactable = false;
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                    {
                        m_starBuildingViewModel.SbPuzzleButton.transform
                    });
                }
                else
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                // Reached from both scene branches, so the step-23 text appears whether or not
                // anything was highlighted.
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, null, false, 1);
            }
            else if (tutorialStep == 24)
            {
                // Step 24 locks the map arrows and the star-building button as well as the common
                // set. It shows a panel with the hide flag and an OK button.
                m_mapViewModel.LeftMapButton.interactable = false;
                m_mapViewModel.RightMapButton.interactable = false;
                m_mapViewModel.MapStarBuildingButton.interactable = false;
                CommonControlsSetInteractable(false);
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, delegate
                {
                    // On OK it unlocks, stores key TUTORIAL_STEP_NUMBER+"24" through the captured
                    // step number, closes the step and starts the puzzle tutorial.
                    CommonControlsSetInteractable(true);
                    m_mapViewModel.LeftMapButton.interactable = true;
                    m_mapViewModel.RightMapButton.interactable = true;
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + tutorialStep.ToString(), 1);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowPuzzleTutorial();
                }, true, -1, true);
            }
            else if (tutorialStep == 25)
            {
                // Step 25 locks the puzzle and map star-building buttons and the arrows. Its panel
                // sets the hide flag, uses arrow index 5, and has no callback or OK button.
                m_mapViewModel.MapStarBuildingButton.interactable = false;
                m_puzzleViewModel.PuzzleStarBuildingButton.interactable = false;
                CommonControlsSetInteractable(false);
                m_mapViewModel.LeftMapButton.interactable = false;
                m_mapViewModel.RightMapButton.interactable = false;
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, null, true, 5);
            }
            else
            {
                // The final else catches every step not handled above. Anything other than 26
                // leaves here with no UI change.
                if (tutorialStep != 26)
                {
                    return;
                }
                // Step 26 leaves only the left map arrow usable. It is enabled after the bulk
                // lock, shown with arrow index 31, snapped into place and highlighted.
                m_mapViewModel.MapStarBuildingButton.interactable = false;
                CommonControlsSetInteractable(false);
                m_mapViewModel.LeftMapButton.interactable = true;
                InitTutorialPanel(tutorialStep, Assets.Scripts.System.Application.TutorialWindowType.Top, text, null, false, 31);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                {
                    m_mapViewModel.LeftMapButton.transform
                });
            }

            // Used only as the OK action of step 17. It closes the step before storing key
            // TUTORIAL_STEP_NUMBER+"17" and then starts the star-building tutorial; unlike step
            // 14, it writes the key after closing.
            void OnTutorialFinishAction()
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 17.ToString(), 1);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSBTutorial();
            }
        }

        /// <summary>
        /// Applies a named tutorial's per-step UI. isActive true usually locks the common controls
        /// and then enables and highlights the one object that step targets; false unlocks. Names
        /// with no branch do nothing. For many names only some indices have a special case, and the
        /// remaining active indices just leave the lock in place.
        /// </summary>
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            // HEAP and DOUBLEHEAP ignore the index. Active locks the three hint buttons and the
            // common set; inactive unlocks the same controls.
            if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HEAP || name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_DOUBLEHEAP)
            {
                if (isActive)
                {
                    m_levelViewModel.ButtonHint.interactable = false;
                    m_levelViewModel.LineHintButton.interactable = false;
                    m_levelViewModel.TimeFreezeHintButton.interactable = false;
                    CommonControlsSetInteractable(false);
                    return;
                }
                m_levelViewModel.ButtonHint.interactable = true;
                m_levelViewModel.LineHintButton.interactable = true;
                m_levelViewModel.TimeFreezeHintButton.interactable = true;
                CommonControlsSetInteractable(true);
                return;
            }
            else
            {
                // GAMESTART ignores the index. Active refreshes the energy label, locks controls,
                // and hides the map panel and both map arrows. Inactive unlocks, moves the panel
                // elements in with true, and reshows the map panel.
                if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GAMESTART)
                {
                    if (isActive)
                    {
                        // Written as current over maximum. For example, EnergyCount 3 and
                        // MaxEnergy 5 give "3/5".
                        m_menuViewModel.EnergyCount.text = string.Format("{0}/{1}", Singleton<ApplicationContainer>.Instance.EnergyController.EnergyCount, Singleton<ApplicationContainer>.Instance.EnergyController.MaxEnergy);
                        CommonControlsSetInteractable(false);
                        m_menuViewModel.MapPanelTween.gameObject.SetActive(false);
                        m_mapViewModel.LeftMapButton.gameObject.SetActive(false);
                        m_mapViewModel.RightMapButton.gameObject.SetActive(false);
                        return;
                    }
                    CommonControlsSetInteractable(true);
                    Singleton<ApplicationContainer>.Instance.EventHolder.IngamePanelElementsMove(true);
                    m_menuViewModel.MapPanelTween.gameObject.SetActive(true);
                    return;
                }
                else
                {
                    // FIRSTLEVEL has three cases: index 0 (layout hidden), index 4 (hint
                    // highlighted), and every other index (all hints locked). Each case has an
                    // active and an inactive form.
                    if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FIRSTLEVEL)
                    {
                        if (index == 0)
                        {
                            if (isActive)
                            {
                                // Index 0 active hides the puzzle and map panels and both arrows,
                                // and activates the BuyCrystalButton GameObject. That button's
                                // interactability is still set to false by the bulk lock.
                                m_mapViewModel.MapStarBuildingButton.interactable = false;
                                m_menuViewModel.PuzzlePanelTween.gameObject.SetActive(false);
                                CommonControlsSetInteractable(false);
                                m_menuViewModel.MapPanelTween.gameObject.SetActive(false);
                                m_mapViewModel.LeftMapButton.gameObject.SetActive(false);
                                m_mapViewModel.RightMapButton.gameObject.SetActive(false);
                                m_menuViewModel.BuyCrystalButton.gameObject.SetActive(true);
                                return;
                            }
                            else
                            {
                                // Index 0 inactive re-enables the controls and reshows the map
                                // panel. The puzzle panel and map arrows are not reactivated in
                                // this branch.
                                m_mapViewModel.MapStarBuildingButton.interactable = true;
                                CommonControlsSetInteractable(true);
                                m_menuViewModel.MapPanelTween.gameObject.SetActive(true);
                            }
                        }
                        else
                        {
                            if(index == 4)
                            {
                                if (isActive)
                                {
                                    // Index 4 highlights HintObject and locks the line and
                                    // time-freeze hints. ButtonHint is not touched, so it keeps
                                    // its earlier state.
                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                {
                                    m_levelViewModel.HintObject.transform
                                });
                                    m_mapViewModel.MapStarBuildingButton.interactable = false;
                                    CommonControlsSetInteractable(false);
                                    m_levelViewModel.LineHintButton.interactable = false;
                                    m_levelViewModel.TimeFreezeHintButton.interactable = false;
                                }
                                else
                                {
                                    m_mapViewModel.MapStarBuildingButton.interactable = true;
                                    CommonControlsSetInteractable(true);
                                    m_levelViewModel.LineHintButton.interactable = true;
                                    m_levelViewModel.TimeFreezeHintButton.interactable = true;
                                }
                            }
                            else if (isActive)
                            {
                                // Any other FIRSTLEVEL index locks, or unlocks, all three hint
                                // buttons along with the common set and MapStarBuildingButton.
                                m_mapViewModel.MapStarBuildingButton.interactable = false;
                                CommonControlsSetInteractable(false);
                                m_levelViewModel.ButtonHint.interactable = false;
                                m_levelViewModel.LineHintButton.interactable = false;
                                m_levelViewModel.TimeFreezeHintButton.interactable = false;
                            }
                            else
                            {
                                m_mapViewModel.MapStarBuildingButton.interactable = true;
                                CommonControlsSetInteractable(true);
                                m_levelViewModel.ButtonHint.interactable = true;
                                m_levelViewModel.LineHintButton.interactable = true;
                                m_levelViewModel.TimeFreezeHintButton.interactable = true;
                            }
                        }
                    }
                    else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST)
                    {
                        // ENTER_TO_SB_FIRST index 0 leaves only MapStarBuildingButton usable,
                        // snaps the panel elements, and schedules the highlight 0.2 seconds later
                        // on a DOTween sequence.
                        if (index == 0)
                        {
                            if (isActive)
                            {
                                CommonControlsSetInteractable(false);
                                m_mapViewModel.MapStarBuildingButton.interactable = true;
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                // The highlight is deferred 0.2 seconds by the sequence rather
                                // than applied at once after the instant move.
                                Sequence sequence = DOTween.Sequence();
                                sequence.AppendInterval(0.2f);
                                sequence.AppendCallback(delegate
                                {
                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                    {
                                        m_mapViewModel.MapStarBuildingButton.transform
                                    });
                                });
                            }
                        }
                        else if (index == 1)
                        {
                            // Indices 1 and 3 only lock the common set when active. When inactive,
                            // indices 0 to 3 change nothing.
                            if (isActive)
                            {
                                CommonControlsSetInteractable(false);
                            }
                        }
                        else if (index == 2)
                        {
                            // Index 2 enables StarBuyButton, which is otherwise locked by the
                            // common set, snaps the panel elements, and highlights the button's
                            // parent.
                            if (isActive)
                            {
                                m_starBuildingViewModel.StarBuyButton.interactable = true;
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                {
                                    m_starBuildingViewModel.StarBuyButton.transform.parent
                                });
                            }
                        }
                        else if (index == 3)
                        {
                            if (isActive)
                            {
                                CommonControlsSetInteractable(false);
                            }
                        }
                        else
                        {
                            // Any index outside 0 to 3 unlocks the common set whatever isActive
                            // is. For example, index 4 with isActive true still unlocks.
                            CommonControlsSetInteractable(true);
                        }
                    }
                    else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OUT_TO_MAP_FIRST)
                    {
                        // OUT_TO_MAP_FIRST acts only at index 0 when active. It enables
                        // StarBuyButton and highlights the parent of SbMapButton, without calling
                        // the bulk lock, so earlier locks stay as they are.
                        if (index == 0)
                        {
                            if (isActive)
                            {
                                m_starBuildingViewModel.StarBuyButton.interactable = true;
                                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                {
                                    m_starBuildingViewModel.SbMapButton.transform.parent
                                });
                            }
                        }
                    }
                    else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND)
                    {
                        // ENTER_TO_SB_SECOND mirrors the first entry tutorial one index earlier.
                        // Index 0 gives the delayed map-button highlight, 1 the star-buy highlight
                        // and 2 a lock; other indices unlock regardless of isActive.
                        if (index == 0)
                        {
                            if (isActive)
                            {
                                CommonControlsSetInteractable(false);
                                m_mapViewModel.MapStarBuildingButton.interactable = true;
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                Sequence sequence = DOTween.Sequence();
                                sequence.AppendInterval(0.2f);
                                sequence.AppendCallback(delegate
                                {
                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                    {
                                        m_mapViewModel.MapStarBuildingButton.transform
                                    });
                                });
                            }
                        }
                        else if (index == 1)
                        {
                            // Same as ENTER_TO_SB_FIRST index 2: star-buy enabled, panel elements
                            // snapped, and the button's parent highlighted.
                            if (isActive)
                            {
                                m_starBuildingViewModel.StarBuyButton.interactable = true;
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                {
                                    m_starBuildingViewModel.StarBuyButton.transform.parent
                                });
                            }
                        }
                        else if (index == 2)
                        {
                            if (isActive)
                            {
                                CommonControlsSetInteractable(false);
                            }
                        }
                        else
                        {
                            CommonControlsSetInteractable(true);
                        }
                    }
                    else
                    {
                        // ASSOCIATION active locks everything including the hints. Index 0 then
                        // highlights a silhouette container, index 1 reorders the first
                        // silhouette, and every other index immediately unlocks again.
                        if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ASSOCIATION)
                        {
                            if (isActive)
                            {
                                m_mapViewModel.MapStarBuildingButton.interactable = false;
                                CommonControlsSetInteractable(false);
                                m_levelViewModel.ButtonHint.interactable = false;
                                m_levelViewModel.LineHintButton.interactable = false;
                                m_levelViewModel.TimeFreezeHintButton.interactable = false;
                                if (index == 0)
                                {
                                    // Walks three parents up from the first silhouette image, so
                                    // SiluetImages must hold at least one entry with three
                                    // ancestors. For example, image → row → grid → panel
                                    // highlights panel.
                                    Transform transform = m_siluetsViewModel.SiluetImages[0].transform.parent.transform.parent.transform.parent;
                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                    {
                                        transform
                                    });
                                    return;
                                }
                                else if (index == 1)
                                {
                                    // Makes the first silhouette the first child of its parent. In
                                    // uGUI that draws it beneath its siblings.
                                    m_siluetsViewModel.SiluetImages[0].transform.SetAsFirstSibling();
                                    return;
                                }
                                else
                                {
                                    // Active with index 2 or higher ends with everything unlocked,
                                    // the same as the inactive case below.
                                    m_mapViewModel.MapStarBuildingButton.interactable = true;
                                    CommonControlsSetInteractable(true);
                                    m_levelViewModel.ButtonHint.interactable = true;
                                    m_levelViewModel.LineHintButton.interactable = true;
                                    m_levelViewModel.TimeFreezeHintButton.interactable = true;
                                    return;
                                }
                            }
                            else
                            {
                                m_mapViewModel.MapStarBuildingButton.interactable = true;
                                CommonControlsSetInteractable(true);
                                m_levelViewModel.ButtonHint.interactable = true;
                                m_levelViewModel.LineHintButton.interactable = true;
                                m_levelViewModel.TimeFreezeHintButton.interactable = true;
                                return;
                            }
                        }
                        else
                        {
                            // TIMEFREEZE active locks ButtonHint and the common set but never
                            // TimeFreezeHintButton, which stays usable. Index 1 highlights that
                            // button and index 2 highlights the timer.
                            if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TIMEFREEZE)
                            {
                                if (isActive)
                                {
                                    m_levelViewModel.ButtonHint.interactable = false;
                                    CommonControlsSetInteractable(false);
                                    if (index == 1)
                                    {
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.TimeFreezeHintButton.transform
                                        });
                                        return;
                                    }
                                    else if (index == 2)
                                    {
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.TimeObject.transform
                                        });
                                        // Raises every ice-drop renderer to sorting order 23 and
                                        // the timer canvas to 24, so they sort above renderers at
                                        // lower orders. The explicit enumerator in a using block
                                        // behaves like foreach.
                                        using (List<SpriteRenderer>.Enumerator enumerator = m_levelViewModel.TimerIceDropList.GetEnumerator())
                                        {
                                            while (enumerator.MoveNext())
                                            {
                                                SpriteRenderer spriteRenderer = enumerator.Current;
                                                spriteRenderer.sortingOrder = 23;
                                            }
                                        }
                                        m_levelViewModel.TimeFreezeTimerCanvas.sortingOrder = 24;
                                        return;
                                    }
                                }
                                else
                                {
                                    m_levelViewModel.ButtonHint.interactable = true;
                                    CommonControlsSetInteractable(true);

                                    // On deactivation the ice drops are set to 14 and the canvas
                                    // to 15. These are fixed values, not the orders they had
                                    // before step 2.
                                    foreach(var item in m_levelViewModel.TimerIceDropList)
                                    {
                                        item.sortingOrder = 14;
                                    }

                                    m_levelViewModel.TimeFreezeTimerCanvas.sortingOrder = 15;
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT)
                            {
                                // LINEHINT follows the same pattern: ButtonHint and the common set
                                // locked, LineHintButton left usable and highlighted at index 1,
                                // and everything restored on deactivation.
                                if (isActive)
                                {
                                    m_levelViewModel.ButtonHint.interactable = false;
                                    CommonControlsSetInteractable(false);
                                    if (index == 1)
                                    {
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.LineHintButton.transform
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    m_levelViewModel.ButtonHint.interactable = true;
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_MAXCOMBO)
                            {
                                // MAXCOMBO locks ButtonHint and the common set. Only index 3
                                // highlights the combo counter; other active indices just keep the
                                // lock.
                                if (isActive)
                                {
                                    m_levelViewModel.ButtonHint.interactable = false;
                                    CommonControlsSetInteractable(false);
                                    if (index == 3)
                                    {
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.ComboCounterObj.transform
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    m_levelViewModel.ButtonHint.interactable = true;
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ADDTIME)
                            {
                                // ADDTIME leaves ButtonHint untouched, unlike the hint tutorials.
                                // Index 3 highlights the timer object.
                                if (isActive)
                                {
                                    CommonControlsSetInteractable(false);
                                    if (index == 3)
                                    {
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.TimeObject.transform
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_MAGNET)
                            {
                                // MAGNET index 3 highlights the matches object and then three
                                // animated match objects. It uses four separate calls, each with a
                                // one-element list.
                                if (isActive)
                                {
                                    CommonControlsSetInteractable(false);
                                    if (index == 3)
                                    {
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.MatchesAnimatedObject.transform
                                        });
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.AnimatedMatchObject01.transform
                                        });
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.AnimatedMatchObject02.transform
                                        });
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_levelViewModel.AnimatedMatchObject03.transform
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LOCATIONSCROLL)
                            {
                                // LOCATIONSCROLL ignores the index and changes visibility only. It
                                // hides the star-building panel and the menu button while active
                                // and shows them again afterwards; interactability is not touched.
                                if (isActive)
                                {
                                    m_menuViewModel.StarBuildingPanelTween.gameObject.SetActive(false);
                                    m_menuViewModel.ButtonMenu.gameObject.SetActive(false);
                                    return;
                                }
                                m_menuViewModel.StarBuildingPanelTween.gameObject.SetActive(true);
                                m_menuViewModel.ButtonMenu.gameObject.SetActive(true);
                                return;
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE)
                            {
                                // NOTCOMPLETEPUZZLE locks on every active index. Index 0 opens and
                                // highlights the right arrow, index 2 highlights the puzzle text's
                                // parent, and index 3 hands control to the puzzle's star-building
                                // button.
                                if (isActive)
                                {
                                    CommonControlsSetInteractable(false);
                                    if (index == 0)
                                    {
                                        m_mapViewModel.RightMapButton.interactable = true;
                                        Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_mapViewModel.RightMapButton.transform
                                        });
                                        return;
                                    }
                                    else if (index == 2)
                                    {
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_puzzleViewModel.PuzzleText.transform.parent
                                        });
                                        return;
                                    }
                                    else if (index == 3)
                                    {
                                        // The map arrows are disabled by hand before the puzzle
                                        // star-building button is enabled and highlighted as the
                                        // only way forward.
                                        m_mapViewModel.RightMapButton.interactable = false;
                                        m_mapViewModel.LeftMapButton.interactable = false;
                                        m_puzzleViewModel.PuzzleStarBuildingButton.interactable = true;
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_puzzleViewModel.PuzzleStarBuildingButton.transform
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE)
                            {
                                // HALFCOMPLETEPUZZLE locks only at indices 0 and 2. Index 3
                                // enables and highlights the puzzle star-building button without a
                                // fresh lock, and index 1 does nothing.
                                if (isActive)
                                {
                                    if (index == 0)
                                    {
                                        CommonControlsSetInteractable(false);
                                        m_mapViewModel.RightMapButton.interactable = true;
                                        Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_mapViewModel.RightMapButton.transform
                                        });
                                        return;
                                    }
                                    else if (index == 2)
                                    {
                                        CommonControlsSetInteractable(false);
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_puzzleViewModel.PuzzleText.transform.parent
                                        });
                                        return;
                                    }
                                    else if (index == 3)
                                    {
                                        m_puzzleViewModel.PuzzleStarBuildingButton.interactable = true;
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_puzzleViewModel.PuzzleStarBuildingButton.transform
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_SBALLTASKCOMPLETE)
                            {
                                // SBALLTASKCOMPLETE locks first. Index 0 exposes star-buy, index 1
                                // unlocks everything even though the step is active, and index 2
                                // activates, enables and highlights SbPuzzleButton.
                                if (isActive)
                                {
                                    CommonControlsSetInteractable(false);
                                    if (index == 0)
                                    {
                                        CommonControlsSetInteractable(false);
                                        m_starBuildingViewModel.StarBuyButton.interactable = true;
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_starBuildingViewModel.StarBuyButton.transform.parent
                                        });
                                        return;
                                    }
                                    else if (index == 1)
                                    {
                                        CommonControlsSetInteractable(true);
                                        return;
                                    }
                                    else if (index == 2)
                                    {
                                        // The panel elements are snapped before SbPuzzleButton is
                                        // activated and highlighted, so the highlight uses the
                                        // final layout.
                                        Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                        m_starBuildingViewModel.SbPuzzleButton.interactable = true;
                                        m_starBuildingViewModel.SbPuzzleButton.gameObject.SetActive(true);
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_starBuildingViewModel.SbPuzzleButton.transform
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GOTOSTBSCENE)
                            {
                                // GOTOSTBSCENE index 0 enables MapStarBuildingButton and
                                // highlights it 0.2 seconds later, without the instant move the
                                // entry tutorials perform.
                                if (isActive)
                                {
                                    CommonControlsSetInteractable(false);
                                    if (index == 0)
                                    {
                                        m_mapViewModel.MapStarBuildingButton.interactable = true;
                                        Sequence sequence = DOTween.Sequence();
                                        sequence.AppendInterval(0.2f);
                                        sequence.AppendCallback(delegate
                                        {
                                            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                            {
                                                m_mapViewModel.MapStarBuildingButton.transform
                                            });
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GOTOPUZZLESCENE || name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GOTOPUZZLESCENEFIRST)
                            {
                                // Both puzzle-scene tutorials share this branch. Only index 0
                                // locks, opens and highlights the right map arrow, and other
                                // active indices change nothing.
                                if (isActive)
                                {
                                    if (index == 0)
                                    {
                                        CommonControlsSetInteractable(false);
                                        m_mapViewModel.RightMapButton.interactable = true;
                                        Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_mapViewModel.RightMapButton.transform
                                        });
                                        return;
                                    }
                                }
                                else
                                {
                                    CommonControlsSetInteractable(true);
                                    return;
                                }
                            }
                            else
                            {
                                // This name is TUTORIAL_STEP_NUMBER followed by "23", the same
                                // string SbPuzzleButtonTutorClick checks in GameState. The index
                                // is ignored; active leaves only MapPuzzleButton usable and
                                // highlighted.
                                if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 23.ToString())
                                {
                                    if (isActive)
                                    {
                                        CommonControlsSetInteractable(false);
                                        m_mapViewModel.MapPuzzleButton.interactable = true;
                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                        {
                                            m_mapViewModel.MapPuzzleButton.transform
                                        });
                                        return;
                                    }
                                    else
                                    {
                                        CommonControlsSetInteractable(true);
                                        return;
                                    }
                                }
                                else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_COMPLETEPUZZLE)
                                {
                                    // COMPLETEPUZZLE locks and highlights the puzzle text's parent
                                    // only at index 0. Other active indices leave the UI as it
                                    // was.
                                    if (isActive)
                                    {
                                        if (index == 0)
                                        {
                                            CommonControlsSetInteractable(false);
                                            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                            {
                                                m_puzzleViewModel.PuzzleText.transform.parent
                                            });
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        CommonControlsSetInteractable(true);
                                        return;
                                    }
                                }
                                else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_GOTO_NEXT_CHAPTER)
                                {
                                    // GOTO_NEXT_CHAPTER active hides the puzzle panel and locks
                                    // everything, including both arrows and the star-building
                                    // button. Index 1 then frees the left arrow and index 3 the
                                    // right arrow.
                                    if (isActive)
                                    {
                                        m_mapViewModel.MapStarBuildingButton.interactable = false;
                                        m_menuViewModel.PuzzlePanelTween.gameObject.SetActive(false);
                                        CommonControlsSetInteractable(false);
                                        m_mapViewModel.LeftMapButton.interactable = false;
                                        m_mapViewModel.RightMapButton.interactable = false;
                                        if (index == 1)
                                        {
                                            m_mapViewModel.LeftMapButton.interactable = true;
                                            Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                            {
                                                m_mapViewModel.LeftMapButton.transform
                                            });
                                            return;
                                        }
                                        else if (index == 3)
                                        {
                                            m_mapViewModel.RightMapButton.interactable = true;
                                            Singleton<ApplicationContainer>.Instance.EventHolder.OnInGamePanelElementsInstantMove(0);
                                            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                            {
                                                m_mapViewModel.RightMapButton.transform
                                            });
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // Deactivation re-enables the arrows and the star-building
                                        // button, but the puzzle panel hidden on activation is not
                                        // reshown here.
                                        m_mapViewModel.MapStarBuildingButton.interactable = true;
                                        CommonControlsSetInteractable(true);
                                        m_mapViewModel.LeftMapButton.interactable = true;
                                        m_mapViewModel.RightMapButton.interactable = true;
                                        return;
                                    }
                                }
                                else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_THIRD_LOCATION_1)
                                {
                                    // THIRD_LOCATION_1 index 0 hides the map puzzle button and
                                    // highlights the star-building button's parent. Index 1 locks
                                    // the star-building arrows and highlights star-buy, the step
                                    // SbTasksButtonClick advances from.
                                    if (isActive)
                                    {
                                        CommonControlsSetInteractable(false);
                                        if (index == 0)
                                        {
                                            m_mapViewModel.MapPuzzleButton.gameObject.SetActive(false);
                                            m_mapViewModel.MapStarBuildingButton.interactable = true;
                                            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                            {
                                                m_mapViewModel.MapStarBuildingButton.transform.parent
                                            });
                                            return;
                                        }
                                        else if (index == 1)
                                        {
                                            m_starBuildingViewModel.SbRightButton.interactable = false;
                                            m_starBuildingViewModel.SbLeftButton.interactable = false;
                                            m_starBuildingViewModel.StarBuyButton.interactable = true;
                                            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                            {
                                                m_starBuildingViewModel.StarBuyButton.transform.parent
                                            });
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // The star-building arrows, which sit outside the common
                                        // set, are restored by hand on deactivation.
                                        m_starBuildingViewModel.SbRightButton.interactable = true;
                                        m_starBuildingViewModel.SbLeftButton.interactable = true;
                                        CommonControlsSetInteractable(true);
                                        return;
                                    }
                                }
                                else
                                {
                                    // These six level tutorials share one rule and ignore the
                                    // index. Active locks the common set and all three hint
                                    // buttons; inactive frees them.
                                    if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRANSFORMATION_LEVEL || name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_DYNAMITE || name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LEAVES || name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_COLOR || name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_STAYING || name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT)
                                    {
                                        if (isActive)
                                        {
                                            CommonControlsSetInteractable(false);
                                            m_levelViewModel.ButtonHint.interactable = false;
                                            m_levelViewModel.LineHintButton.interactable = false;
                                            m_levelViewModel.TimeFreezeHintButton.interactable = false;
                                            return;
                                        }
                                        CommonControlsSetInteractable(true);
                                        m_levelViewModel.ButtonHint.interactable = true;
                                        m_levelViewModel.LineHintButton.interactable = true;
                                        m_levelViewModel.TimeFreezeHintButton.interactable = true;
                                        return;
                                    }
                                    else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_CARDSPOT_FAKE)
                                    {
                                        // CARDSPOT_FAKE locks the hints. Index 1 highlights the
                                        // skip-card button without disabling it, and index 2
                                        // disables it. Deactivation re-enables everything,
                                        // including the skip-card button.
                                        if (isActive)
                                        {
                                            CommonControlsSetInteractable(false);
                                            m_levelViewModel.ButtonHint.interactable = false;
                                            m_levelViewModel.LineHintButton.interactable = false;
                                            m_levelViewModel.TimeFreezeHintButton.interactable = false;
                                            if (index == 1)
                                            {
                                                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                {
                                                    m_cardSpotViewModel.ButtonSkipCard.transform
                                                });
                                            }
                                            if (index == 2)
                                            {
                                                m_cardSpotViewModel.ButtonSkipCard.interactable = false;
                                            }
                                        }
                                        else
                                        {
                                            CommonControlsSetInteractable(true);
                                            m_levelViewModel.ButtonHint.interactable = true;
                                            m_levelViewModel.LineHintButton.interactable = true;
                                            m_levelViewModel.TimeFreezeHintButton.interactable = true;
                                            m_cardSpotViewModel.ButtonSkipCard.interactable = true;
                                        }
                                        return;
                                    }
                                    else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRIPPLEWILD)
                                    {
                                        // TRIPPLEWILD also disables the wildcard button. Index 3
                                        // re-enables it and highlights its container, and
                                        // deactivation restores it with the hints.
                                        if (isActive)
                                        {
                                            CommonControlsSetInteractable(false);
                                            m_levelViewModel.ButtonHint.interactable = false;
                                            m_levelViewModel.LineHintButton.interactable = false;
                                            m_levelViewModel.TimeFreezeHintButton.interactable = false;
                                            m_levelViewModel.WildcardAnimationModel.WildcardButton.interactable = false;
                                            if (index == 3)
                                            {
                                                m_levelViewModel.WildcardAnimationModel.WildcardButton.interactable = true;
                                                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                {
                                                    m_levelViewModel.WildcardAnimationModel.WildcardContainer.transform
                                                });
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            CommonControlsSetInteractable(true);
                                            m_levelViewModel.ButtonHint.interactable = true;
                                            m_levelViewModel.LineHintButton.interactable = true;
                                            m_levelViewModel.TimeFreezeHintButton.interactable = true;
                                            m_levelViewModel.WildcardAnimationModel.WildcardButton.interactable = true;
                                            return;
                                        }
                                    }
                                    else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LEVELBOT)
                                    {
                                        // LEVELBOT highlights three objects at once: at index 1
                                        // the player's score parent, lamp parent and portrait; at
                                        // index 2 the bot's. The lamp parent appears in both
                                        // lists.
                                        if (isActive)
                                        {
                                            CommonControlsSetInteractable(false);
                                            m_levelViewModel.ButtonHint.interactable = false;
                                            m_levelViewModel.LineHintButton.interactable = false;
                                            m_levelViewModel.TimeFreezeHintButton.interactable = false;
                                            if (index == 1)
                                            {
                                                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                {
                                                    m_botViewModel.PlayerScore.transform.parent,
                                                    m_botViewModel.LampImage.transform.parent,
                                                    m_botViewModel.PlayerPortrait.transform
                                                });
                                                return;
                                            }
                                            if (index == 2)
                                            {
                                                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                {
                                                    m_botViewModel.BotScore.transform.parent,
                                                    m_botViewModel.LampImage.transform.parent,
                                                    m_botViewModel.BotPortrait.transform
                                                });
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            CommonControlsSetInteractable(true);
                                            m_levelViewModel.ButtonHint.interactable = true;
                                            m_levelViewModel.LineHintButton.interactable = true;
                                            m_levelViewModel.TimeFreezeHintButton.interactable = true;
                                            return;
                                        }
                                    }
                                    else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_TRAIN)
                                    {
                                        // TRAIN uses the same index-free lock and unlock of the
                                        // common set and hints as the grouped level tutorials
                                        // above.
                                        if (isActive)
                                        {
                                            CommonControlsSetInteractable(false);
                                            m_levelViewModel.ButtonHint.interactable = false;
                                            m_levelViewModel.LineHintButton.interactable = false;
                                            m_levelViewModel.TimeFreezeHintButton.interactable = false;
                                            return;
                                        }
                                        CommonControlsSetInteractable(true);
                                        m_levelViewModel.ButtonHint.interactable = true;
                                        m_levelViewModel.LineHintButton.interactable = true;
                                        m_levelViewModel.TimeFreezeHintButton.interactable = true;
                                        return;
                                    }
                                    else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY)
                                    {
                                        // FINALSTORY activates the season button's GameObject on
                                        // any active index. At index 0 it highlights the button
                                        // and then re-enables it, which the bulk lock had just
                                        // disabled; MapSeasonButtonClick then advances the
                                        // tutorial.
                                        if (isActive)
                                        {
                                            CommonControlsSetInteractable(false);
                                            m_mapViewModel.SeasonBtn.gameObject.SetActive(true);
                                            if (index == 0)
                                            {
                                                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                {
                                                    m_mapViewModel.SeasonBtn.transform
                                                });
                                                m_mapViewModel.SeasonBtn.interactable = true;
                                                return;
                                            }
                                        }
                                        else
                                        {
                                            CommonControlsSetInteractable(true);
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // InitTutorialPanel tags its step data with this same
                                        // name. Its end event unlocks the common set, which covers
                                        // steps such as 15 and 22 that lock without a callback.
                                        // When the step is active, the chain goes on comparing the
                                        // name with the remaining keys.
                                        if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.DEPRECATED_TUTORIAL && !isActive)
                                        {
                                            CommonControlsSetInteractable(true);
                                            return;
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ACHIEVEMENTS)
                                        {
                                            // ACHIEVEMENTS leaves only MapTasksButton usable and
                                            // highlighted at index 0. MapTasksButtonClick then
                                            // raises the next step for it.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    m_mapViewModel.MapTasksButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapTasksButton.transform
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2)
                                        {
                                            // OPEN_SB_2 uses separate if checks, but the index
                                            // matches at most one of them. Touch-camera input is
                                            // turned off at indices 1 and 3 and only turned back
                                            // on when the tutorial deactivates.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                }
                                                if (index == 1)
                                                {
                                                    // SbRightButton is highlighted but not enabled here;
                                                    // since the common set excludes it, it keeps its
                                                    // previous interactable state.
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.SbRightButton.transform
                                                    });
                                                }
                                                if (index == 2)
                                                {
                                                    // At index 2 no input is awaited: after
                                                    // OPEN_LOCATION_TUTORIAL_DELAY the sequence raises
                                                    // NextStep for OPEN_SB_2 on its own, which moves on
                                                    // to the star-buy step.
                                                    Sequence sequence2 = DOTween.Sequence();
                                                    sequence2.AppendInterval(Singleton<ApplicationContainer>.Instance.GlobalConst.OPEN_LOCATION_TUTORIAL_DELAY);
                                                    sequence2.AppendCallback(delegate
                                                    {
                                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_2, 0);
                                                    });
                                                }
                                                if (index == 3)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    // Index 3 enables and highlights the star-buy
                                                    // parent, the step SbTasksButtonClick completes for
                                                    // this tutorial.
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                // Deactivation restores the common set and camera
                                                // touch input, undoing what indices 1 and 3 switched
                                                // off.
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4)
                                        {
                                            // OPEN_SB_4 behaves exactly like OPEN_SB_2: map
                                            // button, right arrow, timed auto-advance after
                                            // OPEN_LOCATION_TUTORIAL_DELAY, then star-buy at index
                                            // 3.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                }
                                                if (index == 1)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.SbRightButton.transform
                                                    });
                                                }
                                                if (index == 2)
                                                {
                                                    Sequence sequence2 = DOTween.Sequence();
                                                    sequence2.AppendInterval(Singleton<ApplicationContainer>.Instance.GlobalConst.OPEN_LOCATION_TUTORIAL_DELAY);
                                                    sequence2.AppendCallback(delegate
                                                    {
                                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_4, 0);
                                                    });
                                                }
                                                if (index == 3)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_5)
                                        {
                                            // OPEN_SB_5 has no right-arrow step. The timed
                                            // auto-advance comes at index 1 and star-buy at index
                                            // 2, one index earlier than the other OPEN_SB
                                            // tutorials.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                }
                                                if (index == 1)
                                                {
                                                    Sequence sequence2 = DOTween.Sequence();
                                                    sequence2.AppendInterval(Singleton<ApplicationContainer>.Instance.GlobalConst.OPEN_LOCATION_TUTORIAL_DELAY);
                                                    sequence2.AppendCallback(delegate
                                                    {
                                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_5, 0);
                                                    });
                                                }
                                                if (index == 2)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6)
                                        {
                                            // OPEN_SB_6 repeats the four-step OPEN_SB_2 pattern,
                                            // with the same delay constant and star-buy at index
                                            // 3.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                }
                                                if (index == 1)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.SbRightButton.transform
                                                    });
                                                }
                                                if (index == 2)
                                                {
                                                    Sequence sequence2 = DOTween.Sequence();
                                                    sequence2.AppendInterval(Singleton<ApplicationContainer>.Instance.GlobalConst.OPEN_LOCATION_TUTORIAL_DELAY);
                                                    sequence2.AppendCallback(delegate
                                                    {
                                                        Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_OPEN_SB_6, 0);
                                                    });
                                                }
                                                if (index == 3)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_1)
                                        {
                                            // Each IMPROVE_SB tutorial has two steps: index 0
                                            // highlights the map's star-building button parent,
                                            // and index 1 turns off camera touch input and exposes
                                            // star-buy. Deactivation restores both.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                    return;
                                                }
                                                if (index == 1)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_2)
                                        {
                                            // IMPROVE_SB_2 is identical to IMPROVE_SB_1 apart from
                                            // the key it matches.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                    return;
                                                }
                                                if (index == 1)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_3)
                                        {
                                            // IMPROVE_SB_3 follows the same two-step pattern;
                                            // SbTasksButtonClick completes it and
                                            // SbButtonTutorialClick advances it.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                    return;
                                                }
                                                if (index == 1)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_4)
                                        {
                                            // IMPROVE_SB_4 follows the same two-step pattern and
                                            // restores camera touch input on deactivation.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                    return;
                                                }
                                                if (index == 1)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_5)
                                        {
                                            // IMPROVE_SB_5 follows the same two-step pattern as
                                            // the other improvement tutorials.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                    return;
                                                }
                                                if (index == 1)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_IMPROVE_SB_6)
                                        {
                                            // IMPROVE_SB_6 is the last improvement tutorial
                                            // handled, with the same two steps and restore.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.MapStarBuildingButton.transform.parent
                                                    });
                                                    return;
                                                }
                                                if (index == 1)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
                                                    m_starBuildingViewModel.StarBuyButton.interactable = true;
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_starBuildingViewModel.StarBuyButton.transform.parent
                                                    });
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
                                                return;
                                            }
                                        }
                                        else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2)
                                        {
                                            // FINALSTORY_SEASON_2 repeats the FINALSTORY handling:
                                            // the season button is activated, highlighted and
                                            // re-enabled at index 0, and deactivation unlocks the
                                            // common set.
                                            if (isActive)
                                            {
                                                CommonControlsSetInteractable(false);
                                                m_mapViewModel.SeasonBtn.gameObject.SetActive(true);
                                                if (index == 0)
                                                {
                                                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>
                                                    {
                                                        m_mapViewModel.SeasonBtn.transform
                                                    });
                                                    m_mapViewModel.SeasonBtn.interactable = true;
                                                    return;
                                                }
                                            }
                                            else
                                            {
                                                CommonControlsSetInteractable(true);
                                                return;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
