/*
 * Abstract base for cups popup states whose lifecycle and button hooks all default to doing
 * nothing.
 */
namespace UI.Window.Cups_Event.CupsEventFinalize.Controllers
{
    public abstract class CupsPopupController : ICupsPopupController
    {
        public virtual void Initialize()
        {
        }

        public virtual void Dispose()
        {
        }

        public virtual void Execute()
        {
        }

        public virtual void OnConfirmButtonClick()
        {
        }

        public virtual void OnCloseButtonClick()
        {
        }
    }
}
