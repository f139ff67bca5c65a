/*
 * Carries the Action handed to the safe fill window for when it closes.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.RuntimeData
{
    using global::System;

    public interface ISafeFillRuntimeData : IDataModel
    {
        Action OnWindowCloseAction { get; }
    }
}
