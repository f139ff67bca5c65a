/*
 * Carries a LevelDataModel, an integer count, a boolean flag, a string and a no-argument callback,
 * each settable, as window data.
 */
using Assets.Scripts.Core.NewLevels.Models;
using System;

namespace Assets.Scripts.UI.Window.MessageWindow.RuntimeData
{
    public interface ILoseLevelRuntimeData : IDataModel
    {
        LevelDataModel LevelDataModel { get; set; }
        int TryCount { get; set; }
        bool IsBot { get; set; }
        string LevelModificationType { get; set; }
        Action OnDiscardAction { get; set; }
    }
}
