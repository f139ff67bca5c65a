/*
 * Base for time-limited game events. Like the permanent base, it derives states from the info
 * status and counts seconds against the NTP clock. It adds a Wait status, a second countdown to a
 * treasure cloud timestamp, and a snapshot of progress around level starts. StartLevel calls
 * SetBeckUp, ResetProgress and GetBekUp in that order, so a subclass can copy the reward level and
 * win streak (the ModelBeckUp fields) out of the old progress before it is replaced and put them
 * back afterwards. Start resets progress and flags the entry popup as ready, and ShowEntryWindow
 * clears that flag. The file also defines the config, info and progress data classes.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Core.GameEvents;
using UnityEngine;

namespace Assets.Scripts.Core.GameEvents
{
    public abstract class TimedGameEventBase : ITimedGameEvent
    {
        protected TimedGameEventInfo m_info;
        protected TimedGameEventProgress m_progress;
        protected TimedGameEventConfig m_config;
        protected bool m_isWinLevel;
        protected bool m_isNeedRecalculate;
        /// <summary>
        /// Holds values carried across the reset in StartLevel; the base hooks never fill or read
        /// it.
        /// </summary>
        protected ModelBeckUp m_beckUp;

        /// <summary>
        /// Snapshot of the two progress counters that SetBeckUp and GetBekUp can carry over a
        /// progress reset.
        /// </summary>
        protected class ModelBeckUp
        {
            public int RewardLevel;
            public int WinStreakCount;
        }

        public abstract int Priority { get; }
        public abstract bool HasCustomWarning { get; }
        public event Action OnEventFinished;
        public TimedGameEventInfo Info => m_info;
        public TimedGameEventConfig Config => m_config;
        public bool IsWinLevel { get => m_isWinLevel; set => m_isWinLevel = value; }
        public TimedGameEventProgress Progress { get => m_progress; set => m_progress = value; }

        public virtual int GetMaxProgress()
        {
            // Falls back to 1, not 0, when no config has been loaded.
            if (m_config == null)
            {
                return 1;
            }
            return m_config.MaxRewardsLevel;
        }

        public virtual bool IsAllowed()
        {
            return m_info != null && m_info.Status == GameEventStatus.Allowed;
        }

        public virtual bool IsScheduled()
        {
            return m_info != null && m_info.Status == GameEventStatus.Scheduled;
        }

        public virtual bool IsActive()
        {
            return m_info != null && m_info.Status == GameEventStatus.Active;
        }
        
        public virtual bool IsWait()
        {
            // Unlike the permanent base, this check is virtual and reads the real status.
            return m_info != null && m_info.Status == GameEventStatus.Wait;
        }

        public virtual bool CanBeStarted()
        {
            return true;
        }
        
        public virtual void Recalculate(int starCount)
        {
        }
        
        protected virtual void SetBeckUp()
        {
        }
        
        public virtual long GetCurrentTimestamp()
        {
            return ApplicationContainer.Instance.NTPDate.Date.Ticks;
        }
        
        public virtual int TimeTreasureCloudLeft()
        {
            var now = GetCurrentTimestamp();
            // Same tick-to-seconds rounding as SecondsLeft but against TreasureCloudTimestamp;
            // example: a 900,000,000-tick gap gives 90 seconds.
            return Mathf.RoundToInt((float)new TimeSpan(Info.TreasureCloudTimestamp - now).TotalSeconds);
        }

        public virtual int SecondsLeft()
        {
            var now = GetCurrentTimestamp();
            return Mathf.RoundToInt((float)new TimeSpan(Info.FinishTimestamp - now).TotalSeconds);
        }

        public virtual void Start()
        {
            // ResetProgress reads m_info.ID, so Start must run only after info has been assigned.
            ResetProgress();
            m_info.IsEntryPopupReady = true;
        }

        public virtual void ShowEntryWindow(Action onWindowClosed)
        {
            // Clears the ready flag only; the base never invokes onWindowClosed.
            m_info.IsEntryPopupReady = false;
        }

        public virtual void Finish(bool force = false)
        {
        }

        public virtual void Dispose()
        {
        }

        public virtual void Tick()
        {

        }

        public virtual void OnStatusChanged(GameEventStatus newStatus)
        {
            if (newStatus == GameEventStatus.Finished)
            {
                // Only Finished raises the event; overrides must call the base to keep that
                // notification.
                OnEventFinished?.Invoke();
            }
        }

        public virtual void ResetProgress()
        {
            // Discards all counters, statuses and animation flags, keeping only the event ID.
            m_progress = new TimedGameEventProgress();
            m_progress.EventID = m_info.ID;
        }

        public virtual void StartLevel()
        {
            // Order matters: the snapshot must be taken before ResetProgress replaces m_progress
            // and restored after it, otherwise the carried values are lost to defaults.
            SetBeckUp();
            ResetProgress();
            GetBekUp();
        }

        public virtual void Save()
        {
        }
        
        public virtual void Load()
        {
        }

        protected virtual void GetBekUp()
        {
        }
    }

    public class TimedGameEventConfig : GameEventConfigBase
    {
        /// <summary>
        /// Rewards keyed by int; MaxRewardsLevel is the value GetMaxProgress reports.
        /// </summary>
        public Dictionary<int, GameEventsRewardsModel> rewardsCount = new Dictionary<int, GameEventsRewardsModel>();
        public int MaxRewardsLevel;
        public int MinLevel;
        public int LevelsCountToUpgrade;
    }

    public class TimedGameEventInfo : GameEventInfoBase
    {
        public bool IsLevelPreviewViewed;
        public bool IsWasActive;
    }

    public class TimedGameEventProgress : GameEventProgressBase
    {
        public int LastWinStreakCount;
        public int WinStreakCount;
        public int RewardsLevel;
        public int EventScore;
        public int LevelsCountUpgrade;
        public int LastRewardsLevel;
        public int GiftAvailable;
        public string PairsCountInLvl;
        public bool IsSecondTime;
        public bool IsSecondTimeWin;

        public List<TimedEventRewardStatusData> EventRewardStatuses = new List<TimedEventRewardStatusData>();

        public int AnimationLastWonPoints;
        public int AnimationPreviousPoints;
        public int AnimationPreviousMaxPoints;
        public bool AnimationHasUpgraded;
        public bool HasInitializedPanelOnMap = false;
        public bool AnimationHasPlayedOnMap = true;
    }
}
