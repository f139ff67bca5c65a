/*
 * Stores the optional retry and close callbacks that NoWiFiMediator invokes before it closes the
 * window.
 */
using System;
using Assets.Scripts.UI.Window.NoWiFiWindow.RuntimeData;

namespace Assets.Scripts.UI.Window.NoWiFiWindow.RuntimeData
{
    public class NoWiFiRuntimeData : INoWiFiRuntimeData
    {
        public Action OnRetryAction { get; set; }
        public Action OnCloseAction { get; set; }
    }
}
