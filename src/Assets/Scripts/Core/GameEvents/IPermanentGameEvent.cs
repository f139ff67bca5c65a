namespace Assets.Scripts.Core.GameEvents
{
    /// <summary>
    /// An event with no timed phase, such as Cups.
    /// </summary>
    public interface IPermanentGameEvent : IGameEvent
    {
        PermanentGameEventInfo Info { get; }
        PermanentGameEventConfig Config { get; }
        PermanentGameEventProgress Progress { get; set; }

        void JoinToEvent();
    }
}
