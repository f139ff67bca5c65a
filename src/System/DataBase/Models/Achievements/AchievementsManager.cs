/*
 * Holds the achievement and reward assets assigned in the inspector, grouped into main, gallery,
 * crown, fix, improvement and leaderboard lists, and drives each group as a set. Initialize must
 * be called first so every asset loads its stored claimed state. The Update methods recompute
 * progress per group, and for the main, gallery and gift groups they then raise the shared
 * achievements-progress event. The HasUnclaimed queries report whether any item in a group is
 * completed but not yet claimed. The getters return the live lists, so a caller that changes a
 * list changes what this manager iterates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.DataBase.Models.Achievements.MainAchievements.Leaderboard_Season_Achievements.Scripts;
using Assets.Scripts.System.DataBase.Models.Achievements.MainAchievements.Chapter_Crown_Achievements;
using UI.Window.MainTasksWindow.TasksController;
using Assets.Scripts.System.Application;

namespace System.DataBase.Models.Achievements
{
    public class AchievementsManager : MonoBehaviour
    {
        [SerializeField]
        private List<AchievementBase> m_mainAchievements = new List<AchievementBase>();

        [SerializeField]
        private List<AchievementBase> m_galleryAchievements = new List<AchievementBase>();

        [SerializeField]
        private List<CrownAchievement> m_crownAchievements = new List<CrownAchievement>();

        [SerializeField] 
        private List<SBRewardBase> m_fixRewards = new List<SBRewardBase>();

        [SerializeField]
        private List<SBRewardBase> m_improvementRewards = new List<SBRewardBase>();

        [SerializeField] 
        private List<LeaderboardSeasonAchievement> m_leaderboardAchievements = new List<LeaderboardSeasonAchievement>();
        
        public List<AchievementBase> GetMainAchievements()
        {
            return m_mainAchievements;
        }

        public List<AchievementBase> GetGalleryAchievements()
        {
            return m_galleryAchievements;
        }

        public List<CrownAchievement> GetCrownAchievements()
        {
            return m_crownAchievements;
        }

        /// <summary>
        /// These are properties despite the Get prefix, and they expose the same list instances the
        /// manager loops over.
        /// </summary>
        public List<SBRewardBase> GetFixRewards => m_fixRewards;
        
        public List<SBRewardBase> GetImprovementRewards => m_improvementRewards;

        public List<LeaderboardSeasonAchievement> GetLeaderboardRewards => m_leaderboardAchievements;

        /// <summary>
        /// InitializeAchievements already covers fix and improvement rewards, and InitializeGifts
        /// initializes them again, so their Initialize runs twice per call.
        /// </summary>
        public void Initialize()
        {
            InitializeAchievements();
            InitializeGifts();
        }

        /// <summary>
        /// Returns on the first completed, unclaimed entry; an empty list yields false.
        /// </summary>
        public bool HasUnclaimedMainRewards()
        {
            foreach (var achievement in m_mainAchievements)
            {
                if(!achievement.IsRewardClaimed() && achievement.IsCompleted())
                {
                    return true;
                }
            }
            return false;
        }
        
        public bool HasUnclaimedGalleryRewards()
        {
            foreach (var achievement in m_galleryAchievements)
            {
                if(!achievement.IsRewardClaimed() && achievement.IsCompleted())
                {
                    return true;
                }
            }
            return false;
        }
        
        public bool HasUnclaimedLeaderboardRewards()
        {
            foreach (var achievement in m_leaderboardAchievements)
            {
                if(!achievement.IsRewardClaimed() && achievement.IsCompleted())
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// A fix reward counts only when the current chapter has reached the reward's chapter
        /// number and the location name matches exactly. For example, at chapter 3 a reward for
        /// chapter 2 at the same location qualifies, but a reward for chapter 4 does not.
        /// </summary>
        public bool HasUnclaimedFixRewards()
        {
            ChapterTasksProgress progress = Singleton<ApplicationContainer>.Instance.EventHolder.GetCurrentChapterProgress();
            
            foreach (var reward in m_fixRewards)
            {
                if (progress.CurrentChapterNumber >= reward.ChapterNumber
                    && progress.CurrentLocationName == reward.LocationName
                    && !reward.IsRewardClaimed() 
                    && reward.IsCompleted())
                {
                    return true;
                }
            }
            return false;
        }
        
        /// <summary>
        /// Unlike fix rewards there is no chapter check; only the location name and the claimed and
        /// completed state decide.
        /// </summary>
        public bool HasUnclaimedImproveRewards()
        {
            ChapterTasksProgress progress = 
                Singleton<ApplicationContainer>.Instance.EventHolder.GetCurrentChapterProgress();
            
            foreach (var reward in m_improvementRewards)
            {
                if (progress.CurrentLocationName == reward.LocationName 
                    && !reward.IsRewardClaimed() 
                    && reward.IsCompleted())
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Covers only the main list; the gallery, leaderboard and gift groups have their own
        /// queries.
        /// </summary>
        public bool HasUnclaimedRewards()
        {
            return HasUnclaimedMainRewards();
        }
        
        /// <summary>
        /// Returns true if either gift group has a claimable entry; the fix check runs first and
        /// short-circuits the improvement check.
        /// </summary>
        public bool HasUnclaimedGifts()
        {
            return HasUnclaimedFixRewards() || HasUnclaimedImproveRewards();
        }
        
        /// <summary>
        /// Each MarkComplete also clears the stored claimed flag, so every main achievement becomes
        /// claimable again before listeners are notified.
        /// </summary>
        public void CompleteAllMainAchievements()
        {
            foreach (var achievement in m_mainAchievements)
            {
                achievement.MarkComplete();
            }
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnAchievementsProgressUpdated();
        }
        
        public void CompleteAllGalleryAchievements()
        {
            foreach (var achievement in m_galleryAchievements)
            {
                achievement.MarkComplete();
            }
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnAchievementsProgressUpdated();
        }

        /// <summary>
        /// Main and gallery achievements are updated even when already claimed, and then one event
        /// is raised for both groups; crown achievements are not updated here.
        /// </summary>
        public void UpdateAchievements()
        {
            foreach (var achievement in m_mainAchievements)
            {
                UpdateAchievement(achievement);   
            }
            
            foreach (var achievement in m_galleryAchievements)
            {
                UpdateAchievement(achievement); 
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnAchievementsProgressUpdated();
        }
        
        private void UpdateAchievement(AchievementBase achievement)
        {
            achievement.UpdateProgress();
        }

        public void UpdateGiftRewards()
        {
            foreach (var reward in m_fixRewards)
            {
                UpdateGiftReward(reward);
            }
            
            foreach (var reward in m_improvementRewards)
            {
                UpdateGiftReward(reward);
            }
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnAchievementsProgressUpdated();
        }
        
        /// <summary>
        /// Unlike the other update methods, this one raises no progress event when it finishes.
        /// </summary>
        public void UpdateLeaderboardRewards()
        {
            foreach (var achievement in m_leaderboardAchievements)
            {
                UpdateLeaderboardReward(achievement);
            }
        }
        
        /// <summary>
        /// Claimed entries are skipped, so their progress stays as it was when they were claimed.
        /// </summary>
        private void UpdateLeaderboardReward(AchievementBase achievement)
        {
            if (achievement.IsRewardClaimed())
            {
                return;
            }
            
            achievement.UpdateProgress();
        }

        /// <summary>
        /// Gift rewards follow the same rule: once claimed, they are no longer updated.
        /// </summary>
        private void UpdateGiftReward(SBRewardBase reward)
        {
            if (reward.IsRewardClaimed())
            {
                return;
            }
            
            reward.UpdateProgress();
        }
        
        /// <summary>
        /// Runs Initialize on every asset in all six lists, crown achievements included.
        /// </summary>
        private void InitializeAchievements()
        {
            foreach (var achievement in m_mainAchievements)
            {
                achievement.Initialize();
            }
            
            foreach (var achievement in m_galleryAchievements)
            {
                achievement.Initialize();
            }
            
            foreach (var achievement in m_crownAchievements)
            {
                achievement.Initialize();
            }
            
            foreach (var reward in m_fixRewards)
            {
                reward.Initialize();
            }
            
            foreach (var reward in m_improvementRewards)
            {
                reward.Initialize();
            }
            
            foreach (var reward in m_leaderboardAchievements)
            {
                reward.Initialize();
            }
        }
        
        private void InitializeGifts()
        {
            foreach (var reward in m_fixRewards)
            {
                reward.Initialize();
            }
            
            foreach (var reward in m_improvementRewards)
            {
                reward.Initialize();
            }
        }
    }
}
