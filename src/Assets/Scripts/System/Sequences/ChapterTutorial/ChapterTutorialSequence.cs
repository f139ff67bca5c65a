/*
 * Picks which map tutorial to start when this sequence runs on the map scene, then always
 * releases. A first block resolves three scene-entry tutorial keys once more than two levels are
 * complete. A single else-if chain then checks, in priority order: wheel of fortune, game start,
 * first level, enter name, two scene-entry steps, step 23, final stories, building open and
 * improve steps, puzzle prompts and chapter steps. The chain reads persistent state (GameState
 * keys, level, star and puzzle counts) and per-session SessionData flags. At most one branch of
 * the chain is taken per run. Release fires synchronously, so the sequence never waits for a
 * tutorial to finish.
 */
using I2.Loc;
using Zenject;
using UnityEngine;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.Core;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.Core.Map;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.WheelOfFortune;

namespace Assets.Scripts.System.Sequences.ChapterTutorial
{
    public class ChapterTutorialSequence : ISequence
    {
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;
        /// <summary>
        /// Assigned in Initialize. Execute reads it first thing, so Initialize must run before
        /// Execute.
        /// </summary>
        private ApplicationController m_applicationController;

        public event ISequence.ReleaseHandler Release;

        /// <summary>
        /// Each read builds a new WheelOfFortuneController and asks it again, so no result is
        /// cached between reads.
        /// </summary>
        private bool m_isWOFFreeTryAvailable => new WheelOfFortuneController().FreeTryAvailable();

        [Inject]
        public ChapterTutorialSequence(DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
        }

        public void Initialize()
        {
            m_applicationController = ApplicationContainer.Instance.ApplicationController;
        }

