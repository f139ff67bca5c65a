/*
 * A sequence handle reports its SequenceStatus and goes through initialize, register, activate and
 * run steps.
 */
namespace Assets.Scripts.System.SequenceHandlers
{
    public interface ISequenceHandle
    {
        SequenceStatus SequenceStatus { get; }
        
        bool IsSequenceActive();
        bool IsSequenceCanBeStarted();
        
        void InitializeSequence();
        
        void RegisterSequences();
        
        void ActivateSequence();
        
        void RunSequence();
    }
}
