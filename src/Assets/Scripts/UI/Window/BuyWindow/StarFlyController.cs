/*
 * Moves a star along a curved path from a start point to an end point over m_flyTime seconds, then
 * winds down its effects and removes itself. Initialize places the object and starts MoveTo. After
 * landing, the image is hidden and particle emission stops, the callback runs after a half-second
 * wait, and the object is destroyed.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BuyWindow
{
    public class StarFlyController : MonoBehaviour
    {
        [SerializeField] private ParticleSystem m_particle1 = null;
        [SerializeField] private ParticleSystem m_particle2 = null;
        [SerializeField] private Image m_starImage = null;

        [SerializeField] private float m_flyTime = 0.5f;
        [SerializeField] private float m_flyStarShift = 1f;

        public void Initialize(Vector3 startPosition, Vector3 endPosition, Action onFlyFinish)
        {
            transform.position = startPosition;
            StartCoroutine(MoveTo(startPosition, endPosition, onFlyFinish));
        }

        private IEnumerator MoveTo(Vector3 startPosition, Vector3 endPosition, Action onFlyFinish)
        {
            float startTime = Time.time;
            // Control point of a quadratic Bezier: end x plus m_flyStarShift, with start y and z.
            // For start (0,0,0), end (2,4,0) and shift 1 it is (3,0,0), and at t = 0.5 the star
            // sits at (2,1,0).
            Vector3 middlePosition = new Vector3(endPosition.x + m_flyStarShift, startPosition.y, startPosition.z);

            while (Time.time < startTime + m_flyTime)
            {
                yield return null;
                // The yield comes first, so t is above 0 on the first move.
                float t = (Time.time - startTime) / m_flyTime;
                transform.position = ((1 - t) * (1 - t) * startPosition) + (2 * t * (1 - t) * middlePosition) + (t * t * endPosition);
            }

            // t can pass 1 on the last frame, and when m_flyTime is 0 the loop never runs, so this
            // pins the star exactly on the end point.
            transform.position = endPosition;
            yield return null;

            m_starImage.enabled = false;
            // Only the emission rate is zeroed, so particles already emitted can finish during the
            // wait below.
            var emissionModule = m_particle1.emission;
            emissionModule.rateOverTimeMultiplier = 0;
            var emissionModule2 = m_particle2.emission;
            emissionModule2.rateOverTimeMultiplier = 0;
            yield return new WaitForSeconds(0.5f);
            onFlyFinish?.Invoke();

            Destroy(gameObject);
        }
    }
}
