using System;
using System.Collections.Generic;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using I2.Loc;
using UnityEngine;

namespace Assets.Scripts.Core.Level.TutorialCore
{
    /// <summary>
    /// Runs one tutorial at a time from the tutorial triggers of the event holder. A tutorial is
    /// known by its GlobalConst key; once it is completed, skipped or resolved the key is set to 1
    /// in the game state and the tutorial never starts again. Each step change switches the objects
    /// of the old step off and those of the new step on, through SwitchObjectsForTutorial, and shows
    /// the step's panel. A tutorial's steps are the ones its callers reach: a step that no caller
    /// moves on is moved on by the panel's tap (HaveOkButton) or at once (IsAutoCompleteStep), and
    /// a step past the last completes the tutorial. The numbered steps of the old tutorials
    /// (OnShowTutorial) run as DEPRECATED_TUTORIAL at their number until their step is closed.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        private EventHolder m_eventHolder;
        private GlobalConst m_globalConst;
        private readonly Dictionary<string, List<TutorialStepData>> m_tutorials = new Dictionary<string, List<TutorialStepData>>();

        private string m_currentTutorialName = string.Empty;
        private int m_currentTutorialStepIndex;
        private bool m_isActive;
        private bool m_isPaused;

        public bool IsActive => m_isActive;
        public string CurrentTutorialName => m_currentTutorialName;
        public int CurrentTutorialStepIndex => m_currentTutorialStepIndex;

        /// <summary>
        /// Safe to call again: the handlers are taken off before they are put back.
        /// </summary>
        public void Initialize()
        {
            UnsubscribeEvents();

            m_eventHolder = Singleton<ApplicationContainer>.Instance.EventHolder;
            m_globalConst = Singleton<ApplicationContainer>.Instance.GlobalConst;
            CreateTutorials();
            m_eventHolder.OnTutorialTriggeredEvent += OnTutorialTriggered;
            m_eventHolder.OnGetTutorialStepEvent += GetCurrentStep;
            m_eventHolder.OnShowTutorialEvent += ShowDeprecatedStep;
            m_eventHolder.OnCloseStepTutorialEvent += CloseDeprecatedStep;
        }

        private void OnDestroy()
        {
            UnsubscribeEvents();
        }

        /// <summary>
        /// Marks the tutorial as done; when it is the one running, it ends here.
        /// </summary>
        public void SetAsComplete(string tutorialName)
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(tutorialName, 1);

