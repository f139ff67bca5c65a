/*
 * Achievement for location index 0. It completes when the game state holds a key made of the
 * location-decorated constant followed by the index. Otherwise it resets to zero progress and an
 * unclaimed stored flag on every update.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace System.DataBase.Models.Achievements.MainAchievements.SB_Achievements.Scripts
{
    [CreateAssetMenu(fileName = "CompleteLocation01Decor", menuName = "Achievements Data/CompleteLocation01Decor", order = 51)]
    public class CompleteLocation01Decor : AchievementBase
    {
        public override void UpdateProgress()
        {
            int locationIndex = 0;
            string locationDecorKey = $"{Singleton<ApplicationContainer>.Instance.GlobalConst.LOCATION_DECORATED}" +
                                      $"{locationIndex}";
            
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(locationDecorKey))
            {
                ResetData();

                ResetProgress();
                
                return;
            }
            
            m_currentProgress = m_maxProgress;
        }
        
        /// <summary>
        /// Marks the achievement claimed and saves the flag before applying rewards, the reverse of
        /// the boost and leaderboard achievements.
        /// </summary>
        public override void ClaimRewards()
        {
            base.ClaimRewards();
            
            foreach (var reward in m_rewardModels)
            {
                reward.ApplyReward("achievement reward", $"Achievement_{ID}");
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            
            DisplayRewards();
        }
    }
}
