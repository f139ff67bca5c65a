/*
 * Bootstrap contract for content operations: a single parameterless Initialize.
 */
namespace Scripts.System.Tools.ContentOperations.Abstractions
{
    public interface IContentOperationsBootstrap
    {
        void Initialize();
    }
}
