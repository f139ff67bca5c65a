using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Core.EndlessLevels.Services
{
    /// <summary>
    /// The endless run of levels that the cups event plays.
    /// </summary>
    public interface IEndlessLevelsService
    {
        void Initializ();
        void LoadLastLevelIndex(int lastLevelIndex, int lestLevelNumberVisible);
        int GetNextLevelVisualNumber();
        LevelModel OpenNextLevel();
        void WinLevel();
    }
}
