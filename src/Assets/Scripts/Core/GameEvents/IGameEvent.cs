/*
 * Declares what the hub asks of every event, timed or permanent: status checks, the clock and time
 * left, progress size, the start, entry window, tick and finish calls, a finish notification, and
 * saving and loading; being IDisposable, each event also has a Dispose.
 */
using System;

namespace Assets.Scripts.Core.GameEvents
{
    /// <summary>
    /// What the hub asks of every event, timed or permanent.
    /// </summary>
    public interface IGameEvent : IDisposable
    {
        int Priority { get; }

        event Action OnEventFinished;

        bool IsAllowed();
        bool IsScheduled();
        bool IsActive();
        bool IsWait();
        bool CanBeStarted();

        long GetCurrentTimestamp();
        int SecondsLeft();
        int TimeTreasureCloudLeft();
        int GetMaxProgress();

        void Start();
        void ShowEntryWindow(Action onWindowClosed);
        void Finish(bool force = false);
        void Tick();
        void OnStatusChanged(GameEventStatus newStatus);
        void ResetProgress();
        void Save();
        void Load();
    }
}
