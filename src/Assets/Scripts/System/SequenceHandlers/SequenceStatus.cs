/*
 * Handle states: none, can be started, active, inactive.
 */
namespace Assets.Scripts.System.SequenceHandlers
{
    public enum SequenceStatus
    {
        None = 0,
        CanBeStarted = 1,
        Active = 2,
        InActive = 3,
    }
}
