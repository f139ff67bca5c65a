/*
 * Yes/no dialog mediator: a show step plus yes and no button handlers.
 */
namespace Assets.Scripts.UI.Window.YesNoDialog.Mediator
{
    public interface IYesNoDialogMediator : IMediator
    {
        void ExecutShow();
        void OnYesButtonClick();
        void OnNoButtanClick();
    }
}
