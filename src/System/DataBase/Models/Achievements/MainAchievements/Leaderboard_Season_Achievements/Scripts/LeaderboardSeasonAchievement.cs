/*
 * Season achievement that completes only when three things hold: the stored current season equals
 * this asset's season index, the player's position in the current season is 0, and the
 * completed-level count reaches the target. Claiming follows the common order of applying rewards,
 * refreshing inventory counters, showing the rewards, and then marking the achievement claimed.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using UnityEngine;

namespace System.DataBase.Models.Achievements.MainAchievements.Leaderboard_Season_Achievements.Scripts
{
    [CreateAssetMenu(fileName = "Leaderboard_First_Place_in_Season_", menuName = "Leaderboard Data/Season Achievement", order = 51)]
    public class LeaderboardSeasonAchievement : AchievementBase
    {
        [SerializeField]
        private int m_seasonIndex;

        public int SeasonIndex => m_seasonIndex;
        
        public override void UpdateProgress()
        {
            DataBaseHolder dataBaseHolder = Singleton<ApplicationContainer>.Instance.DataBaseHolder;
            
            int completedLevelsCount = dataBaseHolder.LevelDataController.GetLevelCountComplete();
            int currentSeason = dataBaseHolder.SessionData.CurrentSeason;
            int playerPosition = dataBaseHolder.LocalLeaderboardContainer.GetPlayerPositionInCurrentSeason();

            // Each failed check returns without touching progress, so once progress reaches the
            // target it is never lowered here. For example, season 2, position 0 and 40 completed
            // levels against a target of 30 give progress 30.
            if (currentSeason != m_seasonIndex)
            {
                return;
            }
            
            if (playerPosition != 0)
            {
                return;
            }
            
            if (completedLevelsCount < m_maxProgress)
            {
                return;
            }

            m_currentProgress = m_maxProgress;
        }

        public override void ClaimRewards()
        {
            foreach (var reward in m_rewardModels)
            {
                reward.ApplyReward("achievement reward", $"Achievement_{ID}");
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            
            DisplayRewards();
            
            base.ClaimRewards();
        }
    }
}
