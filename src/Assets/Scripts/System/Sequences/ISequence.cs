/*
 * A sequence is initialized, executed, and raises Release through its nested ReleaseHandler
 * delegate.
 */
namespace Assets.Scripts.System.Sequences
{
    public interface ISequence
    {
        event ReleaseHandler Release;
        
        void Initialize();
        
        void Execute();

        public delegate void ReleaseHandler();
    }
}
