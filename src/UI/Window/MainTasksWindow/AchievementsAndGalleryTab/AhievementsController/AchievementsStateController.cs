/*
 * Achievements tab of the main tasks window. Enter refreshes the achievements manager. Until the
 * achievements tutorial flag is set, it fills the fixed tutorial rows; after that, it spawns one
 * row per main achievement into the scroll container. It then highlights the first tutorial row
 * when that tutorial is current. Exit destroys the spawned rows and hides the container.
 * InitializeState adds a single pointer-down trigger that raises the event holder's scroll
 * notification.
 */
using System.Collections.Generic;
using System.Linq;
using System.DataBase.Models.Achievements;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UI.Window.MainTasksWindow.AchievementsAndGalleryTab.AhievementsController
{
    public class AchievementsStateController : SbTabState
    {
        [Header("Window Components")] 
        [SerializeField] private RectTransform m_achievementsContainer;
        [SerializeField] private GameObject m_scrollableParent;
        [SerializeField] private EventTrigger m_scrollEventTrigger;

        [Header("First Enter Achievement Elements")] 
        [SerializeField] private GameObject m_firstEnterAhievementsHolder;
        [SerializeField] private List<AchievementElement> m_tempTutorialAhievements;
        
        [Header("Achievements prefab")]
        [SerializeField] private AchievementElement m_achievementPrefab;
        private string m_currentTutorialName => ApplicationContainer.Instance.TutorialController.CurrentTutorialName;
        /// <summary>
        /// Any nonzero stored value for the tutorial key counts as done.
        /// </summary>
        private bool m_isAchievementsTutorialDone => ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ACHIEVEMENTS) != 0;
        
        public override void InitializeState()
        {
            InitEventTrigger();
        }

        public override void Enter()
        {   
            // Runs before the rows are built, so the rows show the current progress.
            ApplicationContainer.Instance.AchievementsManager.UpdateAchievements();   
            
            InitializeAchievements();
            
            CheckForTutorial();
        }

        public override void Exit()
        {   
            ClearTab();
        }

        private void InitializeAchievements()
        {
            if (m_isAchievementsTutorialDone)
            {
                InitializeRegularAchievements();
            }
            else
            {
                InitializeTutorialAchievements();
            }
        }

        private void InitializeRegularAchievements()
        {
            m_firstEnterAhievementsHolder.SetActive(false);
            m_achievementsContainer.gameObject.SetActive(true);
            m_scrollableParent.SetActive(true);
            
            // Booleans sort true first, so completed unclaimed rows lead, then claimed ones, then
            // unfinished ones. LINQ ordering is stable, so the manager's order holds within each
            // group.
            var sortableAchievements = ApplicationContainer.Instance.AchievementsManager.GetMainAchievements().
                OrderByDescending(item => item.IsCompleted() && !item.IsRewardClaimed()).
                ThenByDescending(item => item.IsCompleted());

            foreach (AchievementBase achievement in sortableAchievements.ToList())
            {
                AchievementElement achievementElement = Instantiate(m_achievementPrefab, m_achievementsContainer);
                achievementElement.InitializeElement(achievement);
            }
        }

        private void InitializeTutorialAchievements()
        {
            m_scrollableParent.gameObject.SetActive(true);
            m_firstEnterAhievementsHolder.SetActive(true);

            var sortableAchievements = ApplicationContainer.Instance.AchievementsManager.GetMainAchievements()
                .OrderByDescending(item => item.IsCompleted() && !item.IsRewardClaimed())
                .ThenByDescending(item => item.IsCompleted())
                .ToList();

            // The fixed rows take the first sorted achievements in order, so row i shows
            // achievement i. The sorted list must have at least as many entries as there are rows.
            for (int i = 0; i < m_tempTutorialAhievements.Count; i++)
            {
                m_tempTutorialAhievements[i].InitializeElement(sortableAchievements[i]);
            }
        }
        /// <summary>
        /// Unity defers Destroy to the end of the frame, so looping over the container while
        /// destroying its children is allowed.
        /// </summary>
        private void ClearTab()
        {
            foreach (RectTransform child in m_achievementsContainer)
            {
                Destroy(child.gameObject);
            }
            
            m_achievementsContainer.gameObject.SetActive(false);
            m_scrollableParent.SetActive(false);
        }

        private void InitEventTrigger()
        {
            // If any entry already exists, setup stops, so repeated InitializeState calls add no
            // duplicate pointer-down handlers.
            if(m_scrollEventTrigger.triggers.Count >= 1) return;
            
            EventTrigger.Entry _dragEntry = new EventTrigger.Entry();
            _dragEntry.eventID = EventTriggerType.PointerDown;
            _dragEntry.callback.AddListener( (eventData) => { OnAchievementTipClose(); } );
            m_scrollEventTrigger.triggers.Add(_dragEntry);
        }

        private void OnAchievementTipClose() => 
            ApplicationContainer.Instance.EventHolder.OnAchievementWindowScroll();

        #region Tutorial
        
        private void CheckForTutorial()
        {
            // The highlight targets the first fixed row, so m_tempTutorialAhievements must not be
            // empty while this tutorial is current.
            if (m_currentTutorialName == ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ACHIEVEMENTS)
            {  
                ApplicationContainer.Instance.EventHolder.TutorialHighliteObjectsUI(
                    new List<Transform>() { m_tempTutorialAhievements[0].gameObject.transform });
            }
        }

        #endregion
    }
}
