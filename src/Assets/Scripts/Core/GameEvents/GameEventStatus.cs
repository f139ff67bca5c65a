namespace Assets.Scripts.Core.GameEvents
{
    /// <summary>
    /// Where an event stands in its life: a draft is Disabled, the scheduler makes it Scheduled
    /// (or Wait between treasure path runs), the hub makes it Active inside its window and
    /// Finished after it.
    /// </summary>
    public enum GameEventStatus
    {
        Inactive,
        Disabled,
        Allowed,
        Scheduled,
        Active,
        Wait,
        Finished
    }
}
