/*
 * Declares the safe help window mediator's ExecutShow step and its close button handler.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Mediator
{
    public interface ISafeHelpWindowMediator : IMediator
    {
        void ExecutShow();

        void OnCloseButtonClick();
    }
}
