/*
 * Achievement for location index 2: the key is the location-decorated constant with 2 appended. A
 * missing key resets the claimed flag and the progress, and a present key sets progress to the
 * target.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace System.DataBase.Models.Achievements.MainAchievements.SB_Achievements.Scripts
{
    [CreateAssetMenu(fileName = "CompleteLocation03Decor", menuName = "Achievements Data/CompleteLocation03Decor", order = 51)]
    public class CompleteLocation03Decor : AchievementBase
    {
        public override void UpdateProgress()
        {
            int locationIndex = 2;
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
        /// The base call marks the achievement claimed and saves the flag before any reward is
        /// applied or displayed.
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
