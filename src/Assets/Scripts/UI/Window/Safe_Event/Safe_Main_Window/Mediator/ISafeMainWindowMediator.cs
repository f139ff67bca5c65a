/*
 * Declares the safe main window mediator: Initialize, ExecutShow, ExecutClose and ExecuteDispose,
 * plus handlers for the help, buy, close and first-time-open buttons.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Mediator
{
    public interface ISafeMainWindowMediator : IMediator
    {
        void Initialize();
        void ExecutShow();
        void OnHelpButtonClicked();
        void OnBuyButtonClick();
        void OnCloseButtonClick();
        void OnFirstTimeOpenButtonClick();
        void ExecutClose();
        void ExecuteDispose();
    }
}
