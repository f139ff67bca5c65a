/*
 * Transaction-cancelled window mediator: window setup plus the close button handler.
 */
namespace Assets.Scripts.UI.Window.TransactionCancelled.Mediator
{
    public interface ITransactionCancelledMediator : IMediator
    {
        void SetUpWindow();
        void OnCloseButtonClick();
    }
}
