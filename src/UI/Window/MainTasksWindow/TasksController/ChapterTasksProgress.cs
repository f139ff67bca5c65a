/*
 * Holds a fix-stage and an improvement-stage pair of current and needed progress for one location
 * chapter and exposes the pair that applies. IsImprovementStage matches the location name against
 * six area names from GlobalConst and checks the chapter against that area's improvement start
 * chapter. Every property read recomputes the stage from the singleton, so results follow
 * GlobalConst at read time. CurrentPercentValue divides the chosen current value by the chosen
 * needed value.
 */
using Assets.Scripts.System.Application;

namespace UI.Window.MainTasksWindow.TasksController
{
    public class ChapterTasksProgress
    {
        /// <summary>
        /// Written and returned by the getters, so these hold the last value read rather than a
        /// stored state.
        /// </summary>
        private float m_currentProgress;
        private float m_neededProgress;
        private string m_locationName = string.Empty;
        private int m_currentChapter;

        /// <summary>
        /// Both stages are kept from the constructor so the choice between them is made on every
        /// read.
        /// </summary>
        private float m_tempCurrentFixProgress;
        private float m_tempNeededFixProgress;
        private float m_tempCurrentImproveProgress;
        private float m_tempNeededImproveProgress;
        
        public int CurrentChapterNumber => m_currentChapter;
        public string CurrentLocationName => m_locationName;
        
        /// <summary>
        /// A fraction, not a percent: 30 of 120 gives 0.25. With a needed value of 0 float division
        /// gives Infinity, or NaN when the current value is 0 too.
        /// </summary>
        public float CurrentPercentValue => GetCurrentProgressPercent();
        
        public float CurrentProgress => GetCorrectCurrentProgress();
        public float NeededProgress => GetCorrectNeededProgress();

        public bool IsImprovementStage => GetCurrentChapterStage();

        /// <summary>
        /// Read from the singleton on each access, never cached.
        /// </summary>
        private string m_firstAreaName => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA1_NAME;
        private string m_secondAreaName => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA2_NAME;
        private string m_thirdAreaName => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_NAME;
        private string m_fourthAreaName => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA4_NAME;
        private string m_fifthAreaName => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA5_NAME;
        private string m_sixthAreaName => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA6_NAME;

        private int m_firstAreaImproveStart => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA1_IMPROVE_CHAPTER;
        private int m_secondAreaImproveStart  => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA2_IMPROVE_CHAPTER;
        private int m_thirdAreaImproveStart  => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA3_IMPROVE_CHAPTER;
        private int m_fourthAreaImproveStart  => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA4_IMPROVE_CHAPTER;
        private int m_fifthAreaImproveStart  => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA5_IMPROVE_CHAPTER;
        private int m_sixthAreaImproveStart  => Singleton<ApplicationContainer>.Instance.GlobalConst.AREA6_IMPROVE_CHAPTER;
        
        /// <summary>
        /// Leaves every progress value at 0 and chapter 0, so CurrentPercentValue reads as 0/0,
        /// which is NaN.
        /// </summary>
        public ChapterTasksProgress()
        {
            
        }

        public ChapterTasksProgress(float tempCurrentFixProgress, float tempNeededFixProgress, 
            float tempCurrentImproveProgress, float tempNeededImproveProgress, 
            string locationName, int currentChapter)
        {
            m_tempCurrentFixProgress = tempCurrentFixProgress;
            m_tempNeededFixProgress = tempNeededFixProgress;
            m_tempCurrentImproveProgress = tempCurrentImproveProgress;
            m_tempNeededImproveProgress = tempNeededImproveProgress;
            
            m_locationName = locationName;
            m_currentChapter = currentChapter;
        }

        /// <summary>
        /// The first area whose name matches decides; with an improve start of 5, chapter 4 is the
        /// fix stage and 5 or later the improvement stage; a name matching no area gives false.
        /// </summary>
        private bool GetCurrentChapterStage()
        {
            if (m_locationName == m_firstAreaName && m_currentChapter >= m_firstAreaImproveStart)
            {
                return true;
            }
            if (m_locationName == m_secondAreaName && m_currentChapter >= m_secondAreaImproveStart)
            {
                return true;
            }
            if (m_locationName == m_thirdAreaName && m_currentChapter >= m_thirdAreaImproveStart)
            {
                return true;
            }

            if (m_locationName == m_fourthAreaName && m_currentChapter >= m_fourthAreaImproveStart)
            {
                return true;
            }
            
            if (m_locationName == m_fifthAreaName && m_currentChapter >= m_fifthAreaImproveStart)
            {
                return true;
            }
            if (m_locationName == m_sixthAreaName && m_currentChapter >= m_sixthAreaImproveStart)
            {
                return true;
            }
            
            return false;
        }
        
        /// <summary>
        /// Получает актуальное текущее значение прогресса
        /// </summary>
        private float GetCorrectCurrentProgress()
        {
            // Improvement stage returns the improvement current value, otherwise the fix current
            // value.
            if (IsImprovementStage)
            {
                m_currentProgress = m_tempCurrentImproveProgress;
            }
            else
            {
                m_currentProgress = m_tempCurrentFixProgress;
            }

            return m_currentProgress;
        }
        
        /// <summary>
        /// Получает актуальное необходимое значение прогресса
        /// </summary>
        private float GetCorrectNeededProgress()
        {
            if (IsImprovementStage)
            {
                m_neededProgress = m_tempNeededImproveProgress;
            }
            else
            {
                m_neededProgress = m_tempNeededFixProgress;
            }
            
            return m_neededProgress;
        }
        
        private float GetCurrentProgressPercent()
        {
            // Evaluates IsImprovementStage twice, once in each property, both against the same
            // singleton values.
            return CurrentProgress / NeededProgress;
        }
    }
}
