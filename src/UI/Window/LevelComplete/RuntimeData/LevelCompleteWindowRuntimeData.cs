/*
 * Plain data holder implementing ILevelCompleteWindowRuntimeData, with two settable properties
 * that carry a level's LevelData and LevelModel and contain no logic.
 */
using Assets.Scripts.DataTools;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.UI.Window;

// ReSharper disable once CheckNamespace
namespace UI.Window.LevelComplete.RuntimeData
{
    public class LevelCompleteWindowRuntimeData : ILevelCompleteWindowRuntimeData
    {
        public LevelData CurrentLevelData { get; set; }
        public LevelModel LevelModel { get; set; }
    }
}
