/*
 * Carries only the callback for the install button click.
 */
using System;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.RuntimeData
{
    public interface IAutoUpdateWarningRuntimeData : IDataModel
    {
        Action OnInstallButtonClick { get; }
    }
}
