/*
 * Declares the safe complete window mediator's ExecutShow and ExecutClose steps and its tap button
 * handler.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Complete_Window.Mediator
{
    public interface ISafeCompleteWindowMediator : IMediator
    {
        void ExecutShow();
        void ExecutClose();
        void OnTapButtonClick();
    }
}
