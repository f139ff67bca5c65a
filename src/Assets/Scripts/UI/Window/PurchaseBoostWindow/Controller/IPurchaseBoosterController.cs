/*
 * Declares a booster purchase controller's Initialize, Show, Close and Dispose calls plus a
 * close-button handler.
 */
namespace Assets.Scripts.UI.Window.PurchaseBoostWindow.Controller
{
    public interface IPurchaseBoosterController 
    {
        void Initialize();
        void Show();
        void Dispose();
        void Close();
        void OnCloseButtonClick();
    }
}
