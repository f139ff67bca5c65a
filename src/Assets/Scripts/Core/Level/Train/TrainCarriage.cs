/*
 * Moves a carriage to the right each frame in a coroutine. Once it passes the right border it
 * wraps back to just before the left border, and it can fire a one-shot callback on a wrap and
 * stop after a final pass. Run starts the motion, LastCycle ends it after the next wrap, and Stop
 * halts it at the next frame.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Train
{
    class TrainCarriage : MonoBehaviour
    {
        [SerializeField]
        private float m_carriageLength = 2.4f;
        [SerializeField]
        private Vector3 m_carriageStartPosition = Vector3.zero;
        [SerializeField]
        private Animation m_animation;
        private int m_trainLength = 7;
        private LevelItem m_content;
        private float m_borderLeft;
        private float m_borderRight;
        private bool m_isActive;
        private float m_speed;
        private bool m_lastCycle;

        public Action OnIterationEnd { get; internal set; }
        public float Speed { get => m_speed; set => m_speed = value; }

        /// <summary>
        /// Each call resets the position, borders and speed, but it starts the coroutine only when
        /// the carriage is not active, so repeated calls do not stack loops.
        /// </summary>
        public void Run(float borderLeft, float borderRight, float speed)
        {
            m_animation.Play();
            transform.localPosition = m_carriageStartPosition;
            m_borderLeft = borderLeft;
            m_borderRight = borderRight;
            m_speed = speed;
            if (!m_isActive)
            {
                m_isActive = true;
                StartCoroutine(MovingCycle());
            }
        }

        public void LastCycle()
        {
            m_lastCycle = true;
        }

        public void Stop()
        {
            m_isActive = false;
            m_animation.Stop();
        }

        private IEnumerator MovingCycle()
        {
            // This is computed once per coroutine, so a right border from a later Run while the
            // carriage is moving is not used. Adding half the length makes the wrap happen once
            // the carriage is past the border: right 5 with length 2.4 gives 6.2.
            var borderReal = m_borderRight + m_carriageLength * 0.5f;
            while (m_isActive)
            {
                if(transform.localPosition.x >= borderReal)
                {
                    transform.localPosition = new Vector3(m_borderLeft - m_carriageLength * 0.5f, transform.localPosition.y, transform.localPosition.z);
                    if(OnIterationEnd != null)
                    {
                        OnIterationEnd.Invoke();
                        // Cleared after invoking, so a callback fires on one wrap only and must be
                        // set again for the next one.
                        OnIterationEnd = null;
                    }

                    if (m_lastCycle)
                    {
                        m_isActive = false;
                        m_lastCycle = false;
                    }
                }
                // Speed is in local units per second: speed 2 with a 0.02 s frame moves 0.04.
                transform.localPosition += Vector3.right * m_speed * Time.deltaTime;
                yield return null;
            }
        }

        /// <summary>
        /// An editor context-menu action that saves the current local position as the position Run
        /// resets to.
        /// </summary>
        [ContextMenu("Write start position")]
        private void WriteStartPosition()
        {
            m_carriageStartPosition = transform.localPosition;
        }
    }
}
