/*
 * Base for persistent game events. It exposes info, progress and config objects, derives allowed,
 * active and scheduled states from the info status, and counts remaining time against a
 * network-synced clock. Most lifecycle hooks (Start, JoinToEvent, ShowEntryWindow, Finish, Save,
 * Load, Tick) are empty here for subclasses to fill. OnStatusChanged raises OnEventFinished once
 * the status becomes Finished. The file also defines the config, info and progress data classes,
 * including leaderboard reward tiers and level counters.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents.CupsEvent;
using Assets.Scripts.System.Application;
using Core.GameEvents.CupsEvent;
using UnityEngine;

namespace Assets.Scripts.Core.GameEvents
{
    public abstract class PermanentGameEventBase : IPermanentGameEvent
    {
        /// <summary>
        /// Set by subclasses; m_info may be null, which the status checks below tolerate.
        /// </summary>
        protected PermanentGameEventInfo m_info;
        protected PermanentGameEventProgress m_progress;
        protected PermanentGameEventConfig m_config;
        
        public abstract int Priority { get; }

        public PermanentGameEventInfo Info => m_info;

        public PermanentGameEventProgress Progress { get => m_progress; set => m_progress = value; }

        public PermanentGameEventConfig Config { get => m_config; }

        public event Action OnEventFinished;

        public virtual void Start()
        {
        }

        public virtual void JoinToEvent()
        {
        }

        public virtual void ShowEntryWindow(Action onWindowClosed)
        {
        }

        public virtual void Finish(bool force = false)
        {
        }

        public virtual void Dispose()
        {
        }

        public virtual bool IsAllowed()
        {
            // A null info counts as not being in that status rather than throwing.
            return m_info != null && m_info.Status == GameEventStatus.Allowed;
        }

        public virtual bool IsActive()
        {
            return m_info != null && m_info.Status == GameEventStatus.Active;
        }

        public bool IsWait()
        {
            // Not virtual and constant, so events built on this base never report Wait through it.
            return false;
        }

        public virtual bool IsScheduled()
        {
            return m_info != null && m_info.Status == GameEventStatus.Scheduled;
        }

        public virtual bool CanBeStarted()
        {
            return true;
        }

        public virtual long GetCurrentTimestamp()
        {
            // SecondsLeft passes the difference of these ticks to TimeSpan's tick constructor, so
            // FinishTimestamp must be stored in the same tick units.
            return ApplicationContainer.Instance.NTPDate.Date.Ticks;
        }

        public virtual int SecondsLeft()
        {
            long now = GetCurrentTimestamp();
            // Goes negative after the finish time; example: a gap of 25,000,000 ticks is 2.5 s,
            // which Mathf.RoundToInt rounds half to even, giving 2.
            return Mathf.RoundToInt((float)new TimeSpan(Info.FinishTimestamp - now).TotalSeconds);
        }

        public int TimeTreasureCloudLeft()
        {
            return 0;
        }

        public virtual void Tick()
        {
            
        }

        public virtual void OnStatusChanged(GameEventStatus newStatus)
        {
            // Only Finished raises the event; an override that skips the base call loses this
            // notification.
            if (newStatus == GameEventStatus.Finished)
            {
                OnEventFinished?.Invoke();
            }
        }

        public virtual void ResetProgress()
        {
            // Replaces progress with defaults tied to the current event ID; unlike the status
            // checks, this throws NullReferenceException when m_info is null.
            m_progress = new PermanentGameEventProgress();
            m_progress.EventID = m_info.ID;
        }

        public virtual int GetMaxProgress()
        {
            return 0;
        }

        public virtual void Save()
        {
        }

        public virtual void Load()
        {
        }
    }

    public class PermanentGameEventConfig : GameEventConfigBase
    {
        public long? IdEvent = 0;
        public int DurationOfScoreCounting = 0;
        public DateTimeOffset StartDate;
        public DateTimeOffset EndDate;
        /// <summary>
        /// Rewards grouped by tier, each tier holding its list of position-based reward entries.
        /// </summary>
        public Dictionary<CupsRewardTierModel, List<CupsEventRewardModel>> LeaderboardTierRewards = new Dictionary<CupsRewardTierModel, List<CupsEventRewardModel>>();
    }

    public class PermanentGameEventInfo : GameEventInfoBase
    {
    }

    public class PermanentGameEventProgress : GameEventProgressBase
    {
        public int TotalCupsCollectedValue;
        public int CurrentLevelIndexValue;
        /// <summary>
        /// Defaults: the previous index starts at -1 and the visible number at 1, while the current
        /// index starts at 0.
        /// </summary>
        public int PreviousLevelIndex = -1;
        public int CurrentLevelVisibleNumber = 1;
        public int CurrentLeaderboardPlace = 0;
        /// <summary>
        /// Defaults to DateTime.MinValue until a value is stored.
        /// </summary>
        public DateTime LastLevelWonDateTime = new DateTime();
        public CupsRewardTierType CurrentRewardTierType;
        public List<CupsEventStatsProgress> EventProgressStatistic = new List<CupsEventStatsProgress>();
        public List<CupsEventRankingProgress> PersonalEventRankingProgress = new List<CupsEventRankingProgress>();
        public bool IsEntryWindowWatched = false;
        public bool IsExitWindowWatched = false;
        public bool IsEventScoreCountShown = false;
        public bool IsEventScoreCountActive = false;
    }
}
