/*
 * Declares a safe fill controller's Initialize, Show and Close calls.
 */
namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.Controller
{
    public interface ISafeFillController
    {
        void Initialize();
        void Show();
        void Close();
    }
}
