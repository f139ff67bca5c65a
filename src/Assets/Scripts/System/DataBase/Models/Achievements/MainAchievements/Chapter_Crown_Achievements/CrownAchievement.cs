/*
 * Achievement whose progress is the crown count for one chapter, with the chapter set in the
 * inspector through m_targetChapter.
 */
using System.DataBase.Models.Achievements;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.Achievements.MainAchievements.Chapter_Crown_Achievements
{
    public class CrownAchievement : AchievementBase
    {
        [SerializeField]
        protected int m_targetChapter;

        public int TargetChapter => m_targetChapter;

        public override void UpdateProgress()
        {
            // Progress is replaced, not added to, so each call shows the crown total stored at
            // that moment for m_targetChapter.
            m_currentProgress = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCrownsCountByChapter(m_targetChapter);
        }
    }
}
