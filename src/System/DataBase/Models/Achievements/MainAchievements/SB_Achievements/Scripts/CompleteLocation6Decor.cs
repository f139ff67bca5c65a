/*
 * Achievement for location index 5 with the same 0-or-1 mapping as location 4. Unlike the
 * key-based decor achievements, it never resets the stored claimed flag during updates.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace System.DataBase.Models.Achievements.MainAchievements.SB_Achievements.Scripts
{
    [CreateAssetMenu(fileName = "CompleteLocation06Decor", menuName = "Achievements Data/CompleteLocation06Decor", order = 51)]
    public class CompleteLocation6Decor : AchievementBase
    {
        public override void UpdateProgress()
        {
            int locationIndex = 5;
            int currentLevelIndex = Singleton<ApplicationContainer>.Instance.EventHolder.OnGetLocationProgressItem(locationIndex, true);

            // For example, a value of 3 gives progress 0 and a value of 0 gives progress 1.
            m_currentProgress = (currentLevelIndex > 0 || currentLevelIndex == -1) ? 0 : 1;
        }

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
