using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.System.Application
{
    /// <summary>
    /// The game's clock, a component on the application container. No time server is asked here,
    /// so the clock is the device's own: Date and DateNow are its local time, UTCDate its UTC
    /// time, each moved by the days that SetDateShift gives. OnTimeInitialized fires one frame
    /// after Start, once the listeners that subscribe in their own Start are in place.
    /// </summary>
    public class NTPDate : MonoBehaviour
    {
        private int m_dateShiftDays;
        private bool m_isTimeInitialized;

        public event Action OnTimeInitialized;
        public event Action OnTimeRequestError;

        public bool IsTimeInitialized => m_isTimeInitialized;

        public DateTime Date => DateTime.Now.AddDays(m_dateShiftDays);

        public DateTime DateNow => DateTime.Now.AddDays(m_dateShiftDays);

        public DateTimeOffset UTCDate => DateTimeOffset.UtcNow.AddDays(m_dateShiftDays);

        private void Start()
        {
            StartCoroutine(InitializeTime());
        }

        private IEnumerator InitializeTime()
        {
            yield return null;

            m_isTimeInitialized = true;
            OnTimeInitialized?.Invoke();
        }

        /// <summary>
        /// Moves every date this clock gives by the given number of days (the console's date
        /// shift); a later call replaces the earlier shift.
        /// </summary>
        public void SetDateShift(int days)
        {
            m_dateShiftDays = days;
        }
    }
}
