/*
 * Base UI element steps: initialize, show, close; IWindow extends it.
 */
namespace Assets.Scripts.UI
{
    public interface IUIElement
    {
        void Initialize();
        void Show();
        void Close();
    }
}
