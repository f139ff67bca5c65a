/*
 * Counts the level's remaining time down each frame and publishes it as m:ss text. Zenject calls
 * Initialize, Tick and Dispose: Initialize subscribes to the time-increase event and Dispose
 * removes that handler. The text is sent every frame, but the countdown stops while the tutorial,
 * a pause, a time freeze or a memories demo is active. On Hard and VeryHard levels each frame's
 * delta is scaled by a multiplier that SetLoseCount looks up from the difficulty settings.
 */
namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    using Assets.Scripts.System.Application;
    using Assets.Scripts.System.DataBase.Models.Difficulty;
    using Assets.Scripts.System.DataBase.Models.Level;
    using Assets.Scripts.System.Tools;
    using Core.NewLevels.Models;
    using Zenject;

    public class LevelTimerService : ITickable, IInitializable, global::System.IDisposable
    {
        #region FIELDS

        private LevelDataController m_levelDataController;
        private LevelDataModel m_levelDataModel;
        private TutorialLevelHandler m_tutorialLevelHandler;
        private readonly EventHolder m_eventHolder;
        /// <summary>
        /// Stays 1 until SetLoseCount runs, and is applied only on Hard and VeryHard levels.
        /// </summary>
        private float m_timeMultiplier = 1f;

        #endregion

        #region CLASS_LIFE_CYCLE

        public LevelTimerService(LevelDataController levelDataController, LevelDataModel levelDataModel, 
            TutorialLevelHandler tutorialLevelHandler, EventHolder eventHolder)
        {
            m_levelDataController = levelDataController;
            m_levelDataModel = levelDataModel;
            m_tutorialLevelHandler = tutorialLevelHandler;
            m_eventHolder = eventHolder;
        }

        public void SetLoseCount()
        {
            InitTimer();
        }

        #endregion

        #region METHODS

        private void InitTimer()
        {
            // Picks the first difficulty entry whose LevelMin..LevelMax range, inclusive at both
            // ends, contains the level number.
            var difficultyModel = m_levelDataController.DifficultyModel.Find(it =>
                m_levelDataModel.LevelNumber >= it.LevelMin && m_levelDataModel.LevelNumber <= it.LevelMax);
            
            // The time setting is chosen by how many times the level has been lost.
            var timeSetting = difficultyModel.GetTimeSettingByLoseCount(difficultyModel.TimeFreezingSettings,
                m_levelDataModel.LoseCount);
            m_timeMultiplier = timeSetting.Multiplier;
        }

        public void Initialize()
        {
            m_eventHolder.OnIncreaseLevelTimeEvent += IncreaseLevelTime;
        }

        public void Tick()
        {
            // Runs before the early returns, so the panel text refreshes even while the countdown
            // is stopped.
            SetCurrentTimer();

            if (m_tutorialLevelHandler.IsTutorActive)
            {
                return;
            }

            if (m_levelDataModel.IsPause)
            {
                return;
            }

            if (m_levelDataModel.IsActiveFreezTime)
            {
                return;
            }

            if(m_levelDataModel.IsMemoriesDemoPlaying)
            {
                return;
            }

            TimerTik();
        }

        public void Dispose()
        {
            m_eventHolder.OnIncreaseLevelTimeEvent -= IncreaseLevelTime;
        }

        private void TimerTik()
        {
            float delta = UnityEngine.Time.deltaTime;
            if (m_levelDataModel.CurrentLevelDifficulty == LevelDifficulty.Hard
                || m_levelDataModel.CurrentLevelDifficulty == LevelDifficulty.VeryHard)
            {
                // Example: a multiplier of 1.5 and a 0.02 s frame take 0.03 s off CurrentTime.
                delta *= m_timeMultiplier;
            }

            m_levelDataModel.CurrentTime -= delta;
        }

        private void IncreaseLevelTime(float seconds)
        {
            // Bonus seconds are added directly, with no upper limit applied here.
            m_levelDataModel.CurrentTime += seconds;
        }

        private void SetCurrentTimer()
        {
            // The time is cast to int before the division, so seconds are truncated: 125.7 shows
            // as 2:05.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeTimInIngamePanel(
                string.Format("{0}:{1:00}", (int)m_levelDataModel.CurrentTime / 60, (int)m_levelDataModel.CurrentTime % 60));
        }

        #endregion
    }
}
