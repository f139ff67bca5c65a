/*
 * Builds the leaderboard tab from locally stored leaderboard data each time the tab is entered,
 * and destroys the rows on exit. Enter refreshes the leaderboard rewards and copies the stored
 * entries. It then creates one row per entry in list order, with places starting at 1, locks
 * vertical scrolling while a tutorial runs and writes the season progress header. The help button
 * first broadcasts the event that hides every row's reward tip, then requests the help window.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Tools;
using I2.Loc;
using System.Collections.Generic;
using TMPro;
using UI.Window.MainTasksWindow.TasksCompetedController;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.LeaderboardController
{
    public class LeaderboardStateController : SbTabState
    {
        /// <summary>
        /// Levels per season; serves as the header's denominator and as the offset between seasons
        /// when counting progress.
        /// </summary>
        private const int MAX_LEVEL_COUNT_PER_SEASON = 144;
        
        [Header("Window Components")]
        [SerializeField] private TextMeshProUGUI m_currentLevelText;
        [SerializeField] private Button m_helpButton;
        [SerializeField] private GameObject m_helpButtonObject;
        
        [Header("Board List Components")]
        [SerializeField] private RectTransform m_listContent;
        [SerializeField] private ScrollRect m_scrollController;
        
        [Header("List Elements Prefabs")]
        [SerializeField] private LeaderboardElement m_commonLeaderboardPrefab;
        
        private List<LeaderboardData> m_leaderboardData = new List<LeaderboardData>();
        private int m_playerPositionIndex;

        public override void InitializeState()
        {
            base.InitializeState();
            InitializeButtons();
        }

        public override void Enter()
        {
            base.Enter();
            
            InitializeLeaderboard();
            SetLeaderboardScroll();
            SetHeaderText();
            
            InitializeWindowView();
        }

        public override void Exit()
        {
            base.Exit();
            ClearTab();
        }

        private void InitializeWindowView()
        {
            int currentSeason = Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason;
            int levelCountComplete = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
        }
        
        private void InitializeLeaderboard()
        {
            // Rewards are refreshed before the rows exist, since each row looks up its season
            // reward when it starts.
            Singleton<ApplicationContainer>.Instance.AchievementsManager.UpdateLeaderboardRewards();
            FillLeaderboardData();

            if (m_leaderboardData.Count == 0)
            {
                return;
            }
            
            for (int i = 0; i < m_leaderboardData.Count; i++)
            {
                var leaderboard = m_leaderboardData[i];

                var leaderboardItem = Instantiate(m_commonLeaderboardPrefab, m_listContent);
                // List order is rank order: entry i gets place i + 1, so the first entry gets the
                // crown.
                leaderboardItem.InitializeElement(i + 1, leaderboard, leaderboard.IsPlayer);
            }
        }
        
        private void FillLeaderboardData()
        {
            m_leaderboardData.Clear();
            
            LocalLeaderboardContainer localLeaderboardContainer =  Singleton<ApplicationContainer>.Instance.DataBaseHolder.LocalLeaderboardContainer;
            // Entries are added into this controller's own list, so clearing it on the next Enter
            // leaves the container's list untouched.
            m_leaderboardData.AddRange(localLeaderboardContainer.LocalLeaderboardData);

            // FindIndex yields -1 when no entry is marked as the player.
            m_playerPositionIndex = m_leaderboardData.FindIndex(it => it.IsPlayer);
        }
        
        private void SetLeaderboardScroll()
        {
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                // Vertical scrolling is locked while a tutorial is active and restored otherwise
                // on each Enter.
                m_scrollController.vertical = false;
            }
            else
            {
                m_scrollController.vertical = true;
            }
        }

        private void SetHeaderText()
        {
            int currentSeasonCompletedCount = GetCurrentSeasonCompletedCount();
            string translatedEasyLabel = LocalizationManager.GetTranslation(
                Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH
                + Singleton<ApplicationContainer>.Instance.GlobalConst.EASY_LEVEL_LABLE);
            
            // With 200 completed levels in season 2 the count is 56, giving text like (label:
            // 56/144).
            m_currentLevelText.text = $"({translatedEasyLabel}: {currentSeasonCompletedCount}/{MAX_LEVEL_COUNT_PER_SEASON})";
        }

        private int GetCurrentSeasonCompletedCount()
        {
            var completedLevelsCount = 0;
            var levelCountComplete =
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
            // Season 1 is capped at 144, and seasons 2 and 3 subtract the 144 or 288 levels of
            // earlier seasons, so 300 completed in season 3 gives 12; any other season shows the
            // raw total.
            switch (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason)
            {
                case 1:
                    completedLevelsCount = Mathf.Min(levelCountComplete, MAX_LEVEL_COUNT_PER_SEASON);
                    break;
                case 2:
                    completedLevelsCount = levelCountComplete - MAX_LEVEL_COUNT_PER_SEASON;
                    break;
                case 3:
                    completedLevelsCount = levelCountComplete - MAX_LEVEL_COUNT_PER_SEASON * 2;
                    break;
                default:
                    completedLevelsCount = levelCountComplete;
                    break;
            }

            return completedLevelsCount;
        }
        
        private void InitializeButtons()
        {
            m_helpButton.onClick.AddListener(OnHelpButtonClick);
        }

        private void OnHelpButtonClick()
        {
            // Every row's tip is hidden first, then the help window is requested and the click
            // sound played.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDisableLeaderboardTip();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowLeaderboardHelpWindow();
            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }

        private void ClearTab()
        {
            // Destroy is deferred to the end of the frame, so children can be destroyed while the
            // transform is being enumerated.
            foreach (var child in m_listContent)
            {
                Destroy(((RectTransform)child).gameObject);
            }
        }
    }
}
