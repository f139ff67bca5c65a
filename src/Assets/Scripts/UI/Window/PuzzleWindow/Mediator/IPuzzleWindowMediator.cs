/*
 * Declares the puzzle window mediator's setup step and its OK button handler.
 */
namespace Assets.Scripts.UI.Window.PuzzleWindow.Mediator
{
    public interface IPuzzleWindowMediator : IMediator
    {
        void SetUpWindow();
        void OnOkButtonClick();
    }
}
