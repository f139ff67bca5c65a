/*
 * Holds bot settings: two float degradation factors, paired easy and hard values for steps,
 * minimal loses and max iterations, and a level range. It only stores values, and any meaning
 * comes from the code that reads these properties.
 */
namespace Assets.Scripts.System.DataBase.Models.Bot
{
    public class BotSettingsModel
    {
        /// <summary>
        /// Both degradation factors are 0 until set, as are all six easy and hard counts below.
        /// </summary>
        private float m_speedDegradation;
        private float m_waitingDegradation;

        private int m_easySteps;
        private int m_hardSteps;
        private int m_minimalLosesEasy;
        private int m_minimalLosesHard;
        private int m_maxIterationsEasy;
        private int m_maxIterationsHard;
        
        /// <summary>
        /// Defaults to int.MaxValue, so an unset upper bound puts no limit on the level, while
        /// m_levelMin starts at 0.
        /// </summary>
        private int m_levelMax = int.MaxValue;
        private int m_levelMin;

        public float SpeedDegradation
        {
            get => m_speedDegradation;
            set => m_speedDegradation = value;
        }

        public float WaitingDegradation
        {
            get => m_waitingDegradation;
            set => m_waitingDegradation = value;
        }

        public int EasySteps
        {
            get => m_easySteps;
            set => m_easySteps = value;
        }

        /// <summary>
        /// Backs m_hardSteps under the name HardySteps and pairs with EasySteps.
        /// </summary>
        public int HardySteps
        {
            get => m_hardSteps;
            set => m_hardSteps = value;
        }

        public int MinimalLosesEasy
        {
            get => m_minimalLosesEasy;
            set => m_minimalLosesEasy = value;
        }

        public int MinimalLosesHard
        {
            get => m_minimalLosesHard;
            set => m_minimalLosesHard = value;
        }

        public int MaxIterationsEasy
        {
            get => m_maxIterationsEasy;
            set => m_maxIterationsEasy = value;
        }

        public int MaxIterationsHard
        {
            get => m_maxIterationsHard;
            set => m_maxIterationsHard = value;
        }

        public int LevelMax { get => m_levelMax; set => m_levelMax = value; }
        public int LevelMin { get => m_levelMin; set => m_levelMin = value; }
    }
}
