/*
 * Declares the safe fill mediator's setup, update and close steps.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.Mediator
{
    public interface ISafeFillMediator : IMediator
    {
        void SetUpWindow();
        void UpdateWindow(); 
        void CloseWindow();
    }
}
