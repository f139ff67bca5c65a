/*
 * Provider contract: an availability flag and an UpdateData refresh call.
 */
namespace Scripts.System.Tools.ContentOperations.Internal.Providers.Abstractions
{
    public interface IContentOperationProvider
    {
        bool HasAvailableContent { get; }

        void UpdateData();
    }
}
