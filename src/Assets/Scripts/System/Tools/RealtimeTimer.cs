using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    /// <summary>
    /// Countdown in real (unscaled) time for offer and cooldown labels. It advances only when its
    /// owner calls Timetik (ApplicationTimersHolder does so each frame for the timers it holds),
    /// reports the time left through OnTimeTick the given number of times a second, and at the end
    /// reports zero, stops and runs the completion callback.
    /// </summary>
    public class RealtimeTimer
    {
        public event Action<TimeSpan> OnTimeTick;

        private Action m_onComplete;
        private float m_endTime;
        private float m_tickInterval;
        private float m_nextTickTime;
        private bool m_isRunning;

        public bool IsRunning => m_isRunning;

        public void Run(TimeSpan time)
        {
            Run(time, 1f, null);
        }

        public void Run(TimeSpan time, float ticksPerSecond, Action onComplete = null)
        {
            float now = Time.realtimeSinceStartup;
            m_endTime = now + (float)time.TotalSeconds;
            m_tickInterval = ticksPerSecond > 0f ? 1f / ticksPerSecond : 1f;
            m_nextTickTime = now;
            m_onComplete = onComplete;
            m_isRunning = true;
        }

        public void Timetik()
        {
            if (!m_isRunning)
            {
                return;
            }

            float now = Time.realtimeSinceStartup;
            float timeLeft = m_endTime - now;
            if (timeLeft <= 0f)
            {
                m_isRunning = false;
                OnTimeTick?.Invoke(TimeSpan.Zero);
                m_onComplete?.Invoke();
                return;
            }
            if (now >= m_nextTickTime)
            {
                m_nextTickTime = now + m_tickInterval;
                OnTimeTick?.Invoke(TimeSpan.FromSeconds(timeLeft));
            }
        }
    }
}
