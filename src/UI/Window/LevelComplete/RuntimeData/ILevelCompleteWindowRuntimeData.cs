using Assets.Scripts.DataTools;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.UI.Window;

namespace UI.Window.LevelComplete.RuntimeData
{
    /// <summary>
    /// Level complete window display logic data holder
    /// </summary>
    public interface ILevelCompleteWindowRuntimeData : IDataModel
    {
        /// <summary>
        /// Data of the level just played; LevelModel is settable so it can be replaced.
        /// </summary>
        LevelData CurrentLevelData { get; }
        LevelModel LevelModel { get; set; }
    }
}
