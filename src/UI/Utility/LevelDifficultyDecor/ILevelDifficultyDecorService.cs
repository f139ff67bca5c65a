/*
 * Maps a level difficulty and a one-shot flag to a LevelDifficultyDecorModel.
 */
using Assets.Scripts.System.Application;
using UI.Utility.LevelDifficultyDecor.Model;

namespace UI.Utility.LevelDifficultyDecor
{
    public interface ILevelDifficultyDecorService
    {
        LevelDifficultyDecorModel GetLevelDifficultyModel(LevelDifficulty levelDifficulty, bool isOneShot);
    }
}
