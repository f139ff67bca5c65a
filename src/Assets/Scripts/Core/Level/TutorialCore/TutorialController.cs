using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using UnityEngine;

namespace Assets.Scripts.Core.Level.TutorialCore
{
    /// <summary>
    /// Runs one tutorial at a time from the tutorial triggers of the event holder. A tutorial is
    /// known by its GlobalConst key; once it is completed, skipped or resolved the key is set to 1
    /// in the game state and the tutorial never starts again. Each step change switches the objects
    /// of the old step off and those of the new step on, through SwitchObjectsForTutorial.
    /// </summary>
    public class TutorialController : MonoBehaviour
    {
        private EventHolder m_eventHolder;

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
            m_eventHolder.OnTutorialTriggeredEvent += OnTutorialTriggered;
            m_eventHolder.OnGetTutorialStepEvent += GetCurrentStep;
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
                m_eventHolder.SwitchObjectsForTutorial(m_currentTutorialName, m_currentTutorialStepIndex, false);
            }

            m_currentTutorialName = tutorialName;
            m_currentTutorialStepIndex = index;
            m_isActive = true;
            m_isPaused = false;

            m_eventHolder.OnStartedTutorial(tutorialName);
            m_eventHolder.SwitchObjectsForTutorial(m_currentTutorialName, m_currentTutorialStepIndex, true);
        }

        private void SwitchStep(int index)
        {
            m_eventHolder.SwitchObjectsForTutorial(m_currentTutorialName, m_currentTutorialStepIndex, false);
            m_currentTutorialStepIndex = index;
            m_isPaused = false;
            m_eventHolder.SwitchObjectsForTutorial(m_currentTutorialName, m_currentTutorialStepIndex, true);
        }

        private void FinishCurrentTutorial()
        {
            m_eventHolder.SwitchObjectsForTutorial(m_currentTutorialName, m_currentTutorialStepIndex, false);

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
        }
    }
}
