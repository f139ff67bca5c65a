/*
 * Mediator contract for the level help window: show it and handle the continue click.
 */
namespace Assets.Scripts.UI.Window.LevelHelpWindow.Mediator
{
    public interface ILevelHelpMediator : IMediator
    {
        void DisplayWindow();
        void OnContinueButtonClick();
    }
}
