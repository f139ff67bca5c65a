/*
 * A sequence that also receives the level's LevelDataModel.
 */
using Assets.Scripts.Core.NewLevels.Models;

namespace Assets.Scripts.System.Sequences.PreLevelSequences
{
    public interface ILevelSequence : ISequence
    {
        void RegisterLevelData(LevelDataModel levelDataModel);
    }
}
