/*
 * Defines a ScriptableObject achievement asset with an id, a target progress and a reward list set
 * in the editor. At runtime it also holds its progress and a claimed flag, and the flag is
 * mirrored into a per-id state object in the game database. Initialize builds name and description
 * keys from the id and loads the stored claimed flag. Subclasses supply UpdateProgress and usually
 * extend ClaimRewards, which ends by marking the achievement claimed and writing the flag back.
 */
using System.Collections.Generic;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Rewards;
using UnityEngine;

namespace System.DataBase.Models.Achievements
{
    public abstract class AchievementBase : ScriptableObject
    {
        [SerializeField]
        private AchievementType m_achievementType;

        [SerializeField]
        protected int m_id;

        [SerializeField]
        protected int m_maxProgress;
        
        [SerializeField]
        protected List<AchievementRewardModel> m_rewardModels = new List<AchievementRewardModel>();
        
        protected string m_name;
        
        protected string m_description;
        
        /// <summary>
        /// This field has no SerializeField, so Unity does not save it with the asset; it stays 0
        /// until a subclass's UpdateProgress sets it.
        /// </summary>
        protected int m_currentProgress;

        /// <summary>
        /// Kept as an int: 0 means unclaimed and any positive value means claimed, as
        /// IsRewardClaimed checks.
        /// </summary>
        protected int m_isRewardClaimed;

        protected AchievementState m_state;

        public AchievementType CurrectAchievementType => m_achievementType;
        
        public abstract void UpdateProgress();
        
        public int ID => m_id;
        
        public string Name => m_name;
        
        public string Description => m_description;

        public int MaxProgress => m_maxProgress;

        public int CurrentProgress => m_currentProgress;
        
        public List<AchievementRewardModel> RewardModels => m_rewardModels;

        public AchievementState State => m_state;
        
        public virtual void Initialize()
        {
            // With m_id 7 the keys become achievement_7_name and achievement_7_description.
            m_name = $"achievement_{m_id}_name";
            m_description = $"achievement_{m_id}_description";
            
            LoadData();
        }

        /// <summary>
        /// Returns true once progress reaches the target; with m_maxProgress 0 it is true even
        /// before any update.
        /// </summary>
        public bool IsCompleted()
        {
            return m_currentProgress >= m_maxProgress;
        }

        public bool IsRewardClaimed()
        {
            return m_isRewardClaimed > 0;
        }

        /// <summary>
        /// ResetData runs first and clears the stored claimed flag, so a forced completion becomes
        /// claimable again; then progress is set to the target.
        /// </summary>
        public void MarkComplete()
        {
            ResetData();
            
            m_currentProgress = m_maxProgress;
        }

        public void MarkClaimed()
        {
            m_isRewardClaimed = 1;

            SaveData();
        }
        
        public virtual void ClaimRewards()
        {
            MarkClaimed();
        }
        
        /// <summary>
        /// Queues one item reward per model, showing its sprite and its count as text, then asks
        /// the shared claim handler to display them together.
        /// </summary>
        protected void DisplayRewards()
        {
            foreach (AchievementRewardModel reward in m_rewardModels)
            {
                ItemRewardModel rewardModel = new ItemRewardModel(reward.GetRewardSprite(), reward.RewardCount.ToString());
                
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(rewardModel);
            }
            
            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, null);
        }

        protected void LoadData()
        {
            m_isRewardClaimed = 0;
            
            m_state = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Achievement(m_id);

            m_isRewardClaimed = m_state.IsRewardClaimed;
        }

        protected void SaveData()
        {
            // The state may be null if LoadData has not run yet, so it is fetched by id to make
            // sure the write reaches the database.
            if (m_state == null)
            {
                m_state = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Achievement(m_id);
            }

            m_state.IsRewardClaimed.Set(m_isRewardClaimed);
        }

        public void ResetData()
        {
            if (m_state == null)
            {
                m_state = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Achievement(m_id);
            }
            
            m_state.IsRewardClaimed.Set(0);
            m_isRewardClaimed = 0;
        }

        public void ResetProgress()
        {
            m_currentProgress = 0;
        }
    }
}
