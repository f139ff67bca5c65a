/*
 * Mediator contract with ExecutShow and a close click handler.
 */
namespace Assets.Scripts.UI.Window.BuildInfoWindow.Mediators
{
    public interface IBuildInfoWindowMediator : IMediator
    {
        void ExecutShow();
        void OnCloseButtonClick();
    }
}
