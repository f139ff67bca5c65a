/*
 * Runs the main tasks window. It creates tab controllers from view-model prefabs when first
 * needed, registers them in a StarbuildingStateMachine and decides which tab to enter each time
 * the window is shown. SetUpWindow must run before DisplayWindow or any button callback, because
 * it creates the state machine and the leaderboard tab. DisplayWindow adds the map tab or the
 * three star-building task tabs, depending on IsWindowOpenedFromMap, and then picks the first tab.
 * m_currentTabs keeps at most one controller per TabView across openings, and m_openLastTab
 * remembers the last tab button so later openings can repeat it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.MainTasksWindow.RuntimeData;
using Assets.Scripts.UI.Window.MainTasksWindow.ViewModel;
using Assets.Scripts.UI.Window.NoTasks;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using UI.Window.MainTasksWindow;
using UI.Window.MainTasksWindow.LeaderboardController;
using UI.Window.MainTasksWindow.TasksCompetedController;
using UI.Window.MainTasksWindow.TasksController;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Window.MainTasksWindow.Mediator
{
    public class MainTasksMediator : IMainTasksMediator
    {
        /// <summary>
        /// Length in seconds of the scale-to-zero tween in CloseWindowWithAnimation.
        /// </summary>
        private const float WINDOW_CLOSE_DURATION = 0.5f;
        
        /// <summary>
        /// SetWindowSize applies this scale, and the close animation restores m_currentWindowScale
        /// once the window has shrunk.
        /// </summary>
        private readonly Vector3 IPAD_WINDOW_SCALE = Vector3.one;
        private readonly Vector3 WIDESCREEN_WINDOW_SCALE = new Vector3(1.3f, 1.3f, 1.3f);
        
        private readonly MainTasksRuntimeData m_runtimeData;
        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;
        
        /// <summary>
        /// The ContainsKey checks against this map keep repeated setups and displays from
        /// instantiating a second copy of a tab.
        /// </summary>
        private Dictionary<TabView, SbTabState> m_currentTabs = new Dictionary<TabView, SbTabState>();

        private IMainTasksViewModel m_viewModel;

        /// <summary>
        /// Set once the default path first opens the tasks tab, after which that branch only fires
        /// while the tutorial key is missing.
        /// </summary>
        private bool m_isSBWindowOpenedFirstTime;

        private StarbuildingStateMachine m_tabsStateMachine;
        /// <summary>
        /// Holds at most one delegate, because SetLastOpenedTab clears it before adding.
        /// </summary>
        private Action m_openLastTab;

        private Vector3 m_currentWindowScale = Vector3.one;

        /// <summary>
        /// Map openings always count as having tasks; otherwise an empty star-building menu list,
        /// Count 0, yields false and sends the tasks button to the completed or no-tasks tab.
        /// </summary>
        private bool m_anyTasksAvailable
        {
            get
            {
                if (m_runtimeData.IsWindowOpenedFromMap)
                    return true;
                
                return m_eventHolder.GetStarBuildingMenuData().Count != 0;
            }
        }

        /// <summary>
        /// True only when OnGetLocationProgressItem for the current star-building location, called
        /// with true, returns 0.
        /// </summary>
        private bool m_isCompleteTabActive
        {
            get
            {
                return m_eventHolder.OnGetLocationProgressItem(m_eventHolder.GetStarBuildingLocationIndex(), true) == 0
                && m_eventHolder.OnGetLocationProgressItem(m_eventHolder.GetStarBuildingLocationIndex(), true) == 0;
            }
        }

        public MainTasksMediator(MainTasksRuntimeData runtimeData, 
                                 EventHolder eventHolder, 
                                 DataBaseHolder dataBaseHolder,
                                 GlobalConst globalConst)
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IMainTasksViewModel;
        }

        public void SetUpWindow()
        {
            // The state machine is created once and kept alongside m_currentTabs, so the tabs
            // already registered in it stay available to Enter calls.
            if (m_tabsStateMachine == null)
                m_tabsStateMachine = new StarbuildingStateMachine();

            SetWindowSize();
            InitializeTabs();

            // DisableAllButtonBacks runs first, then DefaultView turns on only the tasks
            // background.
            SwitchTabsView(TabView.DefaultView);
        }

        public void DisplayWindow()
        {
            // The buttons are made interactable again on every display, whatever state they were
            // left in.
            SetButtonsActivity(true);
            InitializeTaskControllers();
            UpdateStarCountText();
            // ShowFirstTab comes after InitializeTaskControllers, because Enter can only reach
            // states that are already registered.
            ShowFirstTab();
            SetNotificationImages();
            
            CheckForTutorial();
            
            // Camera touch stays off while the window is open, and CloseWindow turns it back on.
            m_eventHolder.CameraTouchHandlerSetActiveTemporary(false);
        }

        public void CloseWindow()
        {
            m_tabsStateMachine.DisposeAllStates();
            m_viewModel.SbTasksStateController.ActiveMainTasks(false);
            
            m_eventHolder.CameraTouchHandlerSetActiveTemporary(true);
        }

        public void SetButtonsActivity(bool isInteractable)
        {
            m_viewModel.CloseButton.interactable = isInteractable;
            m_viewModel.StarsButton.interactable = isInteractable;
            m_viewModel.TasksButtonThreeTabs.interactable = isInteractable;
            m_viewModel.LeaderboardButtonThreeTabs.interactable = isInteractable;
        }

        private void InitializeTabs()
        {
            // The leaderboard tab is created during setup whatever the opening source, so it
            // exists for both the map flow and the star-building flow.
            if (!m_currentTabs.ContainsKey(TabView.LeaderboardView))
            {
                var leadBoardStateController = Object.Instantiate(m_viewModel.LeaderboardStateController, m_viewModel.TabsHolder);
                m_tabsStateMachine.RegisterNewState(leadBoardStateController);
                m_tabsStateMachine.InitializeState(leadBoardStateController);
                m_currentTabs.Add(TabView.LeaderboardView, leadBoardStateController);
            }
        }

        private void InitializeTaskControllers()
        {
            // Map openings add only the map tasks tab; other openings add the star-building tasks,
            // no-tasks and tasks-completed tabs, each once.
            if (m_runtimeData.IsWindowOpenedFromMap)
            {
                if (m_currentTabs.ContainsKey(TabView.MapTaskView))
                    return;
                
                var mapTaskStateController = Object.Instantiate(m_viewModel.MapTasksStateController, m_viewModel.TabsHolder);
                m_tabsStateMachine.RegisterNewState(mapTaskStateController);
                m_tabsStateMachine.InitializeState(mapTaskStateController);

                m_currentTabs.Add(TabView.MapTaskView, mapTaskStateController);
            }
            else
            {
                if (!m_runtimeData.IsWindowOpenedFromMap)
                {
                    if (!m_currentTabs.ContainsKey(TabView.TasksView))
                    {
                        var sbTaskStateController = Object.Instantiate(m_viewModel.SbTasksStateController, m_viewModel.TabsHolder);
                        m_tabsStateMachine.RegisterNewState(sbTaskStateController);
                        // Only the tasks tab receives an extra argument at initialization: the
                        // star count text from the view model.
                        m_tabsStateMachine.InitializeState(sbTaskStateController, m_viewModel.StarsCountText);

                        m_currentTabs.Add(TabView.TasksView, sbTaskStateController);
                    }

                    (m_currentTabs[TabView.TasksView] as SBTasksStateController).ActiveMainTasks(m_viewModel.ThisWindow.gameObject.activeSelf);
                
                    if (!m_currentTabs.ContainsKey(TabView.NoTasksView))
                    {
                        var noTasksController = Object.Instantiate(m_viewModel.NoTasksStateController, m_viewModel.TabsHolder);
                        m_tabsStateMachine.RegisterNewState(noTasksController);
                        m_tabsStateMachine.InitializeState(noTasksController);
                        m_currentTabs.Add(TabView.NoTasksView, noTasksController);
                    }
                
                    if (!m_currentTabs.ContainsKey(TabView.TasksCompletedStateController))
                    {
                        var tasksCompletedController = Object.Instantiate(m_viewModel.TasksCompletedStateController, m_viewModel.TabsHolder);
                        m_tabsStateMachine.RegisterNewState(tasksCompletedController);
                        m_tabsStateMachine.InitializeState(tasksCompletedController);
                        m_currentTabs.Add(TabView.TasksCompletedStateController, tasksCompletedController);
                    }
                }
            }
        }

        public void SetNotificationImages()
        {
        }

        /// <summary>
        /// The checks run in priority order, unclaimed gifts first, then a map opening, then the
        /// default or cached tab, and each one returns as soon as it opens a tab.
        /// </summary>
        private void ShowFirstTab()
        {
            CloseAllTabs();
            
            if (OpenIfGiftReady())
                return;
            
            if (OpenFromMap())
                return;

            OpenDefaultOrCachedTab();
        }

        private bool OpenIfGiftReady()
        {
            // Unclaimed gifts override every other rule and always open the tasks tab.
            if (!Singleton<ApplicationContainer>.Instance.AchievementsManager.HasUnclaimedGifts())
                return false;
           
            OnTasksButtonClick();
            
            return true;
        }

        private bool OpenFromMap()
        {
            if (!m_runtimeData.IsWindowOpenedFromMap)
                return false;

            // The first map opening, with no tab remembered, goes to the leaderboard; later ones
            // repeat the last tab button pressed.
            if(m_openLastTab == null)
                OnLeaderboardButtonClick();
            else
                m_openLastTab?.Invoke();
            
            return true;
        }

        private void OpenDefaultOrCachedTab()
        {
            // Because && binds tighter than ||, this reads as (not yet opened and tasks available)
            // or the tutorial key is missing. The key is TUTORIAL_STEP_NUMBER followed by "22".
            // For example, a first opening with 3 menu entries opens the tasks tab and sets the
            // flag.
            if (!m_isSBWindowOpenedFirstTime && m_anyTasksAvailable ||
                !m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_STEP_NUMBER + 22.ToString()))
            {
                m_isSBWindowOpenedFirstTime = true;
                OnTasksButtonClick();
                return;
            }
            
            // Inside the StarBuilding scene the tasks tab wins over the remembered tab.
            if (Singleton<ApplicationContainer>.Instance.ApplicationController.CurrentScene == SceneLoaded.StarBuilding)
            {
                OnTasksButtonClick();
                return;
            }
            
            if(m_openLastTab == null)
                OnLeaderboardButtonClick();
            else
                m_openLastTab?.Invoke();
        }

        // UI Callbacks ====
        
        public void OnTasksButtonClick()
        {
            CloseAllTabs();
            SwitchTabsView(TabView.TasksView);
            // Recording this callback lets a later opening reopen the tasks tab through
            // m_openLastTab.
            SetLastOpenedTab(OnTasksButtonClick);

            // A map opening enters the map tab without checking whether tasks or gifts are
            // available.
            if (m_runtimeData.IsWindowOpenedFromMap)
            {
                m_tabsStateMachine.Enter<MapTasksStateController>();
                return;
            }

            // Trace for a non-map opening with an empty menu and no gifts: if the location
            // progress is 0 the completed tab is entered, otherwise the no-tasks tab.
            if (m_anyTasksAvailable || Singleton<ApplicationContainer>.Instance.AchievementsManager.HasUnclaimedGifts())
                m_tabsStateMachine.Enter<SBTasksStateController>();
            else
            {
                if (m_isCompleteTabActive && !Singleton<ApplicationContainer>.Instance.AchievementsManager.HasUnclaimedGifts())
                    m_tabsStateMachine.Enter<TasksCompletedStateController>();
                else
                {
                    m_tabsStateMachine.Enter<NoTasksStateController>();
                }
            }
        }

        public void OnLeaderboardButtonClick()
        {
            CloseAllTabs();
            SwitchTabsView(TabView.LeaderboardView);
            SetLastOpenedTab(OnLeaderboardButtonClick);
            m_tabsStateMachine.Enter<LeaderboardStateController>();
        }

        public void OnAchievementsButtonClick()
        {
            
        }

        private void SetLastOpenedTab(Action lastTabButton)
        {
            // Clearing before adding makes the field hold exactly this one callback instead of a
            // growing multicast chain.
            m_openLastTab = null;
            m_openLastTab += lastTabButton;
        }

        public void OnStarsCounterClick()
        {
            // Clicks on the star counter are ignored while any tutorial is active.
            if (!Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                m_eventHolder.ShowStarbuildingCoreLoopWindow(false);
            }
        }

        public void OnCloseButtonClick()
        {
            m_eventHolder.OnAchievementWindowScroll();

            // The tutorial step is advanced before the window close is requested.
            CheckTutorialStep();
            
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            
            // The star-building tutorial is requested only when the window was not opened from the
            // map.
            if(!m_runtimeData.IsWindowOpenedFromMap)
                m_eventHolder.OnShowSBTutorial();
        }

        private void UpdateStarCountText()
        {
            // The star count is converted to text, so a count of 15 is shown as "15".
            m_viewModel.StarsCountText.text = string.Format(m_dataBaseHolder.LevelDataController.GetStarCount().ToString());
        }

        // CHANGE TABS ====
        
        public void CloseAllTabs()
        {
            // All states are exited before the leaderboard background is hidden, so no tab stays
            // entered when another opens.
            m_tabsStateMachine.ExitAllStates();
            DisableAllButtonBacks();
        }

        private void SwitchTabsView(TabView tabView)
        {
            // Every switch first hides the leaderboard background; only DefaultView and
            // LeaderboardView turn a background on, and the other cases leave it hidden.
            DisableAllButtonBacks();
            
            switch (tabView)
            {
                case TabView.DefaultView:
                    
                    m_viewModel.TasksBackgroundThreeTabs.SetActive(true);
                    break;
                
                case TabView.LeaderboardView:
                    
                    m_viewModel.LeaderboardBackgroundThreeTabs.SetActive(true);
                    break;
                case TabView.AchievementView:
                    break;
                case TabView.TasksView:
                    break;
                case TabView.NoTasksView:
                    break;
            }
        }

        private void DisableAllButtonBacks()
        {
            // Only the leaderboard background is hidden here; the tasks background is left as it
            // is.
            m_viewModel.LeaderboardBackgroundThreeTabs.SetActive(false);
        }

        private IEnumerator NewTabAnimationDelay(WaitForSeconds delayTime, Animator currentAnimator, Action onFinish)
        {
            currentAnimator.enabled = true;
            
            yield return delayTime;

            if (onFinish != null)
                onFinish.Invoke();
        }
        
        public void CloseWindowWithAnimation(bool showPanel)
        {
            // The window shrinks to zero over 0.5 seconds with InQuad easing. The callback then
            // closes the window and restores the stored scale, so the next opening starts at full
            // size.
            Sequence sequence = DOTween.Sequence();

            sequence.Append(m_viewModel.WindowTransform.DOScale(Vector3.zero, WINDOW_CLOSE_DURATION).SetEase(Ease.InQuad));
            sequence.AppendCallback(() =>
            {
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, showPanel);
                m_viewModel.WindowTransform.transform.localScale = m_currentWindowScale;
            });
        }
        
        private void SetWindowSize()
        {
            m_currentWindowScale = IPAD_WINDOW_SCALE;
            m_viewModel.WindowTransform.transform.localScale = m_currentWindowScale;
        }
        
        private void CheckForTutorial()
        {
            // The stars button is highlighted only at step index 3 of the first star-building
            // entry tutorial.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive &&
                Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST &&
                Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 3)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>() { m_viewModel.StarsButton.transform });
            }
        }

        private void CheckTutorialStep()
        {
            if (!Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
                return;

            // Closing during step index 2 of the achievements tutorial triggers NextStep for that
            // tutorial with 0 as the last argument.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName ==
                m_globalConst.TUTORIAL_KEY_ACHIEVEMENTS &&
                Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialStepIndex == 2)
            {
                m_eventHolder.TutorialTriggered(
                    Core.Level.TutorialCore.TutorialTriggerType.NextStep,
                    m_globalConst.TUTORIAL_KEY_ACHIEVEMENTS,
                    0);
            }
        }
    }
}
