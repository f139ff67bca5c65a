/*
 * Initializes, serves sequence handlers by their BaseSequenceHandler subtype, and is disposed.
 */
namespace Assets.Scripts.System.SequenceHandlers
{
    public interface IInGameSequenceHub
    {
        void Initialize();
        TSequence GetSequence<TSequence>() where TSequence : BaseSequenceHandler;
        void Dispose();
    }
}
