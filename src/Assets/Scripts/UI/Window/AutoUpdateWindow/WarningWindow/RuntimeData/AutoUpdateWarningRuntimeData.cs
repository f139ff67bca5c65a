/*
 * Carries the install callback that the warning mediator runs on click.
 */
using System;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.RuntimeData
{
    public class AutoUpdateWarningRuntimeData : IAutoUpdateWarningRuntimeData
    {
        public Action OnInstallButtonClick { get; set; }
    }
}
