/*
 * Pending window mediator: display, close now or after a float delay, and a closed notification.
 */
namespace Assets.Scripts.UI.Window.PendingWindow.Mediator
{
    public interface IPendingWindowMediator : IMediator
    {
        void OnCloseButtonClick();
        void OnCloseInTimeButtonClick(float time);
        void DisplayWindow();
        void WindowClosed();
    }
}
