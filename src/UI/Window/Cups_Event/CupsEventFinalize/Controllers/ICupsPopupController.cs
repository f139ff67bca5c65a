/*
 * Controller contract with Initialize, Execute and Dispose, plus confirm and close button
 * handlers.
 */
namespace UI.Window.Cups_Event.CupsEventFinalize.Controllers
{
    public interface ICupsPopupController
    {
        void Initialize();
        void Dispose();
        void Execute();
        void OnConfirmButtonClick();
        void OnCloseButtonClick();
    }
}
