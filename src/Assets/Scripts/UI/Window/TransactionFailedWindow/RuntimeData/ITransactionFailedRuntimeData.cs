/*
 * Supplies the failed product's ID string to the transaction-failed window.
 */
namespace Assets.Scripts.UI.Window.TransactionFailedWindow.RuntimeData
{
    public interface ITransactionFailedRuntimeData : IDataModel
    {
        string ProductID { get; }
    }
}
