/*
 * Mediator contract with one step: display the window.
 */
namespace Assets.Scripts.UI.Window.AdsNotReadyPopup.Mediator
{
    public interface IAdsNotReadyMediator : IMediator
    {
        void DisplayWindow();
    }
}
