/*
 * Decides whether the chapter crown progress bar should be updated for the current map chapter,
 * and either asks the event holder to run that update or releases straight away. The achievements
 * manager is fetched from the application container in Initialize, so Initialize must run before
 * Execute or the lookup has no manager to query. Release fires once on every path: at once when
 * there is nothing to show, or from the update callback.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using System.DataBase.Models.Achievements;
using Assets.Scripts.System.DataBase.Models.Achievements.MainAchievements.Chapter_Crown_Achievements;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.System.Sequences.CrownProgressBar
{
    public class CrownProgressBarSequence: ISequence
    {
        public event ISequence.ReleaseHandler Release;

        private readonly EventHolder m_eventHolder;
        private AchievementsManager m_achievementManager;
        private readonly SessionDataContainer m_sessionDataContainer;
        private readonly LevelDataController m_levelDataController;

        [Inject]
        public CrownProgressBarSequence(DataBaseHolder dataBaseHolder, EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
            m_sessionDataContainer = dataBaseHolder.SessionData;
            m_levelDataController = dataBaseHolder.LevelDataController;

        }
        
        public void Initialize()
        {
            m_achievementManager = Singleton<ApplicationContainer>.Instance.AchievementsManager;
        }

        public void Execute()
        {
            // Session chapters are counted from zero while achievement target chapters are matched
            // one higher, e.g. CurrentMapChapter 0 looks up TargetChapter 1.
            int currentMapIndex = m_sessionDataContainer.CurrentMapChapter+1;
            CrownAchievement achievement = m_achievementManager.GetCrownAchievements().Find(achievement=>achievement.TargetChapter == currentMapIndex);

            // No achievement targets this chapter, so log it and release to keep the chain moving.
            if (achievement == null)
            {
                Debug.Log(string.Format("NO ACHIEVEMENT FOR CHAPTER NUMBER {0}",currentMapIndex));
                Release?.Invoke();
                return;
            }
            
            // Skip the update when this chapter's reward is already claimed or no level is
            // complete yet (a count of zero or below).
            if (achievement.IsRewardClaimed() || m_levelDataController.GetLevelCountComplete()<=0)
            {
                Release?.Invoke();
                return;
            }

            // Release waits for the callback handed to the update event.
            m_eventHolder.OnUpdateChapterCrownsProgressBar(() =>
            {
                Release?.Invoke();
            });
        }
    }
}
