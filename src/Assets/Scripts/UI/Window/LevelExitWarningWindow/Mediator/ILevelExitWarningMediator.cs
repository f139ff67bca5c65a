/*
 * Mediator contract for the level-exit warning window, with display, reset, and close and continue
 * click handlers.
 */
namespace Assets.Scripts.UI.Window.LevelExitWarningWindow.Mediator
{
    public interface ILevelExitWarningMediator : IMediator
    {
        void DisplayWindow();
        void OnCloseButtonClick();
        void OnContinueButtonClick();
        void ResetWindow();
    }
}
