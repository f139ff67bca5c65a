/*
 * Drives a scrollable window of season elements. It scales up the current season, enables only the
 * selected season's controls, and steers two story tutorials through the scroll snap. The mediator
 * receives its data model in the constructor and its view model through SetModel, which must be
 * called before ExecutInitialize. ExecutInitialize caches the current season that ExecutShow later
 * uses. The tutorial controller's state is read again on every call, and the m_onChange flag is
 * shared between both tutorials. Panel selection, tutorial step changes and closing are then
 * handled by the public callbacks.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.SisonWindow.Models;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.SisonWindow.Mediators
{
    public class SisonWindowObjectMediator : ISisonWindowObjectMediator
    {
        /// <summary>
        /// These are zero-based positions into both the Sisons list and the scroll snap panels, so
        /// index 1 is the second entry.
        /// </summary>
        private const int SECOND_SEASON_INDEX = 1;
        private const int THIRD_SEASON_INDEX = 2;
        /// <summary>
        /// This flag is set once a tutorial reaches its target panel and is never reset here. As a
        /// result, each mediator instance sends the NextStep trigger at most once, across both
        /// tutorial branches together.
        /// </summary>
        private bool m_onChange = false;
        private int m_currentSeason;
        /// <summary>
        /// This is the scale applied to every season element except the current one.
        /// </summary>
        private readonly Vector3 DEFAULT_SEASON_ELEMENT_SCALE = new Vector3(0.5479656f, 0.5479656f, 0.5479656f);
        
        private ISisonWindowObjectViewModel m_viewModel;
        private SisonWindowObjectDataModel m_dataModel;

        public SisonWindowObjectMediator(SisonWindowObjectDataModel sisonWindowObjectDataModel)
        {
            m_dataModel = sisonWindowObjectDataModel;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The cast uses as, so a view model of another type leaves m_viewModel null.
            m_viewModel = viewModel as ISisonWindowObjectViewModel;
        }

        public void ExecutInitialize()
        {
            // Reads the saved current season, or 0 when none is stored. This value is kept for
            // ExecutShow and for the tutorial start.
            m_currentSeason = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.CURRENT_SEASON, 0);

            for (int i = 0; i < m_viewModel.Sisons.Count; i++)
            {
                SeasonElement sisonElement = m_viewModel.Sisons[i];
                sisonElement.Initialize(m_dataModel.Panel);
                sisonElement.ParentWindow = m_viewModel.ThisWindow;
                // For example, with the current season at 1, element 1 gets a scale of one and
                // elements 0 and 2 get the smaller default scale.
                sisonElement.transform.localScale = (i == m_currentSeason) ? Vector3.one : DEFAULT_SEASON_ELEMENT_SCALE;
            }

            CheckForTutorialStart();
            // This runs after the tutorial check and only has an effect while one of the two
            // final-story tutorials is active. In that case it locks the controls of every season.
            DisableAllButtonsForTutorial();			
        }

        private void CheckForTutorialStart()
        {
            // The season-2 final-story tutorial starts only when all of these hold: no tutorial is
            // running, its key has never been stored, the completed level count has reached the
            // threshold at SEASON_LEVEL_COUNT[2], and the session flag IsShowWindow is false.
            if (!ApplicationContainer.Instance.TutorialController.IsActive
                    && !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2)
                    && ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() >= ApplicationContainer.Instance.GlobalConst.SEASON_LEVEL_COUNT[THIRD_SEASON_INDEX]
                    && !ApplicationContainer.Instance.DataBaseHolder.SessionData.IsShowWindow)
            {
                // The starting panel is set before the trigger so that the scroll view opens on
                // the player's current season.
                m_viewModel.ScrollSnap.startingPanel = m_currentSeason;
                ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Start, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2, 1);
            }
        }

        public void ExecutShow()
        {
			// During a tutorial, the panel and the control states are left to the tutorial
			// handlers.
			if (!ApplicationContainer.Instance.TutorialController.IsActive)
            {
                m_viewModel.ScrollSnap.startingPanel = m_currentSeason;
                SwitchButtonEnterState(m_currentSeason);

            }
        }

        public void OnChangePanel()
        {
			ApplicationContainer.Instance.UIController.CloseTips();
        }

        public void OnCloseButtonClick()
        {
			// For each final-story tutorial, the matching season number is written to
			// ACTIVE_SEASON before that tutorial is completed. The window close request below is
			// sent in every case.
			if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY)
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.ACTIVE_SEASON, 1);
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY, 0);
                }
                else if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2)
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.ACTIVE_SEASON, 2);
                    ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2, 0);
                }
            }
			ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        public void OnClose()
        {
            // The callback is optional, and nothing happens when it is unset.
            m_dataModel.OnWindowCloseButtonClick?.Invoke();
        }

        public void OnSelectPanel()
        {
			// While a tutorial runs, the controls of the target season are enabled only on the
			// first arrival at that panel. Any other panel disables all controls and ends the
			// handling.
			if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY)
                {
                    // When the scroll reaches the second season for the first time, all controls
                    // are locked, then that season's controls are enabled again, and then the
                    // tutorial advances.
                    if (m_viewModel.ScrollSnap.TargetPanel == SECOND_SEASON_INDEX && !m_onChange)
                    {
                        m_onChange = true;
                        DisableAllButtonsForTutorial();
                        m_viewModel.Sisons[SECOND_SEASON_INDEX].SetActiveControls(true);
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY, 0);
                    }
                    // A return visit to the target panel passes both checks without changing
                    // anything.
                    if (m_viewModel.ScrollSnap.TargetPanel != SECOND_SEASON_INDEX)
                    {
                        DisableAllButtonsForTutorial();
                        return;
                    }
                }
                else if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2)
                {
                    if (m_viewModel.ScrollSnap.TargetPanel == THIRD_SEASON_INDEX && !m_onChange)
                    {
                        m_onChange = true;
                        DisableAllButtonsForTutorial();
                        m_viewModel.Sisons[THIRD_SEASON_INDEX].SetActiveControls(true);
                        ApplicationContainer.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.NextStep, ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2, 0);
                    }
                    if (m_viewModel.ScrollSnap.TargetPanel != THIRD_SEASON_INDEX)
                    {
                        DisableAllButtonsForTutorial();
                        return;
                    }
                }

            }
            else
            {
                // Outside a tutorial, only the selected panel's controls become active.
                SwitchButtonEnterState(m_viewModel.ScrollSnap.TargetPanel);
            }
        }

        public void ShowTutorial(string name, int index, bool isActive)
        {
            // index is the tutorial step number. Step 0 returns at once, which also skips the
            // check at the end of this method for when no tutorial is active.
            if (isActive)
            {
                if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY)
                {
                    if (index == 0)
                    {
                        return;
                    }
                    if (index == 1)
                    {
                        m_viewModel.CloseBtn.interactable = false;
                        // From this step on, every panel change is redirected by
                        // TutorialSeasonChange. The listener is not removed here, but it does
                        // nothing once no tutorial is active.
                        m_viewModel.ScrollSnap.onPanelChanging.AddListener(TutorialSeasonChange);
                    }
                    else if (index == 2)
                    {
                        // Scrolling is frozen and closing is allowed again while the arrow points
                        // the player at the second season.
                        m_viewModel.Scrol.enabled = false;
                        m_viewModel.CloseBtn.interactable = true;
                        (m_viewModel.Sisons[SECOND_SEASON_INDEX] as SeasonElement_2).ActivArrowTutorial(true);
                    }
                    else
                    {
                        (m_viewModel.Sisons[SECOND_SEASON_INDEX] as SeasonElement_2).ActivArrowTutorial(false);
                        m_viewModel.Scrol.enabled = true;
                    }
                }

                if (name == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2)
                {
                    if (index == 0)
                    {
                        return;
                    }
                    if (index == 1)
                    {
                        // In the season-2 tutorial, every season's controls are disabled at the
                        // first step and re-enabled in the final branch.
                        foreach (var sisonElement in m_viewModel.Sisons)
                        {
                            sisonElement.SetActiveControls(false);
                        }
                        m_viewModel.CloseBtn.interactable = false;
                    }
                    else if (index == 2)
                    {
                        m_viewModel.Scrol.enabled = false;
                        m_viewModel.CloseBtn.interactable = true;
                        (m_viewModel.Sisons[THIRD_SEASON_INDEX] as SeasonElement_3).ActivArrowTutorial(true);
                    }
                    else
                    {
                        foreach (var sisonElement in m_viewModel.Sisons)
                        {
                            sisonElement.SetActiveControls(true);
                        }
                        (m_viewModel.Sisons[THIRD_SEASON_INDEX] as SeasonElement_3).ActivArrowTutorial(false);
                        m_viewModel.Scrol.enabled = true;
                    }
                }
            }
            // Once no tutorial is active, the third season's arrow is hidden, scrolling is
            // restored and control states are synced to the panel currently shown.
            if (!ApplicationContainer.Instance.TutorialController.IsActive)
            {
                (m_viewModel.Sisons[THIRD_SEASON_INDEX] as SeasonElement_3).ActivArrowTutorial(false);
                SwitchButtonEnterState(m_viewModel.ScrollSnap.CurrentPanel);
                m_viewModel.Scrol.enabled = true;
            }
        }

        /// <summary>
        /// For example, with three seasons and selectedSeasonIndex 1, seasons 0 and 2 are disabled
        /// and season 1 is enabled. An index outside the list disables every season.
        /// </summary>
        private void SwitchButtonEnterState(int selectedSeasonIndex)
        {
            for (int i = 0; i < m_viewModel.Sisons.Count; i++)
            {
                if (i != selectedSeasonIndex)
                {
                    m_viewModel.Sisons[i].SetActiveControls(false);
                }
                else
                {
                    m_viewModel.Sisons[i].SetActiveControls(true);
                }
            }
        }

        /// <summary>
        /// This forces the scroll snap back to the tutorial's target season whenever the panel
        /// starts changing.
        /// </summary>
        private void TutorialSeasonChange()
        {
            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY)
                {
                    // The return stops the second tutorial key from being checked once the first
                    // one has matched.
                    m_viewModel.ScrollSnap.GoToPanel(SECOND_SEASON_INDEX);
                    return;
                }
                if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2)
                {
                    m_viewModel.ScrollSnap.GoToPanel(THIRD_SEASON_INDEX);
                }
            }
        }

        private void DisableAllButtonsForTutorial()
        {
            if (!ApplicationContainer.Instance.TutorialController.IsActive) { return; }
            // All controls are locked only during the two final-story tutorials, and any other
            // tutorial leaves them unchanged.
            if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName != ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY
                && ApplicationContainer.Instance.TutorialController.CurrentTutorialName != ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY_SEASON_2) { return; }
            foreach (var sisonElement in m_viewModel.Sisons)
            {
                sisonElement.SetActiveControls(false);
            }
        }
    }
}
