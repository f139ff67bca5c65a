using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    /// <summary>
    /// Game-time timer component. Initialize(time, onEnd) counts down from time and runs onEnd
    /// when it reaches zero; Initialize() counts up with no limit. CurrentTime is the time left
    /// (or the time passed when counting up), FullTime the running time since Initialize.
    /// OnChangeTimEvent reports CurrentTime each time its whole second changes.
    /// </summary>
    public class Timer : MonoBehaviour
    {
        public Action<float> OnChangeTimEvent;

        private Action m_onEnd;
        private readonly List<KeyValuePair<float, Action>> m_optionalActions = new List<KeyValuePair<float, Action>>();
        private bool m_isCountdown;
        private bool m_isRunning;
        private bool m_isFinished;
        private float m_currentTime;
        private float m_fullTime;

        public float CurrentTime => m_currentTime;

        public float FullTime => m_fullTime;

        public void Initialize(float time, Action onEnd)
        {
            m_isCountdown = true;
            m_onEnd = onEnd;
            m_optionalActions.Clear();
            m_currentTime = time;
            m_fullTime = 0f;
            m_isFinished = false;
            m_isRunning = true;
            OnChangeTimEvent?.Invoke(m_currentTime);
        }

        public void Initialize()
        {
            m_isCountdown = false;
            m_onEnd = null;
            m_optionalActions.Clear();
            m_currentTime = 0f;
            m_fullTime = 0f;
            m_isFinished = false;
            m_isRunning = true;
            OnChangeTimEvent?.Invoke(m_currentTime);
        }

        /// <summary>
        /// Runs action once when the time left falls to the given number of seconds.
        /// </summary>
        public void AddOptionalAction(float time, Action action)
        {
            m_optionalActions.Add(new KeyValuePair<float, Action>(time, action));
        }

        public void Pause()
        {
            m_isRunning = false;
        }

        public void Resume()
        {
            m_isRunning = true;
        }

        /// <summary>
        /// Starts the countdown again from time and keeps it running.
        /// </summary>
        public void Restart(float time)
        {
            m_currentTime = time;
            m_isFinished = false;
            m_isRunning = true;
            OnChangeTimEvent?.Invoke(m_currentTime);
        }

        /// <summary>
        /// Adds time to what is left; a countdown that has ended can run to its end again.
        /// </summary>
        public void ProlongTime(float time)
        {
            m_currentTime = Mathf.Max(m_currentTime, 0f) + time;
            m_isFinished = false;
            OnChangeTimEvent?.Invoke(m_currentTime);
        }

        private void Update()
        {
            if (!m_isRunning || m_isFinished)
            {
                return;
            }

            float delta = Time.deltaTime;
            float previousTime = m_currentTime;
            m_fullTime += delta;
            m_currentTime = m_isCountdown ? Mathf.Max(m_currentTime - delta, 0f) : m_currentTime + delta;
            if ((int)m_currentTime != (int)previousTime)
            {
                OnChangeTimEvent?.Invoke(m_currentTime);
            }
            if (!m_isCountdown)
            {
                return;
            }

            for (int i = 0; i < m_optionalActions.Count; i++)
            {
                float actionTime = m_optionalActions[i].Key;
                if (previousTime > actionTime && m_currentTime <= actionTime)
                {
                    m_optionalActions[i].Value?.Invoke();
                }
            }
            if (m_currentTime <= 0f)
            {
                m_isFinished = true;
                m_onEnd?.Invoke();
            }
        }
    }
}
