/*
 * Window mediator with init, win and loose setup, display, close and dispose steps, plus restart
 * and OK click handlers.
 */
using Assets.Scripts.UI.Window;

namespace UI.Window.LevelComplete.Mediator
{
    public interface ILevelCompleteWindowMediator : IMediator
    {
        void WindowInitAction();
        void SetUpWinCondition();
        void SetUpLooseCondition();
        void DisplayWindow();
        void WindowCloseAction();
        void WindowDisposeAction();
        void OnRestartClick();
        void OnOkButtonClick();
    }
}
