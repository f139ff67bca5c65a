/*
 * Supplies the cancelled product's ID string to the transaction-cancelled window.
 */
namespace Assets.Scripts.UI.Window.TransactionCancelled.RuntimeData
{
    public interface ITransactionCancelledRuntimeData : IDataModel
    {
        string ProductID { get; }
    }
}
