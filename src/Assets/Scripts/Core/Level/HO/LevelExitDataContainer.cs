/*
 * Holds a level's type, current and overall progress, difficulty and data model, all set once in
 * the constructor.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.Level.HO
{
    public class LevelExitDataContainer
    {
        public string LevelType { get; private set; }

        public int CurrentProgress { get; private set; }

        public int OverallProgress { get; private set; }

        public LevelDifficulty CurrentLevelDifficulty { get; private set; }

        public LevelDataModel LevelModel { get; private set; }

        /// <summary>
        /// Stores the values as given, without checks. The private setters keep them unchangeable
        /// from other classes.
        /// </summary>
        public LevelExitDataContainer(string levelType, int currentProgress, int overallProgress, LevelDifficulty currentLevelDifficulty, LevelDataModel levelDataModel)
        {
            LevelType = levelType;
            CurrentProgress = currentProgress;
            OverallProgress = overallProgress;
            CurrentLevelDifficulty = currentLevelDifficulty;
            LevelModel = levelDataModel;
        }
    }
}
