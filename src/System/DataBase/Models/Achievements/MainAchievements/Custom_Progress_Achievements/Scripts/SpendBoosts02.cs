/*
 * Same spent-boost rule as SpendBoosts01. Progress is clamped between 0 and the target, so a
 * second asset with a higher m_maxProgress tracks a later milestone from the same counter.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace System.DataBase.Models.Achievements.MainAchievements.Custom_Progress_Achievements.Scripts
{
    [CreateAssetMenu(fileName = "SpendBoosts02", menuName = "Achievements Data/SpendBoosts02", order = 51)]
    public class SpendBoosts02 : AchievementBase
    {
        public override void UpdateProgress()
        {
            int boostsSpend = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.BoostsSpend;

            m_currentProgress = Mathf.Clamp(boostsSpend, 0, m_maxProgress);
        }
        
        public override void ClaimRewards()
        {
            foreach (var reward in m_rewardModels)
            {
                reward.ApplyReward("achievement reward", $"Achievement_{ID}");
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnInventoryCounterChanged();
            
            DisplayRewards();
            
            // Marking the achievement claimed comes last, after the rewards are applied and shown.
            base.ClaimRewards();
        }
    }
}
