/*
 * Mediator contract with the same members as the cups popup controller: lifecycle calls plus close
 * and confirm handlers.
 */
using Assets.Scripts.UI.Window;

namespace UI.Window.Cups_Event.CupsEventFinalize.Mediator
{
    public interface ICupsEventFinalizeMediator : IMediator
    {
        void Initialize();
        void Dispose();
        void Execute();
        void OnCloseButtonClick();
        void OnConfirmButtonClick();
    }
}