        public void Execute()
        {
            // On any other scene nothing is triggered, and the sequence releases straight away.
            if (m_applicationController.CurrentScene != SceneLoaded.Map)
            {
                Release?.Invoke();
                return;
            }
            
            // This runs on every map visit with three or more completed levels, independently of
            // the chain below. With 3 levels complete all three Resolv triggers fire; with 2
            // complete, none do.
            if (m_dataBaseHolder.LevelDataController.GetLevelCountComplete() > 2)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Resolv, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Resolv, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND);
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Resolv, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_OUT_TO_MAP_FIRST);
            }
            
            // Has top priority once the completed level count reaches WOF_ACTIVE_LEVEL and the
            // stored WOF flag is not 1. While it holds, none of the later branches run.
            if (m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_globalConst.WOF_ACTIVE_LEVEL
                && m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_WOF) != 1)
            {
                // The tutorial starts only when a free try is available and the profile has
                // exactly zero spins. The map-active event is raised before the trigger.
                if (m_isWOFFreeTryAvailable && m_dataBaseHolder.Profiles.CurrentProfile.WOFSpins == 0)
                {
                    ApplicationContainer.Instance.EventHolder.OnMapActive();
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_WOF);
                }
                else
                {
                    // Stores 1 so later runs skip this branch and fall through to the rest of the
                    // chain. No tutorial starts on this run.
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(m_globalConst.TUTORIAL_KEY_WOF, 1);
                }
            }
            else if (ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_GAMESTART) == 0)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_GAMESTART);
            }
            else if (ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_FIRSTLEVEL) == 0)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_FIRSTLEVEL);
            }
            else if (m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == 1 &&
                     ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_ENTERNAME) == 0)
            {
                ApplicationContainer.Instance.EventHolder.OnInGamePanelElementsInstantMove();
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_ENTERNAME);
            }
            else if (m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == 1 && 
                ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount()>=2 &&
                ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST) == 0)
            {
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST);
            }
            else if (m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= 2 &&
                     ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetStarCount() >= 2 &&
                     ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND) == 0)
            {
                var tutorialData = new TutorialData()
                {
                    objects = null,
                    Indexes = null,
                    Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 20)),
                    Z = 9.0f,
                    Step = 20
                };
                // Panel elements are moved instantly before the trigger, as in the enter-name
                // branch.
                ApplicationContainer.Instance.EventHolder.OnInGamePanelElementsInstantMove();
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND);
            }
            else
            {
                // Step keys are the TUTORIAL_STEP_NUMBER prefix with the step number appended as
                // text, e.g. prefix + "17". This branch needs step 17 recorded and step 23 not yet
                // recorded.
                if (ApplicationContainer.Instance.DataBaseHolder.GameState
                    .HasKey(m_globalConst.TUTORIAL_STEP_NUMBER + 17.ToString())
                    && !ApplicationContainer.Instance.DataBaseHolder.GameState
                            .HasKey(m_globalConst.TUTORIAL_STEP_NUMBER + 23.ToString()))
                {
                    Debug.Log("Start 2");
                    GameObject[] uiObj = null;
                    // Step 23 is shown directly through OnShowTutorial with an arrow and no target
                    // objects, not started through TutorialTriggered.
                    var tutorialData = new TutorialData()
                    {
                        objects = uiObj,
                        Indexes = null,
                        Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}", 23)),
                        Z = 9.0f,
                        Step = 23,
                        IsArrow = true
                    };
                    
                    ApplicationContainer.Instance.EventHolder.OnInGamePanelElementsInstantMove();
                    // Objects for the step-23 key are switched, with index 0 and true, before the
                    // tutorial is shown.
                    ApplicationContainer.Instance.EventHolder.SwitchObjectsForTutorial(
                        m_globalConst.TUTORIAL_STEP_NUMBER + 23.ToString(), 0, true);
                    ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                }
                else if (!ApplicationContainer.Instance.TutorialController.IsActive
                         && !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_FINALSTORY)
                         && m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_globalConst.AREA3_ACTIVE_LEVEL
                         && !ApplicationContainer.Instance.DataBaseHolder.SessionData.IsShowWindow)
                {
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start,
                        m_globalConst.TUTORIAL_KEY_FINALSTORY);
                }
                else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                         m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_FINALSTORY) &&
                         !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_THIRD_LOCATION_1) &&
                         m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.AREA3_ACTIVE_LEVEL &&
                         m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == m_globalConst.SB_3_OPEN_CHAPTER_INDEX &&
                         !ApplicationContainer.Instance.DataBaseHolder.SessionData.IsShowWindow)
                {
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_THIRD_LOCATION_1);
                }
                else if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(
                             m_globalConst.HISTORY_END + 0.ToString()))
                {
                    // Exactly one collected piece with NOTCOMPLETEPUZZLE at 0 starts the
                    // not-complete prompt. With 2 pieces the next branch applies instead.
                    if (m_dataBaseHolder.Profiles.GetPuzzlesCollectedCount() == 1 &&
                        ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(
                            m_globalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE, 0) == 0)
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE);
                    }
                    else if (m_dataBaseHolder.Profiles.GetPuzzlesCollectedCount() > 1 && m_dataBaseHolder.Profiles.GetPuzzlesCollectedCount() < m_globalConst.TOTAL_PUZZLE_PIECES&&
                             ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(
                                 m_globalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE, 0) == 0 &&
                             ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(
                                 m_globalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE, 0) == 0)
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE);
                    }
                    else if (m_dataBaseHolder.Profiles.GetPuzzlesCollectedCount() < m_globalConst.TOTAL_PUZZLE_PIECES && 
                             ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(
                                 m_globalConst.TUTORIAL_KEY_GOTOSTBSCENE, 0) == 0 && !ApplicationContainer.Instance
                                 .DataBaseHolder.SessionData.IsShownGoToSBScene && !ApplicationContainer.Instance
                                 .DataBaseHolder.SessionData.IsShowSceneTutorialWindow)
                    {
                        // Marked shown before triggering, so this prompt is not offered again in
                        // the current session.
                        ApplicationContainer.Instance.DataBaseHolder.SessionData.IsShownGoToSBScene = true;
                        ApplicationContainer.Instance.EventHolder.OnInGamePanelElementsInstantMove();
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_GOTOSTBSCENE);
                    }
                    else if (m_dataBaseHolder.Profiles.GetPuzzlesCollectedCount() == m_globalConst.TOTAL_PUZZLE_PIECES &&
                             !ApplicationContainer.Instance.DataBaseHolder.SessionData.IsShowSceneTutorialWindow)
                    {
                        // The first puzzle-scene step runs only at puzzle index 0 and while none
                        // of the three puzzle flags is set. Otherwise the general puzzle-scene
                        // step runs if its flag is still 0.
                        if (m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == 0
                            && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE, 0) == 0
                            && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE, 0) == 0
                            && ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_GOTOPUZZLESCENEFIRST,  0)==0)
                        {
                            ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_GOTOPUZZLESCENEFIRST);
                        }
                        else if (ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_GOTOPUZZLESCENE) == 0)
                        {
                            ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_GOTOPUZZLESCENE);
                        }
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_2_OPEN_LEVEL_NUMBER &&
                             m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == m_globalConst.SB_2_OPEN_CHAPTER_INDEX &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_OPEN_SB_2))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_OPEN_SB_2);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_4_OPEN_LEVEL_NUMBER &&
                             m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == m_globalConst.SB_4_OPEN_CHAPTER_INDEX &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_OPEN_SB_4))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_OPEN_SB_4);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2) &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= m_globalConst.SB_5_OPEN_LEVEL_NUMBER &&
                             !ApplicationContainer.Instance.DataBaseHolder.SessionData.IsShowWindow)
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2) &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_5_OPEN_LEVEL_NUMBER &&
                             m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == m_globalConst.SB_5_OPEN_CHAPTER_INDEX &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_OPEN_SB_5))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_OPEN_SB_5);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_6_OPEN_LEVEL_NUMBER &&
                             m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == m_globalConst.SB_6_OPEN_CHAPTER_INDEX &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_OPEN_SB_6))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_OPEN_SB_6);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_1_IMPROVE_LEVEL_NUMBER &&
                             ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_OPEN_SB_2) &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_IMPROVE_SB_1))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_IMPROVE_SB_1);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_2_IMPROVE_LEVEL_NUMBER &&
                             m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == m_globalConst.SB_2_IMPROVE_CHAPTER_INDEX &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_IMPROVE_SB_2))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_IMPROVE_SB_2);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_3_IMPROVE_LEVEL_NUMBER &&
                             ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_OPEN_SB_4) &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_IMPROVE_SB_3))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_IMPROVE_SB_3);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_4_IMPROVE_LEVEL_NUMBER &&
                             m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == m_globalConst.SB_4_IMPROVE_CHAPTER_INDEX &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_IMPROVE_SB_4))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_IMPROVE_SB_4);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_5_IMPROVE_LEVEL_NUMBER &&
                             ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_OPEN_SB_6) &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_IMPROVE_SB_5))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_IMPROVE_SB_5);
                    }
                    else if (!ApplicationContainer.Instance.TutorialController.IsActive &&
                             m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == m_globalConst.SB_6_IMPROVE_LEVEL_NUMBER &&
                             m_dataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == m_globalConst.SB_6_IMPROVE_CHAPTER_INDEX &&
                             !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_IMPROVE_SB_6))
                    {
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_IMPROVE_SB_6);
                    }

                    // Set after any pass through the history-end branch, including passes where no
                    // tutorial started.
                    ApplicationContainer.Instance.DataBaseHolder.SessionData.IsShowSceneTutorialWindow = true;
                }
                else
                {
                    // LAST_CHAPTER is indexed by the session's current season. Step 29 is shown
                    // directly when the current map index equals that season's last chapter and
                    // the step-29 key is absent.
                    if (m_dataBaseHolder.LevelDataController.GetCurrentMapIndex() ==
                        m_globalConst.LAST_CHAPTER[ApplicationContainer.Instance.DataBaseHolder.SessionData
                            .CurrentSeason]
                        && !ApplicationContainer.Instance.DataBaseHolder.GameState
                            .HasKey(m_globalConst.TUTORIAL_STEP_NUMBER + 29.ToString()))
                    {
                        var tutorialData = new TutorialData()
                        {
                            objects = null,
                            Indexes = null,
                            Text = LocalizationManager.GetTranslation(string.Format("Tutorial/Tutorial_step_{0}",
                                29)),
                            Z = 9.0f,
                            Step = 29
                        };
                        ApplicationContainer.Instance.EventHolder.OnShowTutorial(tutorialData);
                    }
                    else if (ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter == 1 &&
                        !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_GOTO_NEXT_CHAPTER))
                    {
                        // Stores 1 for the puzzle-scene flag before the trigger, which blocks the
                        // general puzzle-scene tutorial in later runs.
                        ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(
                            m_globalConst.TUTORIAL_KEY_GOTOPUZZLESCENE, 1);
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_GOTO_NEXT_CHAPTER);
                    }
                }
            }
            
            // Every path that stays on the map reaches this line, so each Execute releases once,
            // right after at most one tutorial has been triggered or shown.
            Release?.Invoke();
        }
    }
}
