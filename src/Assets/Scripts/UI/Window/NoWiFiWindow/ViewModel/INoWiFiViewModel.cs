/*
 * No-WiFi window view model exposing its retry and close buttons.
 */
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.NoWiFiWindow.ViewModel
{
    public interface INoWiFiViewModel : IViewModel
    {
        Button RetryButton { get; }
        Button CloseButton { get; }
    }
}
