/*
 * Five achievement assets, for chapters 15 to 19, count how many levels in their chapter have
 * GetPlace() equal to 1. The count is clamped to 0..m_maxProgress and stored in m_currentProgress.
 * The classes differ only in the chapter number. Each chapter covers a contiguous, zero-based
 * block of level indices LEVELCOUNT_BY_CHAPTER long. Counting stops at the first level with no
 * data.
 */
using UnityEngine;
namespace System.DataBase.Models.Achievements.GalleryAchievements
{
    /// <summary>
    /// The CreateAssetMenu entry lets instances be created in the editor under Gallery Achievements
    /// Data.
    /// </summary>
    [CreateAssetMenu(fileName = "CompleteChapter15Gallery", menuName = "Gallery Achievements Data/CompleteChapter15Gallery", order = 51)]
    class CompleteChapter15Gallery : AchievementBase
    {
        public override void UpdateProgress()
        {
            var chapterNum = 15;
            // Read from GlobalConst on each call, so changing LEVELCOUNT_BY_CHAPTER shifts every
            // chapter's range.
            var levelCountByChapter = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
            var counter = 0;
            // With 20 levels per chapter, chapter 15 covers indices 280 to 299, since 14*20 = 280
            // and the end of 15*20 = 300 is exclusive.
            for (int i = (chapterNum - 1) * levelCountByChapter; i < chapterNum * levelCountByChapter; i++)
            {
                var lcd = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLCData(i);
                // A missing level ends the count, so later levels in the chapter are not checked
                // even if they have data.
                if (lcd == null)
                    break;
                // Only a place of exactly 1 counts toward progress.
                if (lcd.GetPlace() == 1)
                    counter++;
            }
            // With a maximum of 10 and 14 levels counted, progress stays at 10. It is never
            // negative.
            m_currentProgress = Mathf.Clamp(counter, 0, m_maxProgress);
        }
    }

    [CreateAssetMenu(fileName = "CompleteChapter16Gallery", menuName = "Gallery Achievements Data/CompleteChapter16Gallery", order = 51)]
    class CompleteChapter16Gallery : AchievementBase
    {
        public override void UpdateProgress()
        {
            var chapterNum = 16;
            var levelCountByChapter = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
            var counter = 0;
            // With 20 levels per chapter this covers indices 300 to 319.
            for (int i = (chapterNum - 1) * levelCountByChapter; i < chapterNum * levelCountByChapter; i++)
            {
                var lcd = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLCData(i);
                if (lcd == null)
                    break;
                if (lcd.GetPlace() == 1)
                    counter++;
            }
            m_currentProgress = Mathf.Clamp(counter, 0, m_maxProgress);
        }
    }
    [CreateAssetMenu(fileName = "CompleteChapter17Gallery", menuName = "Gallery Achievements Data/CompleteChapter17Gallery", order = 51)]
    class CompleteChapter17Gallery : AchievementBase
    {
        public override void UpdateProgress()
        {
            var chapterNum = 17;
            var levelCountByChapter = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
            var counter = 0;
            // With 20 levels per chapter this covers indices 320 to 339.
            for (int i = (chapterNum - 1) * levelCountByChapter; i < chapterNum * levelCountByChapter; i++)
            {
                var lcd = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLCData(i);
                if (lcd == null)
                    break;
                if (lcd.GetPlace() == 1)
                    counter++;
            }
            m_currentProgress = Mathf.Clamp(counter, 0, m_maxProgress);
        }
    }
    [CreateAssetMenu(fileName = "CompleteChapter18Gallery", menuName = "Gallery Achievements Data/CompleteChapter18Gallery", order = 51)]
    class CompleteChapter18Gallery : AchievementBase
    {
        public override void UpdateProgress()
        {
            var chapterNum = 18;
            var levelCountByChapter = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
            var counter = 0;
            // With 20 levels per chapter this covers indices 340 to 359.
            for (int i = (chapterNum - 1) * levelCountByChapter; i < chapterNum * levelCountByChapter; i++)
            {
                var lcd = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLCData(i);
                if (lcd == null)
                    break;
                if (lcd.GetPlace() == 1)
                    counter++;
            }
            m_currentProgress = Mathf.Clamp(counter, 0, m_maxProgress);
        }
    }
    [CreateAssetMenu(fileName = "CompleteChapter19Gallery", menuName = "Gallery Achievements Data/CompleteChapter19Gallery", order = 51)]
    class CompleteChapter19Gallery : AchievementBase
    {
        public override void UpdateProgress()
        {
            var chapterNum = 19;
            var levelCountByChapter = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
            var counter = 0;
            // With 20 levels per chapter this covers indices 360 to 379.
            for (int i = (chapterNum - 1) * levelCountByChapter; i < chapterNum * levelCountByChapter; i++)
            {
                var lcd = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLCData(i);
                // As in the other chapters, the first level with no data stops the count for the
                // rest of this chapter.
                if (lcd == null)
                    break;
                if (lcd.GetPlace() == 1)
                    counter++;
            }
            m_currentProgress = Mathf.Clamp(counter, 0, m_maxProgress);
        }
    }
}
