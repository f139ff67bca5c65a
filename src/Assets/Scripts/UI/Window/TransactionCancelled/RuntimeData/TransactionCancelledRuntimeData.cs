/*
 * Holds the product ID that the cancelled-purchase mediator reads to choose its image.
 */
namespace Assets.Scripts.UI.Window.TransactionCancelled.RuntimeData
{
    public class TransactionCancelledRuntimeData : ITransactionCancelledRuntimeData
    {
        public string ProductID { get; set; }
    }
}