            if (m_isActive && m_currentTutorialName == tutorialName)
            {
                FinishCurrentTutorial();
            }
        }

        /// <summary>
        /// Marks a step of the old numbered tutorials as shown.
        /// </summary>
        public void AutoCompleteDeprecatedTutorial(int stepNumber)
        {
            var container = Singleton<ApplicationContainer>.Instance;
            container.DataBaseHolder.GameState.SetState(container.GlobalConst.TUTORIAL_STEP_NUMBER + stepNumber.ToString(), 1);
        }

        /// <summary>
        /// The steps of each tutorial, in the order its callers reach them (the comments name who
        /// moves a step on). A step's text is the term Tutorial/(tutorial key)_(step index).
        /// </summary>
        private void CreateTutorials()
        {
            m_tutorials.Clear();

            // The map points at the first level; its preview completes the tutorial.
            AddStep(m_globalConst.TUTORIAL_KEY_GAMESTART, TutorialWindowType.Top);

            // 0: the map (a later launch), the preview moves on; 1: the preview's Play; 2: the level
            // loads, its tutorial handler moves on; 3: a pair to match; 4: the hint button, using it
            // moves on; 5: the hinted pair, matching it completes the tutorial.
            string firstLevel = m_globalConst.TUTORIAL_KEY_FIRSTLEVEL;
            AddStep(firstLevel, TutorialWindowType.Top);
            AddStep(firstLevel, TutorialWindowType.Bottom);
            AddStep(firstLevel, TutorialWindowType.None);
            AddStep(firstLevel, TutorialWindowType.Top);
            AddBoostStep(firstLevel, ConsumableLevelBoostType.Hint);
            AddStep(firstLevel, TutorialWindowType.Top);

            // The player's place on the win window's board; the window's board takes taps once it
            // is done.
            AddStep(m_globalConst.TUTORIAL_KEY_LEVEL_COMPLETE, TutorialWindowType.Top, true)
                .OnCompleteStep = m_eventHolder.OnLevelCompleteTutorialComplete;

            // 0: the enter-name window opens, its OK with a name moves on; 1: the avatar window
            // opens; 2: an avatar picked moves on; 3: the avatar window's OK completes it.
            string enterName = m_globalConst.TUTORIAL_KEY_ENTERNAME;
            AddStep(enterName, TutorialWindowType.Top).OnExecute = m_eventHolder.ShowEnterNameWindow;
            AddStep(enterName, TutorialWindowType.None, false, true).OnExecute = m_eventHolder.OnShowChooseAvatarWindow;
            AddStep(enterName, TutorialWindowType.Top);
            AddStep(enterName, TutorialWindowType.Top);

            // 0: the map's star building button; 1: star building, every control locked; 2: the buy
            // button opens the tasks; 3: the tasks window's stars; 4: the first task's claim; 5: the
            // item builds, its end completes it (the task moves a tutorial on at its claim and once
            // the item is built).
            string firstStarBuilding = m_globalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST;
            AddStep(firstStarBuilding, TutorialWindowType.Top);
            AddStep(firstStarBuilding, TutorialWindowType.Top, true);
            AddStep(firstStarBuilding, TutorialWindowType.Bottom);
            AddStep(firstStarBuilding, TutorialWindowType.Top, true);
            AddStep(firstStarBuilding, TutorialWindowType.Top);
            AddStep(firstStarBuilding, TutorialWindowType.None);

            // The same without the locked steps: the map's button, the buy button, the claim, the
            // item built.
            string secondStarBuilding = m_globalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND;
            AddStep(secondStarBuilding, TutorialWindowType.Top);
            AddStep(secondStarBuilding, TutorialWindowType.Bottom);
            AddStep(secondStarBuilding, TutorialWindowType.Top);
            AddStep(secondStarBuilding, TutorialWindowType.None);

            // The wheel's button on the map; its free spin (or the ad spin, which completes it);
            // the spin, the reward window's close completes it.
            string wheelOfFortune = m_globalConst.TUTORIAL_KEY_WOF;
            AddStep(wheelOfFortune, TutorialWindowType.Top);
            AddStep(wheelOfFortune, TutorialWindowType.Bottom);
            AddStep(wheelOfFortune, TutorialWindowType.None);

            // Started and moved on at once as the level loads: its boost button, then what the
            // boost does (the frozen timer, the pairs the line hint shows, each matched moves on).
            string timeFreeze = m_globalConst.TUTORIAL_KEY_TIMEFREEZE;
            AddStep(timeFreeze, TutorialWindowType.None);
            AddBoostStep(timeFreeze, ConsumableLevelBoostType.FreezeTime);
            AddStep(timeFreeze, TutorialWindowType.Top, true);
            string lineHint = m_globalConst.TUTORIAL_KEY_LINEHINT;
            AddStep(lineHint, TutorialWindowType.None);
            AddBoostStep(lineHint, ConsumableLevelBoostType.LineHint);
            AddStep(lineHint, TutorialWindowType.Top);
            AddStep(lineHint, TutorialWindowType.Top);
            AddStep(lineHint, TutorialWindowType.Top);

            // The boosters of the preview: the booster chosen, Play (which completes the double
            // score one); the level loads; what the booster shows in the level; the triple
            // wildcard's steps follow the wildcard: it lands, it is tapped, an item tapped with it.
            string doubleScore = m_globalConst.TUTORIAL_KEY_DOUBLESCORE;
            AddStep(doubleScore, TutorialWindowType.Top);
            AddStep(doubleScore, TutorialWindowType.Bottom);
            foreach (string booster in new[] { m_globalConst.TUTORIAL_KEY_ADDTIME, m_globalConst.TUTORIAL_KEY_MAGNET, m_globalConst.TUTORIAL_KEY_MAXCOMBO })
            {
                AddStep(booster, TutorialWindowType.Top);
                AddStep(booster, TutorialWindowType.Bottom);
                AddStep(booster, TutorialWindowType.None);
                AddStep(booster, TutorialWindowType.Top, true);
            }
            string trippleWild = m_globalConst.TUTORIAL_KEY_TRIPPLEWILD;
            AddStep(trippleWild, TutorialWindowType.Top);
            AddStep(trippleWild, TutorialWindowType.Bottom);
            AddStep(trippleWild, TutorialWindowType.None);
            AddStep(trippleWild, TutorialWindowType.Top);
            AddStep(trippleWild, TutorialWindowType.Top);

            // The level types: what is new, then the pair to match (the transforming pair; the
            // association's first item, then its second).
            string transformation = m_globalConst.TUTORIAL_KEY_TRANSFORMATION_LEVEL;
            AddStep(transformation, TutorialWindowType.Top, true);
            AddStep(transformation, TutorialWindowType.Top);
            string association = m_globalConst.TUTORIAL_KEY_ASSOCIATION;
            AddStep(association, TutorialWindowType.Top, true);
            AddStep(association, TutorialWindowType.Top);
            AddStep(association, TutorialWindowType.Top);

            // Leaves, dynamite, colour (started and moved on at once): the leaf to tap, the dynamite
            // to tap, the colour pair to match. The train: it arrives, then its
            // pair's first item, tapped, then its second. The associative series: what is new, the
            // series' pair, the plates turning after the match. The bot: its pointer, the player's
            // score, the bot's score.
            foreach (string tapOrMatch in new[] { m_globalConst.TUTORIAL_KEY_LEAVES, m_globalConst.TUTORIAL_KEY_DYNAMITE, m_globalConst.TUTORIAL_KEY_COLOR })
            {
                AddStep(tapOrMatch, TutorialWindowType.None);
                AddStep(tapOrMatch, TutorialWindowType.Top);
            }
            string train = m_globalConst.TUTORIAL_KEY_TRAIN;
            AddStep(train, TutorialWindowType.Top);
            AddStep(train, TutorialWindowType.Top);
            AddStep(train, TutorialWindowType.Top);
            string associativeSeries = m_globalConst.TUTORIAL_KEY_ASSOCIATIVE_SERIAS;
            AddStep(associativeSeries, TutorialWindowType.Top, true);
            AddStep(associativeSeries, TutorialWindowType.Top);
            AddStep(associativeSeries, TutorialWindowType.None);
            string levelBot = m_globalConst.TUTORIAL_KEY_LEVELBOT;
            AddStep(levelBot, TutorialWindowType.Top, true);
            AddStep(levelBot, TutorialWindowType.Top, true);
            AddStep(levelBot, TutorialWindowType.Top, true);

            // Around the chapter's puzzle: the button that leads on completes them (the puzzle's
            // completion or leaving it the waiting one; the count of pieces is only shown, and the
            // pieces, locked while it is not done, take drags once it is).
            foreach (string toScene in new[] { m_globalConst.TUTORIAL_KEY_GOTOSTBSCENE, m_globalConst.TUTORIAL_KEY_GOTOPUZZLESCENE,
                m_globalConst.TUTORIAL_KEY_GOTOPUZZLESCENEFIRST, m_globalConst.TUTORIAL_KEY_GOTO_NEXT_CHAPTER, m_globalConst.TUTORIAL_KEY_WAITFORCOMPLETEPUZZLE })
            {
                AddStep(toScene, TutorialWindowType.Top);
            }
            AddStep(m_globalConst.TUTORIAL_KEY_COMPLETEPUZZLE, TutorialWindowType.Top, true)
                .OnCompleteStep = () => m_eventHolder.OnChangeCurrentPuzzlesActivity(true);

            // The map's arrow to the puzzle; the puzzle shows; its count of pieces; its button to
            // star building completes it.
            foreach (string puzzle in new[] { m_globalConst.TUTORIAL_KEY_NOTCOMPLETEPUZZLE, m_globalConst.TUTORIAL_KEY_HALFCOMPLETEPUZZLE })
            {
                AddStep(puzzle, TutorialWindowType.Top);
                AddStep(puzzle, TutorialWindowType.None);
                AddStep(puzzle, TutorialWindowType.Top, true);
                AddStep(puzzle, TutorialWindowType.Bottom);
            }
        }

        private TutorialStepData AddStep(string tutorialName, TutorialWindowType type, bool haveOkButton = false, bool isAutoCompleteStep = false)
        {
            if (!m_tutorials.TryGetValue(tutorialName, out List<TutorialStepData> steps))
            {
                steps = new List<TutorialStepData>();
                m_tutorials.Add(tutorialName, steps);
            }

            string text = LocalizationManager.GetTranslation(m_globalConst.TUTORIAL_LOCALIZATION_PATH + tutorialName + "_" + steps.Count);
            var step = new TutorialStepData(tutorialName, steps.Count, type, text, isAutoCompleteStep)
            {
                HaveOkButton = haveOkButton
            };
            if (haveOkButton)
            {
                step.OnOkButtonClick = () => m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, tutorialName);
            }

            steps.Add(step);
            return step;
        }

        /// <summary>
        /// A step whose boost button is the one left usable: the boost used moves it on.
        /// </summary>
        private TutorialStepData AddBoostStep(string tutorialName, ConsumableLevelBoostType boost)
        {
            Action<ConsumableLevelBoostType, bool, List<Transform>> onBoostUsed = (type, isActive, objects) =>
            {
                if (type == boost)
                {
                    m_eventHolder.TutorialTriggered(TutorialTriggerType.NextStep, tutorialName);
                }
            };

            TutorialStepData step = AddStep(tutorialName, TutorialWindowType.Top);
            step.OnExecute = () => m_eventHolder.OnRunBoostAnimationEvent += onBoostUsed;
            step.OnCompleteStep = () => m_eventHolder.OnRunBoostAnimationEvent -= onBoostUsed;
            return step;
        }

        private void OnTutorialTriggered(TutorialTriggerType type, string tutorialName, int index)
        {
            switch (type)
            {
                case TutorialTriggerType.Start:
                    StartTutorial(tutorialName, index);
                    break;
                case TutorialTriggerType.NextStep:
                case TutorialTriggerType.WOF_CLICK_FREE_BTN:
                case TutorialTriggerType.WOF_CLICK_AD_BTN:
                    if (m_isActive && m_currentTutorialName == tutorialName)
                    {
                        SwitchStep(m_currentTutorialStepIndex + 1);
                    }
                    break;
                case TutorialTriggerType.Complete:
                case TutorialTriggerType.Skip:
                    // Callers complete the tutorials they know of whether or not one runs (the
                    // preview's Play completes the double score one): only the running one is done.
                    if (m_isActive && m_currentTutorialName == tutorialName)
                    {
                        SetAsComplete(tutorialName);
                    }
                    break;
                case TutorialTriggerType.Resolv:
                    SetAsComplete(tutorialName);
                    break;
                case TutorialTriggerType.Pause:
                    // The in-game menu sends one Pause when it opens and one when it is left, so
                    // each Pause hides or shows again the step that runs.
                    if (m_isActive)
                    {
                        m_isPaused = !m_isPaused;
                        m_eventHolder.SwitchObjectsForTutorial(m_currentTutorialName, m_currentTutorialStepIndex, !m_isPaused);
                        if (!m_isPaused)
                        {
                            ShowStepPanel();
                        }
                    }
                    break;
            }
        }

        private void StartTutorial(string tutorialName, int index)
        {
            var container = Singleton<ApplicationContainer>.Instance;

            if (!container.IsTutorialEnabled || container.DataBaseHolder.GameState.GetStateIntValue(tutorialName) != 0)
            {
                return;
            }

            // A tutorial started on top of another one takes its place.
            if (m_isActive)
            {
                LeaveStep();
            }

            m_currentTutorialName = tutorialName;
            m_currentTutorialStepIndex = index;
            m_isActive = true;
            m_isPaused = false;

            m_eventHolder.OnStartedTutorial(tutorialName);
            EnterStep();
        }

        private void SwitchStep(int index)
        {
            if (m_tutorials.TryGetValue(m_currentTutorialName, out List<TutorialStepData> steps) && index >= steps.Count)
            {
                SetAsComplete(m_currentTutorialName);
                return;
            }

            LeaveStep();
            m_currentTutorialStepIndex = index;
            m_isPaused = false;
            EnterStep();
        }

        /// <summary>
        /// The step's objects on, its panel shown, its action run; an auto-complete step moves on
        /// at once.
        /// </summary>
        private void EnterStep()
        {
            string tutorialName = m_currentTutorialName;
            int index = m_currentTutorialStepIndex;
            m_eventHolder.SwitchObjectsForTutorial(tutorialName, index, true);

            TutorialStepData step = GetCurrentStepData();
            if (step == null)
            {
                return;
            }

            ShowStepPanel();
            step.OnExecute?.Invoke();

            if (step.IsAutoCompleteStep && m_isActive && m_currentTutorialName == tutorialName && m_currentTutorialStepIndex == index)
            {
                SwitchStep(index + 1);
            }
        }

        private void ShowStepPanel()
        {
            TutorialStepData step = GetCurrentStepData();
            if (step != null)
            {
                m_eventHolder.ShowTutorialPanel(step);
            }
        }

        private void LeaveStep()
        {
            GetCurrentStepData()?.OnCompleteStep?.Invoke();
            m_eventHolder.SwitchObjectsForTutorial(m_currentTutorialName, m_currentTutorialStepIndex, false);
        }

        private TutorialStepData GetCurrentStepData()
        {
            if (m_tutorials.TryGetValue(m_currentTutorialName, out List<TutorialStepData> steps) && m_currentTutorialStepIndex < steps.Count)
            {
                return steps[m_currentTutorialStepIndex];
            }
            return null;
        }

        /// <summary>
        /// A numbered step of the old tutorials: it runs as DEPRECATED_TUTORIAL at its number, and
        /// the in-game panel shows its text and locks what the step locks. It does not take the
        /// place of a named tutorial that runs (the puzzle window's step shows while the first star
        /// building tutorial waits for the built item).
        /// </summary>
        private void ShowDeprecatedStep(TutorialData data)
        {
            if (m_isActive && m_currentTutorialName != m_globalConst.DEPRECATED_TUTORIAL)
            {
                return;
            }
            if (m_isActive)
            {
                LeaveStep();
            }

            m_currentTutorialName = m_globalConst.DEPRECATED_TUTORIAL;
            m_currentTutorialStepIndex = data.Step;
            m_isActive = true;
            m_isPaused = false;

            m_eventHolder.SwitchObjectsForTutorial(m_currentTutorialName, m_currentTutorialStepIndex, true);
            m_eventHolder.OnShowTutorialText(data.Text, data.Step, data.NeedOkBtn);
        }

        /// <summary>
        /// Closing a step ends a numbered step of the old tutorials; the steps of a named tutorial
        /// end by its triggers.
        /// </summary>
        private void CloseDeprecatedStep()
        {
            if (m_isActive && m_currentTutorialName == m_globalConst.DEPRECATED_TUTORIAL)
            {
                FinishCurrentTutorial();
            }
        }

        private void FinishCurrentTutorial()
        {
            LeaveStep();

            m_isActive = false;
            m_isPaused = false;
            m_currentTutorialName = string.Empty;
            m_currentTutorialStepIndex = 0;

            m_eventHolder.OnFinishedTutorial();
        }

        private int GetCurrentStep()
        {
            return m_isActive ? m_currentTutorialStepIndex : -1;
        }

        private void UnsubscribeEvents()
        {
            if (m_eventHolder == null)
            {
                return;
            }

            m_eventHolder.OnTutorialTriggeredEvent -= OnTutorialTriggered;
            m_eventHolder.OnGetTutorialStepEvent -= GetCurrentStep;
            m_eventHolder.OnShowTutorialEvent -= ShowDeprecatedStep;
            m_eventHolder.OnCloseStepTutorialEvent -= CloseDeprecatedStep;
        }
    }
}
