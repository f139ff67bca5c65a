/*
 * Owns every timed and permanent game event instance and moves them through their statuses.
 * Initialize subscribes to PlayFab login for cup info, rebuilds events from saved JSON infos,
 * applies saved progress by event ID and then starts the scheduler. Each Tick advances the
 * scheduler and Sync. Sync ticks running events and, every five seconds, compares NTP tick
 * timestamps with each event's window to start, finish or disable it. The Schedule methods create
 * new events, replacing any instance of the same type, and the TryCreate methods cache one XML
 * config per type. LateDispose disposes all events and saves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;
using Zenject;
using Assets.Scripts.System.Application;
using static Assets.Scripts.System.DataBase.Networck.PlayFabService;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools.Popup;
using Core.GameEvents;

namespace Assets.Scripts.Core.GameEvents
{
    public class GameEventsHub : ITickable, ILateDisposable
    {
        /// <summary>
        /// Seconds of frame time between status checks in Sync.
        /// </summary>
        private const float LOCAL_TIME_CHECK_INTERVAL_IN_SEC = 5f;

        private readonly System.DataBase.DataBaseHolder            m_dataBaseHolder;
        private readonly System.Tools.FeatureConfigManager         m_featureConfigManager;
        private readonly System.DataBase.Tools.GameEventsState     m_gameEventsState;
        private readonly GameEventScheduler                        m_scheduler;
        private readonly System.Tools.EventHolder                  m_eventHolder;
        /// <summary>
        /// Stays null until the server's cup info arrives after login.
        /// </summary>
        private          CupInfoDTO                                m_cupInfoServer;
          
        /// <summary>
        /// Frame time since Sync last ran its status checks.
        /// </summary>
        private float m_lastTimeCheckElapsedTime;
        private bool  m_isStarStay;
        /// <summary>
        /// Set when a timed event finishes or its window lapses; Sync then runs the scheduler once
        /// after its timed loop and clears the flag.
        /// </summary>
        private bool  m_needShled;

        private readonly PopupShowController m_popupShowController;

        /// <summary>
        /// Both properties return the live lists, so callers see, and can change, the hub's own
        /// collections.
        /// </summary>
        public List<ITimedGameEvent>     AvailableTimedEvents     => m_allTimedEvents;
        public List<IPermanentGameEvent> AvailablePermanentEvents => m_allPermanentEvents;

        public bool IsStarStay
        {
            get => m_isStarStay;
            set => m_isStarStay = value;
        }

        List<TimedGameEventProgressState>                m_gameEventProgressStates = new List<TimedGameEventProgressState>();
        /// <summary>
        /// Holds one config per type, read from XML the first time an event of that type is created
        /// and reused for every later instance.
        /// </summary>
        private Dictionary<GameEventType, TimedGameEventConfig>     m_timedEventConfigs     = new Dictionary<GameEventType, TimedGameEventConfig>();
        private Dictionary<GameEventType, PermanentGameEventConfig> m_permanentGameEventConfigs = new Dictionary<GameEventType, PermanentGameEventConfig>();
        private List<ITimedGameEvent>                               m_allTimedEvents        = new List<ITimedGameEvent>();
        private List<IPermanentGameEvent>                           m_allPermanentEvents    = new List<IPermanentGameEvent>();
        
        

        /// <summary>
        /// The constructor only stores dependencies and creates the scheduler; nothing is loaded
        /// until Initialize.
        /// </summary>
        public GameEventsHub(System.DataBase.DataBaseHolder dataBaseHolder,
                             System.Tools.FeatureConfigManager featureConfigManager,
                             System.Tools.EventHolder eventHolder,
                             PopupShowController popupShowController)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_featureConfigManager = featureConfigManager;
            m_eventHolder = eventHolder;
            m_popupShowController = popupShowController;
            m_scheduler = new GameEventScheduler();
        }

        /// <summary>
        /// The order matters. Progress loading walks the event lists that LoadFromLocal fills, and
        /// the scheduler starts last so its first attempt sees the restored events.
        /// </summary>
        public void Initialize()
        {
            m_eventHolder.OnPlayFabLoginedEvent += GetInfoServer;
            LoadFromLocal();
            LoadProgressFromLocal();
            m_scheduler.Init(this);
        }

        /// <summary>
        /// The response is handled in ResponsServerCups.
        /// </summary>
        private void GetInfoServer()
        {
            ApplicationContainer.Instance.DataBaseHolder.PlayFabService
                .Cup_GetCupInfo(ResponsServerCups);
        }

        /// <summary>
        /// If the Cups config is already cached, its event ID and dates are overwritten from the
        /// response. Otherwise they are applied when that config is first read in
        /// TryCreatePermanentEvent.
        /// </summary>
        private void ResponsServerCups(CupInfoDTO infoDto)
        {
            m_cupInfoServer = infoDto;

            if (m_permanentGameEventConfigs.TryGetValue(GameEventType.Cups, out var config))
            {
                config.IdEvent  = m_cupInfoServer.ID;
                config.StartDate = m_cupInfoServer.TimeBegin;
                config.EndDate  = m_cupInfoServer.TimeEnd;
            }
        }

        private void LoadFromLocal()
        {
            LoadTimedLocalEvents();
            LoadPermanentLocalEvents();
        }

        /// <summary>
        /// With no saved JSON, or JSON that deserializes to null, the current list is left as it
        /// is. Otherwise the list is rebuilt, and any info whose type cannot be created is dropped.
        /// </summary>
        private void LoadTimedLocalEvents()
        {
            if (!m_dataBaseHolder.GameState.GameEvents.HubTimedEventsJson.HasValue)
            {
                return;
            }

            // Each info keeps its saved ID, status and timestamps, and no status check runs on
            // them until Sync.
            var data = JsonConvert.DeserializeObject<List<TimedGameEventInfo>>(
                    m_dataBaseHolder.GameState.GameEvents.HubTimedEventsJson);
            if (data == null)
            {
                return;
            }

            m_allTimedEvents.Clear();
            foreach (var info in data)
            {
                // Creating an event also fills the config cache for its type.
                var evt = TryCreateTimedEvent(info);
                if (evt != null)
                {
                    m_allTimedEvents.Add(evt);
                }
            }
        }

        private void LoadProgressFromLocal()
        {
            LoadTimedProgressFromLocal();
            LoadPermanentProgressFromLocal();
        }

        /// <summary>
        /// The same rebuild, for permanent events.
        /// </summary>
        private void LoadPermanentLocalEvents()
        {
            if (!m_dataBaseHolder.GameState.GameEvents.HubPermanentEventsJson.HasValue)
            {
                return;
            }

            var data = JsonConvert.DeserializeObject<List<PermanentGameEventInfo>>(
                m_dataBaseHolder.GameState.GameEvents.HubPermanentEventsJson);
            if (data == null)
            {
                return;
            }

            m_allPermanentEvents.Clear();
            foreach (var info in data)
            {
                var evt = TryCreatePermanentEvent(info);
                if (evt != null)
                {
                    m_allPermanentEvents.Add(evt);
                }
            }
        }

        /// <summary>
        /// Progress records are keyed by Info.ID, so the IDs in the info list must match the
        /// progress store.
        /// </summary>
        private void LoadTimedProgressFromLocal()
        {
            foreach (var evt in m_allTimedEvents)
            {
                var eventProgress = m_dataBaseHolder.GameState.TimedGameEventProgress(evt.Info.ID);
                if (eventProgress == null || !eventProgress.DataJson.HasValue)
                {
                    // An event with no saved progress is skipped and keeps its default progress;
                    // loading goes on for the events after it in the list.
                    continue;
                }

                var progress = JsonConvert.DeserializeObject<TimedGameEventProgress>(eventProgress.DataJson);
                if (progress != null)
                {
                    evt.Progress = progress;
                }
            }
        }

        private void LoadPermanentProgressFromLocal()
        {
            foreach (var evt in m_allPermanentEvents)
            {
                var eventProgress = m_dataBaseHolder.GameState.PermanentGameEventProgress(evt.Info.ID);
                if (eventProgress == null || !eventProgress.DataJson.HasValue)
                {
                    // As with timed events, an event with no saved progress is skipped and keeps
                    // its default progress; loading goes on for the events after it.
                    continue;
                }

                var progress = JsonConvert.DeserializeObject<PermanentGameEventProgress>(eventProgress.DataJson);
                if (progress != null)
                {
                    evt.Progress = progress;
                    // Load runs only when progress was restored, after Progress has been replaced.
                    evt.Load();
                }
            }
        }

        /// <summary>
        /// Writes infos first, then progress. GameEventFlowers calls this after each progress
        /// change, and CheckTimedEventStatus calls it on every check.
        /// </summary>
        public void SaveEvents()
        {
            SaveToLocal();
            SaveProgressToLocal();
        }

        private void SaveToLocal()
        {
            SaveTimedEventsToLocal();
            SavePermanentEventsToLocal();
        }

        /// <summary>
        /// Serializes the whole info list and replaces the stored JSON; an empty list is saved as
        /// an empty JSON array.
        /// </summary>
        private void SaveTimedEventsToLocal()
        {
            var list = new List<TimedGameEventInfo>();
            foreach (var evt in m_allTimedEvents)
            {
                list.Add(evt.Info);
            }
            var json = JsonConvert.SerializeObject(list);
            m_dataBaseHolder.GameState.GameEvents.HubTimedEventsJson.Set(json);
        }

        private void SavePermanentEventsToLocal()
        {
            var list = new List<PermanentGameEventInfo>();
            foreach (var evt in m_allPermanentEvents)
            {
                list.Add(evt.Info);
            }
            var json = JsonConvert.SerializeObject(list);
            m_dataBaseHolder.GameState.GameEvents.HubPermanentEventsJson.Set(json);
        }

        private void SaveProgressToLocal()
        {
            SaveTimedEventsProgressToLocal();
            SavePermanentEventsProgressToLocal();
        }

        /// <summary>
        /// Each event's progress is written under its Info.ID.
        /// </summary>
        private void SaveTimedEventsProgressToLocal()
        {
            foreach (var evt in m_allTimedEvents)
            {
                var json = JsonConvert.SerializeObject(evt.Progress);
                if (!string.IsNullOrEmpty(json))
                {
                    m_dataBaseHolder.GameState
                                    .TimedGameEventProgress(evt.Info.ID)
                                    .DataJson.Set(json);
                }
            }
        }

        private void SavePermanentEventsProgressToLocal()
        {
            foreach (var evt in m_allPermanentEvents)
            {
                evt.Save();
                var json = JsonConvert.SerializeObject(evt.Progress);
                if (!string.IsNullOrEmpty(json))
                {
                    var stateData = m_dataBaseHolder.GameState
                                                    .PermanentGameEventProgress(evt.Info.ID);
                    // Save is called before the JSON is taken, so changes Save makes to Progress
                    // are written in this save.
                    stateData.DataJson.Set(json);
                }
            }
        }

        /// <summary>
        /// Runs every frame: time accumulates, the scheduler may retry, and Sync runs without
        /// forcing a status check.
        /// </summary>
        public void Tick()
        {
            m_lastTimeCheckElapsedTime += Time.deltaTime;
            m_scheduler.Tick();
            Sync(false);
        }

        /// <summary>
        /// Status checks run when more than five seconds have passed or skipTimeInterval is true,
        /// and only then is the timer reset. Allowed timed events tick while active or waiting;
        /// permanent ones tick only while active. An event that is no longer allowed but is still
        /// active or scheduled is finished, marked Disabled, reset and disposed, and it stays in
        /// the list.
        /// </summary>
        public void Sync(bool skipTimeInterval = false)
        {
            var isNeedToCheckEvents = m_lastTimeCheckElapsedTime > LOCAL_TIME_CHECK_INTERVAL_IN_SEC;
            var needCheckEvents     = isNeedToCheckEvents | skipTimeInterval;
            if (needCheckEvents)
            {
                m_lastTimeCheckElapsedTime = 0;
            }

            foreach (var evt in m_allTimedEvents)
            {
                if (evt.IsAllowed())
                {
                    if (evt.IsActive() || evt.IsWait())
                    {
                        evt.Tick();
                    }

                    if (needCheckEvents)
                    {
                        CheckTimedEventStatus(evt);
                    }
                }
                else if (evt.IsActive() || evt.IsScheduled())
                {
                    // Finish is called with true here, unlike the false passed when a window ends
                    // normally.
                    evt.Finish(true);
                    evt.Info.Status = GameEventStatus.Disabled;
                    evt.ResetProgress();
                    evt.Dispose();
                }
            }

            // Scheduling waits until the timed loop ends because ScheduleNewTimedEvent removes and
            // adds list entries, and changing a List during foreach makes the enumerator throw.
            if (m_needShled)
            {
                m_scheduler.TryScheduleEvents();
                m_needShled = false; 
            }

            foreach (var evt in m_allPermanentEvents)
            {
                if (evt.IsAllowed())
                {
                    if (evt.IsActive())
                    {
                        evt.Tick();
                    }

                    if (needCheckEvents)
                    {
                        CheckPermanentEventStatus(evt);
                    }
                }
                else if (evt.IsActive() || evt.IsScheduled())
                {
                    evt.Finish(true);
                    evt.Info.Status = GameEventStatus.Disabled;
                    evt.ResetProgress();
                    evt.Dispose();
                }
            }
        }

        /// <summary>
        /// Runs only on the Map scene. An event that is not yet active starts when it can be
        /// started, is not Finished, has the current time inside [StartTimestamp, FinishTimestamp)
        /// and has IsLevelPreviewViewed set.
        /// </summary>
        private void CheckTimedEventStatus(ITimedGameEvent evt)
        {
            if (ApplicationContainer.Instance.ApplicationController.CurrentScene != SceneLoaded.Map)
            {
                return;
            }

            var currentTimestamp = GetCurrentTimestamp(evt.Info.Type);
            if (!evt.IsActive() && evt.CanBeStarted() && evt.Info.Status != GameEventStatus.Finished &&
                currentTimestamp >= evt.Info.StartTimestamp &&
                currentTimestamp < evt.Info.FinishTimestamp &&
                evt.Info.IsLevelPreviewViewed)
            {
                // IsWasActive is set on start; the scheduler's day-count path reads it to choose
                // between an active period and a wait period.
                evt.Info.Status = GameEventStatus.Active;
                evt.OnStatusChanged(evt.Info.Status);
                evt.Info.IsWasActive = true;
                evt.Start();
                
            }

            // An event started just above never ends in the same call, because starting required
            // the current time to be below FinishTimestamp.
            bool needForceFinish = currentTimestamp >= evt.Info.FinishTimestamp;
            if (evt.IsActive() && needForceFinish)
            {
                evt.Info.Status = GameEventStatus.Finished;
                evt.OnStatusChanged(evt.Info.Status);
                evt.Finish(false);

                // Need shedule after end event....
                m_needShled = true; 
            }

            // A scheduled or waiting event whose window has lapsed becomes Disabled and asks for
            // rescheduling. A scheduled one with under four hours left is also disabled, but
            // without a reschedule request. With finish 3 hours away the event is disabled; with 5
            // hours it is kept.
            if (evt.IsScheduled() || evt.IsWait())
            {
                if (currentTimestamp >= evt.Info.FinishTimestamp)
                {
                    evt.Info.Status = GameEventStatus.Disabled;
                    evt.OnStatusChanged(evt.Info.Status);
                    m_needShled = true;
                }
                else
                {
                    // Wait periods are exempt from the four-hour rule.
                    var timeToEnd = new TimeSpan(evt.Info.FinishTimestamp - currentTimestamp).TotalSeconds;
                    if (!evt.IsWait() && timeToEnd < m_scheduler.MIN_EVENT_DURATION)
                    {
                        evt.Info.Status = GameEventStatus.Disabled;
                        evt.OnStatusChanged(evt.Info.Status);
                    }
                }
            }
            // The remaining TreasurePath time is logged only while more than 0.1 seconds remain.
            if (evt is GameEventTreasurePath)
            {

                var ticks = evt.Info.FinishTimestamp - currentTimestamp;
                var timeToEnd = new TimeSpan(ticks);

                if (timeToEnd.TotalSeconds > 0.1)
                {
                    Debug.Log($"[TreasurePath] EndTime = " +
                              $"{System.Tools.Fmt.FmtInterval((int)timeToEnd.TotalSeconds)} " +
                              $"Status = {evt.Info.Status}");
                }
            }

            // SaveEvents writes every event, and it runs once per timed event on each check that
            // passes the scene test.
            SaveEvents();
        }
        
        /// <summary>
        /// Starts nothing. It looks for a permanent event that is active, inside its window and has
        /// its entry popup ready, clears the popup-shown mark for that event's type, and invokes
        /// the callback. The callback runs exactly once on every path, including off the Map scene.
        /// </summary>
        public void TryStartAvailablePermanentEvents(Action onEventEntryWindowClosed)
        {
            if (
                ApplicationContainer.Instance.ApplicationController.CurrentScene !=
                SceneLoaded.Map)
            {
                onEventEntryWindowClosed?.Invoke();
                return;
            }

            foreach (var evt in m_allPermanentEvents)
            {
                var currentTimestamp = GetCurrentTimestamp(evt.Info.Type);
                if (evt.IsActive() &&
                    evt.Info.Status != GameEventStatus.Finished &&
                    currentTimestamp >= evt.Info.StartTimestamp &&
                    currentTimestamp < evt.Info.FinishTimestamp &&
                    evt.Info.IsEntryPopupReady)
                {
                    // Only the first matching event is handled; later ones are not examined.
                    m_popupShowController.RemovePopupShown(evt.Info.Type);
                    onEventEntryWindowClosed?.Invoke();
                    return;
                }
            }

            onEventEntryWindowClosed?.Invoke();
        }

        /// <summary>
        /// Looks for an active permanent event of the type first, then an active timed one. A found
        /// event gets the callback through ShowEntryWindow; otherwise the callback runs here and
        /// false is returned. For Cups, an analytics event with the configured ID is also sent.
        /// </summary>
        public bool ShowEventPopup(GameEventType type, Action onEventEntryWindowClosed)
        {
            var gameEvent = (IGameEvent) FindActivePermanentEvent(type) ??
                            FindActiveTimedEvent(type);

            if (gameEvent != null)
            {
                if (type == GameEventType.Cups)
                {
                    ApplicationContainer.Instance.AnaliticsEventHolder.TrackCupsStartAdjust((gameEvent as GameEventCups).Config.IdEvent.ToString());
                }
                gameEvent.ShowEntryWindow(onEventEntryWindowClosed);
                return true;
            }
            else
            {
                onEventEntryWindowClosed?.Invoke();
                return false;
            }
        }

        /// <summary>
        /// A popup is available only when the event is active and not Finished, the current time is
        /// inside [StartTimestamp, FinishTimestamp), its entry popup is ready and no popup for this
        /// type has been marked shown. Both event kinds are read through their GameEventInfoBase
        /// info.
        /// </summary>
        public bool IsEventPopupAvailable(GameEventType type)
        {
            var gameEvent = (IGameEvent) FindActivePermanentEvent(type) ??
                            FindActiveTimedEvent(type);

            if (gameEvent == null)
            {
                return false;
            }

            var currentTimestamp = GetCurrentTimestamp(type);
            GameEventInfoBase eventInfo = null; 
            
	        if (gameEvent is ITimedGameEvent t)
            {
                eventInfo = t.Info;
            }
            else if (gameEvent is IPermanentGameEvent p)
            {
                eventInfo = p.Info;
            }

            if (eventInfo == null)
            {
                return false;
            }
            
	        return gameEvent.IsActive() &&
                   eventInfo.Status != GameEventStatus.Finished &&
                   currentTimestamp >= eventInfo.StartTimestamp &&
                   currentTimestamp < eventInfo.FinishTimestamp &&
                   eventInfo.IsEntryPopupReady &&
                   !m_popupShowController.IsPopupShown(eventInfo.Type);
        }

        /// <summary>
        /// Handles only CupsEnd and CupsFinalizeCountDown. Any other popup type throws, but only
        /// after the checks above pass, so with no active Cups event the method simply returns
        /// false.
        /// </summary>
        public bool IsCupsEventSubPopupAvailable(PopupType popupType)
        {
            GameEventCups cups = FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
            if (cups == null)
            {
                return false;
            }
            
            var currentTimestamp = GetCurrentTimestamp(GameEventType.Cups);
            if (cups.Info == null || cups.Progress == null)
            {
                return false;
            }
            
            bool extraConditions = false;
            switch (popupType)
            {
                case PopupType.CupsEnd:
                    extraConditions = cups.IsEventEndValid();
                    break;
                case PopupType.CupsFinalizeCountDown:
                    extraConditions = cups.IsEventScoreCountValid();
                    break;
                default:
                    throw new ArgumentOutOfRangeException(nameof(popupType), popupType, null);
            }

            return cups.IsActive() &&
                   cups.Info.Status != GameEventStatus.Finished &&
                   currentTimestamp >= cups.Info.StartTimestamp &&
                   currentTimestamp < cups.Info.FinishTimestamp 
                   && extraConditions
                   && !m_popupShowController.IsPopupShown(popupType);
        }
        
        /// <summary>
        /// Works like the timed check but without the level-preview condition, the IsWasActive
        /// flag, Wait handling, reschedule requests or a save at the end. A scheduled event with
        /// under four hours left is disabled.
        /// </summary>
        private void CheckPermanentEventStatus(IPermanentGameEvent evt)
        {
            if (ApplicationContainer.Instance.ApplicationController.CurrentScene != SceneLoaded.Map)
            {
                return;
            }

            var currentTimestamp = GetCurrentTimestamp(evt.Info.Type);
            if (!evt.IsActive() && evt.CanBeStarted() && evt.Info.Status != GameEventStatus.Finished &&
                currentTimestamp >= evt.Info.StartTimestamp &&
                currentTimestamp < evt.Info.FinishTimestamp)
            {
                evt.Info.Status = GameEventStatus.Active;
                evt.OnStatusChanged(evt.Info.Status);
                evt.Start();
            }

            if (evt.IsActive() && currentTimestamp >= evt.Info.FinishTimestamp)
            {
                evt.Info.Status = GameEventStatus.Finished;
                evt.OnStatusChanged(evt.Info.Status);
                evt.Finish(false);
            }

            if (evt.IsScheduled())
            {
                if (currentTimestamp >= evt.Info.FinishTimestamp)
                {
                    evt.Info.Status = GameEventStatus.Disabled;
                    evt.OnStatusChanged(evt.Info.Status);
                }
                else
                {
                    var timeToEnd = new TimeSpan(evt.Info.FinishTimestamp - currentTimestamp).TotalSeconds;
                    if (timeToEnd < m_scheduler.MIN_EVENT_DURATION)
                    {
                        evt.Info.Status = GameEventStatus.Disabled;
                        evt.OnStatusChanged(evt.Info.Status);
                    }
                }
            }
        }
         /// <summary>
         /// Cups use UTC ticks and every other type uses NTPDate.Date ticks. The scheduler stores
         /// each type's timestamps on the matching clock.
         /// </summary>
         public long GetCurrentTimestamp(GameEventType type)
        {
            
            switch (type)
            {
                case GameEventType.Cups:
                    return ApplicationContainer.Instance.NTPDate.UTCDate.Ticks;
                default:
                    return ApplicationContainer.Instance.NTPDate.Date.Ticks;
            }
       }

        public void Dispose()
        {
        }

        /// <summary>
        /// Searches from the end, so when several entries share a type the most recently added one
        /// is returned; null means none matched.
        /// </summary>
        public ITimedGameEvent FindAvailableTimedEvent(GameEventType type)
        {
            int i = m_allTimedEvents.Count;
            while (i-- > 0)
            {
                var evt = m_allTimedEvents[i];
                if (evt.Info.Type == type)
                {
                    return evt;
                }
            }

            return null;
        }

        /// <summary>
        /// The same end-first search, over permanent events.
        /// </summary>
        public IPermanentGameEvent FindAvailablePermanentEvent(GameEventType type)
        {
            int i = m_allPermanentEvents.Count;
            while (i-- > 0)
            {
                var evt = m_allPermanentEvents[i];
                if (evt.Info.Type == type)
                {
                    return evt;
                }
            }

            return null;
        }

        /// <summary>
        /// The same end-first search, by ID.
        /// </summary>
        public ITimedGameEvent FindAvailableTimedEvent(int id)
        {
            int i = m_allTimedEvents.Count;
            while (i-- > 0)
            {
                var evt = m_allTimedEvents[i];
                if (evt.Info.ID == id)
                {
                    return evt;
                }
            }

            return null;
        }

        public IPermanentGameEvent FindAvailablePermanentEvent(int id)
        {
            int i = m_allPermanentEvents.Count;
            while (i-- > 0)
            {
                var evt = m_allPermanentEvents[i];
                if (evt.Info.ID == id)
                {
                    return evt;
                }
            }

            return null;
        }

        /// <summary>
        /// Looks only at that last entry of the type, so an earlier active entry of the same type
        /// is not found.
        /// </summary>
        public ITimedGameEvent FindActiveTimedEvent(GameEventType type)
        {
            var evt = FindAvailableTimedEvent(type);
            if (evt != null && evt.IsActive())
            {
                return evt;
            }

            return null;
        }

        public IPermanentGameEvent FindActivePermanentEvent(GameEventType type)
        {
            var evt = FindAvailablePermanentEvent(type);
            if (evt != null && evt.IsActive())
            {
                return evt;
            }

            return null;
        }

        public ITimedGameEvent FindActiveTimedEvent(int id)
        {
            var evt = FindAvailableTimedEvent(id);
            if (evt != null && evt.IsActive())
            {
                return evt;
            }

            return null;
        }

        public IPermanentGameEvent FindActivePermanentEvent(int id)
        {
            var evt = FindAvailablePermanentEvent(id);
            if (evt != null && evt.IsActive())
            {
                return evt;
            }

            return null;
        }

        /// <summary>
        /// Skips TreasurePath events and tests Status directly rather than calling IsActive; the
        /// last matching entry in the list wins.
        /// </summary>
        public ITimedGameEvent FindFirstActiveTimedEvent()
        {
            int i = m_allTimedEvents.Count;
            while (i-- > 0)
            {
                if(m_allTimedEvents[i] is GameEventTreasurePath)
                    continue;
                var evt = m_allTimedEvents[i];
                if (evt.Info.Status == GameEventStatus.Active)
                {
                    return evt;
                }
            }

            return null;
        }

        /// <summary>
        /// Returns the last permanent entry with Active status, of any type.
        /// </summary>
        public IPermanentGameEvent FindFirstActivePermanentEvent()
        {
            int i = m_allPermanentEvents.Count;
            while (i-- > 0)
            {
                var evt = m_allPermanentEvents[i];
                if (evt.Info.Status == GameEventStatus.Active)
                {
                    return evt;
                }
            }

            return null;
        }

        /// <summary>
        /// Results come back in reverse list order.
        /// </summary>
        public List<ITimedGameEvent> FindAllScheduledTimedEvents()
        {
            var result = new List<ITimedGameEvent>();
            int i      = m_allTimedEvents.Count;
            while (i-- > 0)
            {
                var evt = m_allTimedEvents[i];
                if (evt.Info.Status == GameEventStatus.Scheduled)
                {
                    result.Add(evt);
                }
            }

            return result;
        }

        /// <summary>
        /// Also in reverse list order.
        /// </summary>
        public List<IPermanentGameEvent> FindAllScheduledPermanentEvents()
        {
            var result = new List<IPermanentGameEvent>();
            int i      = m_allPermanentEvents.Count;
            while (i-- > 0)
            {
                var evt = m_allPermanentEvents[i];
                if (evt.Info.Status == GameEventStatus.Scheduled)
                {
                    result.Add(evt);
                }
            }

            return result;
        }

        /// <summary>
        /// Refuses with a logged error if an active event of the type exists. The last stored
        /// instance of the type is removed, and the new ID is the largest remaining ID plus one, or
        /// 0 for an empty list. Because removal comes first, an ID can come back: with Flowers 0
        /// and Bags 1, rescheduling Bags gives the new Bags ID 1 again, which also keys its saved
        /// progress.
        /// </summary>
        public void ScheduleNewTimedEvent(
            GameEventType type,
            long startTime,
            long duration,
            GameEventStatus status = GameEventStatus.Scheduled)
        {
            if (FindActiveTimedEvent(type) != null)
            {
                Debug.LogError($"Game event type of {type}already active");
                return;
            }

            var fromAll = FindAvailableTimedEvent(type);
            if (fromAll != null)
            {
                m_allTimedEvents.Remove(fromAll);
            }

            var newId = 0;
            if (m_allTimedEvents.Count > 0)
            {
                newId = m_allTimedEvents.Max(e => e.Info.ID) + 1;
            }

            var info = new TimedGameEventInfo
            {
                Name            = type.ToString(),
                Status          = status,
                StartTimestamp  = startTime,
                FinishTimestamp = startTime + duration,
                Type            = type,
                ID              = newId
            };

            var evt = TryCreateTimedEvent(info);
            if (evt != null)
            {
                m_allTimedEvents.Add(evt);
                // The new event is told its initial status once it is in the list.
                evt.OnStatusChanged(info.Status);
            }
        }

        /// <summary>
        /// Uses the same replacement and ID rules as the timed version, but the status is always
        /// Scheduled.
        /// </summary>
        public void ScheduleNewPermanentEvent(GameEventType type, long startTime, long duration)
        {
            if (FindActivePermanentEvent(type) != null)
            {
                Debug.LogError($"Game event type of {type}already active");
                return;
            }

            var fromAll = FindAvailablePermanentEvent(type);
            if (fromAll != null)
            {
                m_allPermanentEvents.Remove(fromAll);
            }

            var newId = 0;
            if (m_allPermanentEvents.Count > 0)
            {
                newId = m_allPermanentEvents.Max(e => e.Info.ID) + 1;
            }

            var info = new PermanentGameEventInfo
            {
                Name            = type.ToString(),
                Status          = GameEventStatus.Scheduled,
                StartTimestamp  = startTime,
                FinishTimestamp = startTime + duration,
                Type            = type,
                ID              = newId
            };

            var evt = TryCreatePermanentEvent(info);
            if (evt != null && !m_allPermanentEvents.Contains(evt))
            {
                m_allPermanentEvents.Add(evt);
                evt.OnStatusChanged(info.Status);
            }
        }

        /// <summary>
        /// Builds an event that is never added to a list, with ID -1, Disabled status and zero
        /// timestamps. The scheduler uses it to read the config and run its checks.
        /// </summary>
        public ITimedGameEvent CreateDraftTimedEvent(GameEventType type)
        {
            var info = new TimedGameEventInfo
            {
                Name            = type.ToString(),
                Status          = GameEventStatus.Disabled,
                StartTimestamp  = 0,
                FinishTimestamp = 0,
                Type            = type,
                ID              = -1
            };
            return TryCreateTimedEvent(info);
        }

        /// <summary>
        /// A permanent draft built the same way.
        /// </summary>
        public IPermanentGameEvent CreateDraftPermanentEvent(GameEventType type)
        {
            var info = new PermanentGameEventInfo
            {
                Name            = type.ToString(),
                Status          = GameEventStatus.Disabled,
                StartTimestamp  = 0,
                FinishTimestamp = 0,
                Type            = type,
                ID              = -1
            };
            return TryCreatePermanentEvent(info);
        }

        /// <summary>
        /// The config is read and cached before the type is checked, so even an unsupported type
        /// leaves a cached entry. Only Flowers, Bags and TreasurePath produce instances; any other
        /// type logs an error and returns null.
        /// </summary>
        private ITimedGameEvent TryCreateTimedEvent(TimedGameEventInfo info)
        {
            TimedGameEventConfig config = null;
            if (!m_timedEventConfigs.ContainsKey(info.Type))
            {
                config = ApplicationContainer.Instance.FileManager
                                              .ReadXMLGameEventConfig<TimedGameEventConfig>(info.Type);
                m_timedEventConfigs.Add(info.Type, config);
            }
            else
            {
                config = m_timedEventConfigs[info.Type];
            }

            if (info.Type == GameEventType.Flowers)
            {
                return new GameEventFlowers(info, config);    
            }
            else if (info.Type == GameEventType.Bags)
            {
                return new GameEventBags(info, config);
            }
            else if(info.Type == GameEventType.TreasurePath)
            {
                return new GameEventTreasurePath(info, config);
            }

            Debug.LogError($"Bad game event type: {info.Type}");
            return null;
        }

        private IPermanentGameEvent TryCreatePermanentEvent(PermanentGameEventInfo info)
        {
            PermanentGameEventConfig config = null;
            if (!m_permanentGameEventConfigs.ContainsKey(info.Type))
            {
                config = ApplicationContainer.Instance.FileManager
                                              .ReadXMLGameEventConfig<PermanentGameEventConfig>(info.Type);
                // Server cup values are copied only on this first read, and only when the info is
                // not Active and the server response has already arrived. Later responses update
                // the cached config through ResponsServerCups.
                if (info.Type == GameEventType.Cups
                    && info.Status != GameEventStatus.Active
                    && m_cupInfoServer != null)
                {
                    config.StartDate = m_cupInfoServer.TimeBegin;
                    config.EndDate   = m_cupInfoServer.TimeEnd;
                    config.IdEvent   = m_cupInfoServer.ID;
                }
                m_permanentGameEventConfigs.Add(info.Type, config);
            }
            else
            {
                config = m_permanentGameEventConfigs[info.Type];
            }

            if (info.Type == GameEventType.Cups)
            {
                return new GameEventCups(info, config, m_featureConfigManager, m_popupShowController);
            }

            Debug.LogError($"Bad game event type: {info.Type}");
            return null;
        }

        /// <summary>
        /// Only moves each finish time to now. The next status check on the Map scene does the
        /// finishing, because now is then at or past FinishTimestamp; scheduled events are disabled
        /// by that check instead.
        /// </summary>
        public void ForceFinishAllTimedEvents()
        {
            foreach (var evt in m_allTimedEvents)
            {
                evt.Info.FinishTimestamp = GetCurrentTimestamp(evt.Info.Type);
            }
        }

        /// <summary>
        /// The same for permanent events, with Cups finish times taken from UTC now.
        /// </summary>
        public void ForceFinishAllPermanentEvents()
        {
            foreach (var evt in m_allPermanentEvents)
            {
                evt.Info.FinishTimestamp = GetCurrentTimestamp(evt.Info.Type);
            }
        }

        /// <summary>
        /// Only an active event with that ID is affected; unknown or inactive IDs are ignored.
        /// </summary>
        public void ForceFinishTimedEvent(int id)
        {
            var evt = FindActiveTimedEvent(id);
            if (evt == null)
            {
                return;
            }

            evt.Info.FinishTimestamp = GetCurrentTimestamp(evt.Info.Type);
        }

        public void ForceFinishPermanentEvent(int id)
        {
            var evt = FindActivePermanentEvent(id);
            if (evt == null)
            {
                return;
            }

            evt.Info.FinishTimestamp = GetCurrentTimestamp(evt.Info.Type);
        }

        /// <summary>
        /// Skipped when the application container is gone. Every event is disposed before the final
        /// save, so state changed by a Dispose, such as a Flowers reset, is included.
        /// </summary>
        public void LateDispose()
        {
            if (ApplicationContainer.Instance == null)
            {
                return;
            }

            foreach (var evt in m_allTimedEvents)
            {
                evt.Dispose();
            }

            foreach (var evt in m_allPermanentEvents)
            {
                evt.Dispose();
            }
            
            SaveEvents();
        }
    }
}
