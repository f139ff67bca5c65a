namespace Assets.Scripts.Core.GameEvents
{
    /// <summary>
    /// An event with a time limit, such as Flowers, Bags or the treasure path.
    /// </summary>
    public interface ITimedGameEvent : IGameEvent
    {
        bool HasCustomWarning { get; }
        TimedGameEventInfo Info { get; }
        TimedGameEventConfig Config { get; }
        TimedGameEventProgress Progress { get; set; }
        bool IsWinLevel { get; set; }

        void Recalculate(int starCount);
        void StartLevel();
    }
}
