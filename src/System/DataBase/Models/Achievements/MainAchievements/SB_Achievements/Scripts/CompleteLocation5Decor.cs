/*
 * Achievement for location index 4 that asks the event holder for a progress value and maps it to
 * progress 0 or 1. Claiming marks the achievement claimed first.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace System.DataBase.Models.Achievements.MainAchievements.SB_Achievements.Scripts
{
    [CreateAssetMenu(fileName = "CompleteLocation05Decor", menuName = "Achievements Data/CompleteLocation05Decor", order = 51)]
    public class CompleteLocation5Decor : AchievementBase
    {
        public override void UpdateProgress()
        {
            int locationIndex = 4;
            int currentLevelIndex = Singleton<ApplicationContainer>.Instance.EventHolder.OnGetLocationProgressItem(locationIndex, true);

            // Values above 0 or exactly -1 give 0, while 0 and values below -1 give 1; a progress
            // of 1 completes the achievement only if m_maxProgress is at most 1.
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
