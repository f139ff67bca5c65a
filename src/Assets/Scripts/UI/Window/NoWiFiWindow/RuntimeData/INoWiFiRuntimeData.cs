/*
 * Runtime data carrying retry and close Action callbacks for the no-WiFi window.
 */
using System;

namespace Assets.Scripts.UI.Window.NoWiFiWindow.RuntimeData
{
    public interface INoWiFiRuntimeData: IDataModel
    {
        Action OnRetryAction { get; }
        Action OnCloseAction { get; }
    }
}
