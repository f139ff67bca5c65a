/*
 * Mediator contract with ExecutShow and an OK button click handler.
 */
namespace Assets.Scripts.UI.Window.ChooseAvatarWindow.Mediators
{
    public interface IChooseAvatarWindowMediator : IMediator
    {
        void ExecutShow();
        void OnOkButtonClick();
    }
}
