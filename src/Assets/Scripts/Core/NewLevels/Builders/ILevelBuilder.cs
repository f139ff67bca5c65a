using Assets.Scripts.System.DataBase.Models.Difficulty;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Core.NewLevels.Builders
{
    /// <summary>
    /// Builds the items, cards and services of one level from its model and difficulty.
    /// </summary>
    public interface ILevelBuilder
    {
        void Build(LevelModel levelModel, DifficultyModel difficultyModel);
    }
}
