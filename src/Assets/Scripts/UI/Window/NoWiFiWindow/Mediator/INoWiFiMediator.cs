/*
 * Mediator contract for the no-WiFi window, handling retry and close clicks.
 */
namespace Assets.Scripts.UI.Window.NoWiFiWindow.Mediator
{
    public interface INoWiFiMediator : IMediator
    {
        void OnRetryButtonClick();
        void OnCloseButtonClick();
    }
}
