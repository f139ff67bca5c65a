/*
 * Mediator contract for the location-complete window: show it and handle the close click.
 */
namespace Assets.Scripts.UI.Window.LocationCompleteWindow.Mediator
{
    public interface ILocationCompleteMediator : IMediator
    {
        void DisplayWindow();
        void OnCloseButtonClick();
    }
}
