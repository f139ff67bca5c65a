/*
 * Shared runtime state for the lose-level flow: the level model, try count, bot flag, modification
 * type string and a discard callback.
 */
using Assets.Scripts.Core.NewLevels.Models;
using System;

namespace Assets.Scripts.UI.Window.MessageWindow.RuntimeData
{
    public class LoseLevelRuntimeData : ILoseLevelRuntimeData
    {
        public LevelDataModel LevelDataModel { get; set; }
        public int TryCount { get; set; }
        public bool IsBot { get; set; }
        public string LevelModificationType { get; set; }
        public Action OnDiscardAction { get; set; }
    }
}
