/*
 * Once Initialize is called, scrolls this object from its current local position to an end point,
 * then snaps it back to the start point and repeats without end.
 */
using UnityEngine;
using System.Collections;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.Level.HO
{
    public class LevelHOPanel : MonoBehaviour 
    {
        private Vector3 m_startPos = Vector3.zero;
        private Vector3 m_endPos = Vector3.zero;
        private float m_speed = 0.0f;
        private Coroutine m_coroutineMove = null;

        public void Initialize(Vector3 startPos, Vector3 endPos, float speed)
        {
            m_startPos = startPos;
            m_endPos = endPos;
            m_speed = speed;

            MoveTo(m_endPos, m_speed);
        }

        private void MoveTo(Vector3 endPos, float moveSped = 2f, float force = 1f)
        {
            m_coroutineMove = StartCoroutine(Move(endPos, moveSped, force));
        }

        private IEnumerator Move(Vector3 endPos, float moveSped, float force)
        {
            var move = true;

            while (move) 
            {
                // force defaults to 1 in every call here, so the speed stays constant; a larger
                // value would compound every frame.
                moveSped *= force;
                transform.localPosition = Vector3.MoveTowards(transform.localPosition, endPos, Time.deltaTime * moveSped);

                // Vector3 == compares approximately, and MoveTowards returns the target exactly
                // once it is within one step, so this check fires on arrival. A new coroutine then
                // runs the next pass with the stored speed.
                if (transform.localPosition == endPos) 
                {
                    move = false;
                    StopCoroutine(m_coroutineMove);
                    transform.localPosition = m_startPos;
                    MoveTo(m_endPos, m_speed);
                }
                
                yield return null;
            }
        }
    }
}
