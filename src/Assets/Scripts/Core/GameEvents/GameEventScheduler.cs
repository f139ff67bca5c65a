/*
 * Decides when the hub should create a fresh instance of each schedulable event type. Init stores
 * the hub, builds the type list and subscribes to map loads and explicit schedule requests. Tick
 * adds a retry every 60 seconds of frame time, and Dispose removes the subscriptions. Each attempt
 * takes the hub's existing instance of a type, or a throwaway draft, and checks that it is allowed
 * and not already active or scheduled. It then computes a finish time and hands any window of at
 * least MIN_EVENT_DURATION seconds to the hub's Schedule methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.GameEvents
{

    public class GameEventScheduler : IDisposable
    {
        private const float UPDATE_INTERVAL_IN_SEC = 60f;

        /// <summary>
        /// The limit is compared with TotalSeconds, so 3600*4 means four hours, and the hub's
        /// status checks use the same limit.
        /// </summary>
        public readonly int MIN_EVENT_DURATION = 3600*4; // Using just to check event should be started or not

        /// <summary>
        /// Frame time summed since the last timed attempt.
        /// </summary>
        private float m_lastUpdateElapsedTime;

        private GameEventsHub m_hub;

        /// <summary>
        /// The types tried on each attempt, in list order.
        /// </summary>
        private List<GameEventType> m_schedulableEventTypes;

        public void Init(GameEventsHub hub)
        {
            m_hub = hub;
            InitSchedulableEventTypes();

            ApplicationContainer.Instance.EventHolder.OnLoadMapEvent += OnLoadMap;
            ApplicationContainer.Instance.EventHolder.OnTryScheduleEventsEvent += TryScheduleEvents;
        }

        public void Dispose()
        {
            ApplicationContainer.Instance.EventHolder.OnLoadMapEvent -= OnLoadMap;
            ApplicationContainer.Instance.EventHolder.OnTryScheduleEventsEvent -= TryScheduleEvents;
        }

        /// <summary>
        /// Every map load triggers an attempt, whatever the chapter.
        /// </summary>
        private void OnLoadMap(int chapterNumber, bool isActiveAfterPuzzle)
        {
            TryScheduleEvents();
        }

        /// <summary>
        /// Time is counted with scaled Time.deltaTime and a strict greater-than test. Any overshoot
        /// past 60 seconds is dropped when the timer resets to zero.
        /// </summary>
        public void Tick()
        {
            m_lastUpdateElapsedTime += Time.deltaTime;

            if (m_lastUpdateElapsedTime > UPDATE_INTERVAL_IN_SEC)
            {
                m_lastUpdateElapsedTime = 0f;
                TryScheduleEvents();
            }
        }

        public void TryScheduleEvents()
        {
            // Nothing can be scheduled before Init has supplied the hub.
            if (m_hub == null)
                return;

            if (m_hub.AvailableTimedEvents == null && m_hub.AvailablePermanentEvents == null)
                return;


            foreach (GameEventType evtType in m_schedulableEventTypes)
            {
                if (evtType == GameEventType.Bags || evtType == GameEventType.Flowers)
                {
                    // A draft has ID -1 and is only inspected here; the hub builds its own new
                    // instance when it schedules.
                    ITimedGameEvent evt = m_hub.FindAvailableTimedEvent(evtType);

                    if (evt == null)
                        evt = m_hub.CreateDraftTimedEvent(evtType);

                    if (evt != null)
                        TryScheduleEvent(evt);
                }
                else if (evtType == GameEventType.Cups)
                {
                    Debug.Log("Cups Shulder = " + m_schedulableEventTypes.Count);

                    IPermanentGameEvent evt = m_hub.FindAvailablePermanentEvent(evtType);

                    if (evt == null)
                        evt = m_hub.CreateDraftPermanentEvent(evtType);

                    if (evt != null)
                        TryScheduleEventCup(evt);
                }
                else if (evtType == GameEventType.TreasurePath)
                {
                    ITimedGameEvent evt = m_hub.FindAvailableTimedEvent(evtType);

                    if (evt == null)
                        evt = m_hub.CreateDraftTimedEvent(evtType);

                    if (evt != null)
                        TryScheduleEventTimeDuration(evt);
                }

            }
        }

        /// <summary>
        /// Alternates active and wait periods counted in whole days. An event that was never active
        /// and is in Inactive or Finished status gets Scheduled for DaysActive. A Finished event
        /// that was active gets Wait for DaysWait, and any other status is kept with DaysWait.
        /// Finish is local midnight today plus that many days, so at 15:00 with DaysActive 3 the
        /// window is 57 hours. A count of 0 puts finish in the past, so the negative length fails
        /// the four-hour check.
        /// </summary>
        private void TryScheduleEventTimeDuration(ITimedGameEvent evt)
        {
            if (evt.IsActive() || evt.IsWait())
                return;

            if (!evt.IsAllowed())
                return;

            if (evt.IsScheduled())
                return;

            TimedGameEventConfig config = evt.Config;

            GameEventStatus status = evt.Info.Status;
            int duration = config.DaysWait;

            if ((status == GameEventStatus.Inactive ||
                status == GameEventStatus.Finished) &&
                evt.Info.IsWasActive == false)
            {
                status = GameEventStatus.Scheduled;
                duration = config.DaysActive;
                evt.Info.IsWasActive = true;
            }
            else if (status == GameEventStatus.Finished && evt.Info.IsWasActive == true)
            {
                status = GameEventStatus.Wait;
                duration = config.DaysWait;
                evt.Info.IsWasActive = false;
            }

            GameEventType type = evt.Info.Type;
            global::System.DateTime currentTime = ApplicationContainer.Instance.NTPDate.Date;
            global::System.DateTime finishDate = new global::System.DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 0, 0, 0);
            finishDate = finishDate.AddDays(duration);

            long timestamp = currentTime.Ticks;
            long duration1 = finishDate.Ticks - timestamp;

            if (new TimeSpan(duration1).TotalSeconds < MIN_EVENT_DURATION)
                return;

            m_hub.ScheduleNewTimedEvent(type, timestamp, duration1, status);
        }

        /// <summary>
        /// Weekday window for timed events. DayOfWeek gives Sunday as 0, so it becomes 7, making
        /// the days run from Monday 1 to Sunday 7, and only days from StartDay to FinishDay
        /// qualify. Finish is the midnight after FinishDay. Wednesday 20:00 with FinishDay 5 gives
        /// Saturday 00:00, which is 52 hours away; Friday 21:00 leaves only 3 hours and is skipped.
        /// </summary>
        private void TryScheduleEvent(ITimedGameEvent evt)
        {
            if (evt.IsActive())
                return;

            if (!evt.IsAllowed())
                return;

            if (evt.IsScheduled())
                return;

            TimedGameEventConfig config = evt.Config;

            GameEventType type = evt.Info.Type;

            global::System.DateTime currentTime = ApplicationContainer.Instance.NTPDate.Date;

            int dayOfWeek = (int)currentTime.DayOfWeek;

            if (dayOfWeek == (int)global::System.DayOfWeek.Sunday)
                dayOfWeek = 7;

            if (dayOfWeek > config.FinishDay)
                return;

            if (dayOfWeek < config.StartDay)
                return;

            global::System.DateTime finishDate = new global::System.DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 0, 0, 0);
            finishDate = finishDate.AddDays(config.FinishDay - dayOfWeek + 1);

            long timestamp = currentTime.Ticks;
            long duration = finishDate.Ticks - timestamp;

            if (new TimeSpan(duration).TotalSeconds < MIN_EVENT_DURATION)
                return;

            m_hub.ScheduleNewTimedEvent(type, timestamp, duration, GameEventStatus.Scheduled);
        }

        /// <summary>
        /// The same weekday window for a permanent event, scheduled without a status argument.
        /// </summary>
        private void TryScheduleEvent(IPermanentGameEvent evt)
        {
            if (evt.IsActive())
                return;

            if (!evt.IsAllowed())
                return;

            if (evt.IsScheduled())
                return;

            PermanentGameEventConfig config = evt.Config;

            GameEventType type = evt.Info.Type;

            global::System.DateTime currentTime = ApplicationContainer.Instance.NTPDate.Date;

            int dayOfWeek = (int)currentTime.DayOfWeek;

            if (dayOfWeek == (int)global::System.DayOfWeek.Sunday)
                dayOfWeek = 7;

            if (dayOfWeek > config.FinishDay)
                return;

            if (dayOfWeek < config.StartDay)
                return;

            global::System.DateTime finishDate = new global::System.DateTime(currentTime.Year, currentTime.Month, currentTime.Day, 0, 0, 0);
            finishDate = finishDate.AddDays(config.FinishDay - dayOfWeek + 1);

            long timestamp = currentTime.Ticks;
            long duration = finishDate.Ticks - timestamp;

            if (new TimeSpan(duration).TotalSeconds < MIN_EVENT_DURATION)
                return;

            m_hub.ScheduleNewPermanentEvent(type, timestamp, duration);
        }

        /// <summary>
        /// A Cups event runs from UTC now until the configured EndDate, which the hub fills from
        /// the server's cup info; StartDate is not consulted. The UTC start ticks match the clock
        /// the hub uses for Cups. Example: 10 hours left to EndDate schedules a 10-hour window,
        /// while 3 hours is skipped.
        /// </summary>
        private void TryScheduleEventCup(IPermanentGameEvent evt)
        {
            if (evt.IsActive())
                return;

            if (!evt.IsAllowed())
                return;

            if (evt.IsScheduled())
                return;

            PermanentGameEventConfig config = evt.Config;

            GameEventType type = evt.Info.Type;
            global::System.DateTimeOffset currentTime = ApplicationContainer.Instance.NTPDate.UTCDate;

            long timestamp = currentTime.Ticks;
            TimeSpan temp = config.EndDate - currentTime;
            
            Debug.Log("Temp duratinon = " + temp.ToString());
            
            if (temp.TotalSeconds < MIN_EVENT_DURATION)
                return;

            m_hub.ScheduleNewPermanentEvent(type, timestamp, temp.Ticks);
        }

        private void InitSchedulableEventTypes()
        {
            m_schedulableEventTypes = new List<GameEventType>
            {
                GameEventType.Flowers,
                GameEventType.Bags,
                GameEventType.Cups,
            };
        }
    }
}
