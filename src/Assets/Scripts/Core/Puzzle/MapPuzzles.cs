/*
 * Lays out one chapter's puzzle pieces on the map and tracks how many have been placed. Initialize
 * shows only the collected pieces, restores each one's placed state from saved game state,
 * subscribes to the shared event holder, locks input while early tutorial steps are pending, and
 * gives the loose pieces random depths. Each piece reports its own placement through
 * OnPuzzlePlaced. That method saves the piece, counts it and, once the count reaches the total,
 * marks the chapter assembled and invokes the callback given to Initialize. ShowTutorial tries
 * tutorial steps in a fixed order and acts on the first one that still applies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Core.Puzzle
{
    public class MapPuzzles : MonoBehaviour
    {
        [SerializeField]
        private float m_waitTime = 2f;

        [SerializeField]
        private List<PuzzleItem> m_puzzles;

        [SerializeField]
        private SpriteRendererGroup m_sprites;

        [SerializeField]
        private SpriteRendererGroup m_emptyMap;
        /// <summary>
        /// When set, GetPlacedPuzzles reports -1 instead of the real count.
        /// </summary>
        [SerializeField]
        private bool           m_isComingSoon;

        /// <summary>
        /// Pieces placed on this map, covering both those restored as placed in Initialize and
        /// those placed since. It is compared with the piece total and with the collected count.
        /// </summary>
        private int             m_puzzlesPlaced;
        /// <summary>
        /// Base z for ReshufflePuzzles; each shuffled piece sits 0.1 above the one handled before
        /// it.
        /// </summary>
        private const float     PUZZLE_START_DEPTH = -3.1f;
        /// <summary>
        /// Chapter index used to build the saved keys; it stays -1 until Initialize runs.
        /// </summary>
        private int             m_currentChapter = -1;
        private bool            m_dragEnabled    = true;

        /// <summary>
        /// Callbacks supplied by Initialize; they are invoked without a null check.
        /// </summary>
        private Action          m_onAllPuzzlesPlacedEvent;
        private Action          m_onFadeFinishEvent;

        /// <summary>
        /// PuzzleController compares this value with the collected count to decide whether taps
        /// continue the core loop.
        /// </summary>
        public int GetPlacedPuzzles()
        {
            return m_isComingSoon ? -1 : m_puzzlesPlaced;
        }
        
        /// <summary>
        /// Must run before any piece can report placement, because the callbacks and event
        /// subscriptions are set here. Pieces whose index is below puzzlesCollected are shown and
        /// the rest are hidden. For example, with puzzlesCollected 3 and five pieces, pieces 0 to 2
        /// show and pieces 3 and 4 are hidden.
        /// </summary>
        public void Initialize(int currentChapter, int puzzlesCollected, Action onAllPuzzlesPlacedEvent, Action onFadeFinishEvent)
        {
            m_currentChapter = currentChapter;
            
            // The event receives a one-based chapter number, so chapter index 0 is announced as 1.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetCurrentChapterNumber(currentChapter + 1);

            for (int i = 0; i < m_puzzles.Count; i++)
            {
                if (i < puzzlesCollected)
                {
                    m_puzzles[i].gameObject.SetActive(true);

                    // The saved key is PUZZLE_PLACED, the chapter and the piece index joined by
                    // underscores: chapter 2, piece 4 gives PUZZLE_PLACED + "_2_4". A missing key
                    // reads as 0 and so counts as not placed.
                    if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                        GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PUZZLE_PLACED + "_" + m_currentChapter + "_" + i, 0) < 1)
                    {
                        // Unplaced pieces get OnPuzzlePlaced as their callback; already placed
                        // pieces get no callback and are counted at once.
                        m_puzzles[i].InitializePuzzle(i, false, OnPuzzlePlaced);
                    }
                    else
                    {
                        m_puzzles[i].InitializePuzzle(i, true);
                        m_puzzlesPlaced++;
                    }
                }
                else
                {
                    m_puzzles[i].gameObject.SetActive(false);
                }
            }

            m_onAllPuzzlesPlacedEvent   = onAllPuzzlesPlacedEvent;
            m_onFadeFinishEvent         = onFadeFinishEvent;

            // Subscriptions are made first. The input lock then reads tutorial flags from saved
            // state, and the shuffle picks pieces whose local position differs from their true
            // position.
            InitEvents();
            
            LockPuzzleInputDuringTutor();
            ReshufflePuzzles();
        }

        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowPuzzleTutorialEvent += ShowTutorial;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipPuzzleButtonActionEvent += SkipPuzzleAction;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetPuzzlesPositionsEvent += ChangeCurrentPuzzleDepth;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeCurrentPuzzlesActivityEvent += ChangeCurrentPuzzlesActivity;
        }

        private void UnInitEvents()
        {
            // Returns early when the container singleton is null, for example during teardown, so
            // nothing is unsubscribed in that case.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowPuzzleTutorialEvent -= ShowTutorial;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSkipPuzzleButtonActionEvent -= SkipPuzzleAction;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetPuzzlesPositionsEvent -= ChangeCurrentPuzzleDepth;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeCurrentPuzzlesActivityEvent -= ChangeCurrentPuzzlesActivity;
        }

        private void OnDestroy()
        {
            UnInitEvents();
        }

        /// <summary>
        /// Raised through OnSetPuzzlesPositionsEvent. It finds the lowest z among pieces still off
        /// their true position, starting from 0, and puts the dragged piece 0.01 below it. Example:
        /// loose pieces at z -3.0 and -2.8 give farZ -3.0, so the dragged piece moves to -3.01. If
        /// no loose piece has a negative z, it moves to -0.01.
        /// </summary>
        private void ChangeCurrentPuzzleDepth(PuzzleItem lastPuzzleDragged)
        {
            // Unity's Vector3 inequality is approximate, so a piece within a tiny distance of its
            // true position counts as placed.
            var notCompletePuzzles = m_puzzles.FindAll(it => it.transform.localPosition != it.TruePosition);
            var farZ               = 0f;

            foreach (var puzzle in notCompletePuzzles)
            {
                if (puzzle.transform.localPosition.z >= farZ)
                {
                    continue;
                }
                
                farZ = puzzle.transform.localPosition.z;
            }

            farZ -= 0.01f;
            
            lastPuzzleDragged.SetPuzzleDepthPos(farZ);
        }

        /// <summary>
        /// Shuffles the loose pieces by a random sort key, then walks the list from the end down to
        /// index 1, raising depth by 0.1 at each step. With three loose pieces, index 2 gets about
        /// -3.0 and index 1 about -2.9. The loop stops before index 0, whose depth is left as it
        /// was.
        /// </summary>
        private void ReshufflePuzzles()
        {
            List<PuzzleItem> puzzlesToReshuffle = m_puzzles.FindAll(it => it.transform.localPosition != it.TruePosition);
            puzzlesToReshuffle                  = puzzlesToReshuffle.OrderBy(it => UnityEngine.Random.value).ToList();

            float depth = PUZZLE_START_DEPTH;
            for (int i = puzzlesToReshuffle.Count - 1; i > 0; i--)
            {
                depth += 0.1f;
                puzzlesToReshuffle[i].SetPuzzleDepthPos(depth);
            }
        }

        /// <summary>
        /// Called by a piece through the callback passed in Initialize, and also by
        /// SkipPuzzleAction. Saving 1 under the piece key makes the next Initialize restore the
        /// piece as placed.
        /// </summary>
        private void OnPuzzlePlaced(int puzzleIndex)
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PUZZLE_PLACED 
                                                                                       + "_" + m_currentChapter + "_" + puzzleIndex, 1);
            
            // Covers the first placement of piece 0 during an active tutorial while step 25 is
            // unrecorded. Steps 23 and 25 and the first-tutorials flag are saved, the open step is
            // closed, and ShowTutorial picks the next step that applies.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && puzzleIndex == 0)
            {
                if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 25))
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState
                    (Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 23, 1);
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState
                    (Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 25, 1);
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState
                    (Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FINISHED_FIRST_TUTORIALS, 1);
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseStepTutorial();
                    ShowTutorial();
                }
            }
            
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("puzzle/puzzle_install");
            m_puzzlesPlaced++;
            
            // Reaching the total completes the chapter; the collected-count check below can fire
            // on the same call.
            if (m_puzzlesPlaced >= Singleton<ApplicationContainer>.Instance.GlobalConst.TOTAL_PUZZLE_PIECES)
            {
                AllPuzzlePlased();
            }

            // Compares the placed count with the collected count for LevelDataController's current
            // puzzle index, which is the same index PuzzleController passes in as the chapter.
            // When every collected piece is placed, OnPuzzleFinished(true) makes PuzzleController
            // re-evaluate its tap gate.
            if (m_puzzlesPlaced == Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount(
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex()))
            {

                Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleFinished(true);
            }
        }

        /// <summary>
        /// Saves PUZZLE_ASSEMBLY_COMPLETE with the chapter appended directly, so chapter 1 gives
        /// PUZZLE_ASSEMBLY_COMPLETE + "1". It then plays the finish sound and invokes the
        /// all-placed callback, which in PuzzleController marks the puzzle complete and shows the
        /// loading panel.
        /// </summary>
        private void AllPuzzlePlased()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PUZZLE_ASSEMBLY_COMPLETE + m_currentChapter, 1);
            
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("puzzle/all_puzzle_done");
            
            m_onAllPuzzlesPlacedEvent();

            // During the tutorial, this also reports the wait-for-complete step as complete.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.
                    TutorialTriggered(TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE);
            }
        }

        /// <summary>
        /// Shows the applicable tutorial step before forwarding to the fade callback from
        /// Initialize.
        /// </summary>
        private void OnFadeFinish()
        {
            ShowTutorial();
            m_onFadeFinishEvent();
        }

        /// <summary>
        /// Handles the skip button, which PuzzleController enables only when every piece has been
        /// collected. Every piece is shown and initialized as placed, whatever its saved value.
        /// </summary>
        private void SkipPuzzleAction()
        {
            for (int i = 0; i < m_puzzles.Count; i++)
            {
                m_puzzles[i].gameObject.SetActive(true);

                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                    GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PUZZLE_PLACED + "_" + m_currentChapter + "_" + i, 0) < 1)
                {
                    m_puzzles[i].InitializePuzzle(i, true);
                }
                else
                {
                    m_puzzles[i].InitializePuzzle(i, true);
                }

                // Pieces with no saved key go through OnPuzzlePlaced, so they are saved and
                // counted and the completion checks run. Pieces that already have a key are not
                // counted again here.
                if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                        HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.PUZZLE_PLACED + "_" + m_currentChapter + "_" + i))
                {
                    OnPuzzlePlaced(i);
                }
            }
        }
 
        /// <summary>
        /// Performs at most one tutorial action per call, trying the steps in order and returning
        /// after the first that applies. The block below runs only when the player has collected at
        /// least one piece.
        /// </summary>
        private void ShowTutorial()
        {
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount() > 0)
            {
                if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                        HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 24))
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(new TutorialData
                    {
                        objects = null,
                        Indexes = null,
                        Text    = LocalizationManager.GetTranslation("Tutorial/Tutorial_step_24"),
                        Z       = 200f,
                        Step    = 24,
                        IsArrow = true
                    });
                    
                    return;
                }
            
                if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                        HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 25))
                {
                    // Step 25 highlights pieces 0 and 1, so the map needs at least two pieces.
                    // Colliders are turned back on here because LockPuzzleInputDuringTutor turns
                    // them off while step 24 is unrecorded.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(new TutorialData
                    {
                        objects = new []{m_puzzles[0].gameObject, m_puzzles[1].gameObject},
                        Indexes = new List<int>(){1},
                        Text    = LocalizationManager.GetTranslation("Tutorial/Tutorial_step_25"),
                        Z       = 200f,
                        Step    = 25,
                        IsArrow = false
                    });
                    
                    ChangeCurrentPuzzlesActivity(true);
                    
                    return;
                }
            
                // Once steps 24 and 25 are recorded, an active tutorial only advances the
                // not-complete and half-complete keys.
                if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.
                        TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE);
                    
                    Singleton<ApplicationContainer>.Instance.EventHolder.
                        TutorialTriggered(TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE);
                    
                    return;
                }
            
                // With every piece collected, the complete-puzzle tutorial starts first. The
                // wait-for-complete tutorial starts only after the complete-puzzle tutorial's
                // saved value is no longer 0.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount() == Singleton<ApplicationContainer>.Instance.GlobalConst.TOTAL_PUZZLE_PIECES &&
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(
                        Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_COMPLETEPUZZLE, 0) == 0)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.
                        TutorialTriggered(TutorialTriggerType.Start, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_COMPLETEPUZZLE);
                    
                    return;
                }

                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount() == Singleton<ApplicationContainer>.Instance.GlobalConst.TOTAL_PUZZLE_PIECES &&
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                        GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE, 0) == 0)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.
                        TutorialTriggered(TutorialTriggerType.Start, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE);
                    
                    return;
                }

                if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                        HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 26))
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnShowTutorial(new TutorialData
                    {
                        objects = null,
                        Indexes = null,
                        Text    = LocalizationManager.GetTranslation("Tutorial/Tutorial_step_26"),
                        Z       = 200f,
                        Step    = 26,
                        IsArrow = false
                    });

                    // Step 26 is shown and then marked complete right away through the tutorial
                    // controller.
                    Singleton<ApplicationContainer>.Instance.TutorialController.AutoCompleteDeprecatedTutorial(26);
                    return;
                }
            }
            
            // Reached only when no tutorial step returned above. The dialog needs all four
            // conditions: fewer than 13 levels complete, all pieces collected, current puzzle
            // index 2, and a map index greater than the puzzle index.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 13 &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount() == Singleton<ApplicationContainer>.Instance.GlobalConst.TOTAL_PUZZLE_PIECES &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex() == 2 &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex() > Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex())
            {
                Singleton<ApplicationContainer>.Instance.UIController.
                    ShowMessageDialog(LocalizationManager.GetTranslation("common/complete_puzzle_message"), 
                                      LocalizationManager.GetTranslation("common/complete_puzzle_header"),
                                      LocalizationManager.GetTranslation("common/gotcha_text"));
            }
        }

        /// <summary>
        /// Toggles the collider on every piece in the list, hidden pieces included.
        /// </summary>
        private void ChangeCurrentPuzzlesActivity(bool isActive)
        {
            foreach (var puzzle in m_puzzles)
            {
                puzzle.ChangeColliderActivity(isActive);
            }
        }

        /// <summary>
        /// Turns piece colliders off in two cases that mirror ShowTutorial: step 24 is not yet
        /// recorded, or all pieces are collected while the complete-puzzle tutorial value is still
        /// 0. The colliders stay off until ShowTutorial's step 25 or
        /// OnChangeCurrentPuzzlesActivityEvent turns them back on.
        /// </summary>
        private void LockPuzzleInputDuringTutor()
        {
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                    HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 24))
            {
                ChangeCurrentPuzzlesActivity(false);
                return;
            }
            
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.GetPuzzlesCollectedCount() == Singleton<ApplicationContainer>.Instance.GlobalConst.TOTAL_PUZZLE_PIECES &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateIntValue(
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_COMPLETEPUZZLE, 0) == 0)
            {
                ChangeCurrentPuzzlesActivity(false);
            }
        }
    }
}
