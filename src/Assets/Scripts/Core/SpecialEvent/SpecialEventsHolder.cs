/*
 * Tracks which special events are configured in the inspector and whether events currently count
 * as active. Initialize subscribes to the NTP time, time-error and Halloween toggle events, then
 * builds an EventBase for each event flag that is set. A private active flag gates
 * GetCurrentEventsList. It is set when the NTP date falls inside an event range, cleared on a time
 * request error, and switched by "on"/"off" strings.
 */
using Zenject;
using Assets.Scripts.Core.SpecialEvent.Events;
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Assets.Scripts.Core.SpecialEvent
{
    public class SpecialEventsHolder : MonoBehaviour
    {
        // События
        private List<EventBase> m_currentEvents = new List<EventBase>();
        private EventBuilder m_builder = new EventBuilder();

        [SerializeField] private bool m_isHalloween = false;
        [SerializeField] private bool m_newYear = false;

        // Активность события
        private bool m_isActiveCurrentEvent = false;
        public bool IsAnyEventActive
        {
            // Reads only the inspector flags, not the active flag, so it can be true while
            // GetCurrentEventsList returns an empty list.
            get => m_isHalloween || m_newYear;
        }

        public void Initialize()
        {
            InitEvents();
            if (m_isHalloween)
            {
                m_currentEvents.Add(m_builder.CreateEvent(SpecialEventType.Halloween));
            }
            if (m_newYear)
            {
                m_currentEvents.Add(m_builder.CreateEvent(SpecialEventType.NewYear));
                // Only the NewYear branch raises the active flag directly. With Halloween alone,
                // the flag depends on the date check or an "on" message.
                m_isActiveCurrentEvent = true;
            }
        }

        private void InitEvents()
        {
            // These handlers change only the active flag; the list of built events is fixed by the
            // flags checked below.
            Singleton<ApplicationContainer>.Instance.NTPDate.OnTimeInitialized += CheckData;
            Singleton<ApplicationContainer>.Instance.NTPDate.OnTimeRequestError += ErrorEnternet;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnHelloweenActiveEvent += SetActive;
        }

        private void SetActive(string value)
        {
            // Any string other than "on" or "off" leaves the flag unchanged.
            if (value == "on")
                m_isActiveCurrentEvent = true;

            if (value == "off")
                m_isActiveCurrentEvent = false;
        }

        private void CheckData()
        {
            // Both bounds are exclusive, so a date equal to a start or end does not count. A date
            // outside both ranges leaves the flag as it was rather than clearing it.
            if (Singleton<ApplicationContainer>.Instance.NTPDate.Date > Singleton<ApplicationContainer>.Instance.GlobalConst.StartHalloween &&
                Singleton<ApplicationContainer>.Instance.NTPDate.Date < Singleton<ApplicationContainer>.Instance.GlobalConst.EndtHalloween)
            {
                m_isActiveCurrentEvent = true;
            }

            if (Singleton<ApplicationContainer>.Instance.NTPDate.Date > Singleton<ApplicationContainer>.Instance.GlobalConst.StartNewYear &&
                Singleton<ApplicationContainer>.Instance.NTPDate.Date < Singleton<ApplicationContainer>.Instance.GlobalConst.EndtNewYear)
            {
                m_isActiveCurrentEvent = true;
            }
        }

        private void ErrorEnternet()
        {
            m_isActiveCurrentEvent = false;
        }

        public List<EventBase> GetCurrentEventsList()
        {
            // While inactive, each call returns a new empty list. When active, the stored list
            // itself is returned, so all callers share that instance.
            if (m_isActiveCurrentEvent == false)
                return new List<EventBase>();

            return m_currentEvents;
        }
    }
}
