/*
 * Achievement whose progress is the current profile's spent-boost count capped to the target.
 * Claiming applies each reward with a fixed reason and an id-based tag, refreshes inventory
 * counters, shows the rewards, and marks the achievement claimed last.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace System.DataBase.Models.Achievements.MainAchievements.Custom_Progress_Achievements.Scripts
{
    [CreateAssetMenu(fileName = "SpendBoosts01", menuName = "Achievements Data/SpendBoosts01", order = 51)]
    public class SpendBoosts01 : AchievementBase
    {        
        public override void UpdateProgress()
        {
            int boostsSpend = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.BoostsSpend;

            // For example, 12 boosts spent against a target of 10 gives progress 10, and a
            // negative count clamps to 0.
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
            
            base.ClaimRewards();
        }
    }
}
