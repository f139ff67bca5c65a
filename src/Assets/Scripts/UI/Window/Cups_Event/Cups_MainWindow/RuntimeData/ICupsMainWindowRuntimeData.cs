using System;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.RuntimeData
{
    /// <summary>
    /// Represents interface to the local data to be used in this window.
    /// </summary>
    public interface ICupsMainWindowRuntimeData : IDataModel
    {
        /// <summary>
        /// Specifies the MethodAction to execute after the execution of close function.
        /// </summary>
        Action OnWindowClosedAction { get; }
    }
}
