/*
 * Holds the product ID that the failed-purchase mediator uses to pick its sprite.
 */
namespace Assets.Scripts.UI.Window.TransactionFailedWindow.RuntimeData
{
    public class TransactionFailedRuntimeData : ITransactionFailedRuntimeData
    {
        public string ProductID { get; set; }
    }
}
