/*
 * Transaction-failed window mediator: window setup plus the close button handler.
 */
namespace Assets.Scripts.UI.Window.TransactionFailedWindow.Mediator
{
    public interface ITransactionFailedMediator : IMediator
    {
        void SetUpWindow();
        void OnCloseButtonClick();
    }
}
