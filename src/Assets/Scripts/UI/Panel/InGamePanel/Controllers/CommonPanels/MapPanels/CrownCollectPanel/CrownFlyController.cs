/*
 * Flies an effect object from one position to another, then turns off its star image and
 * particles, waits half a second, runs an optional callback and destroys itself. Initialize sets
 * the start position and starts the coroutine chain, and from then on the object ends its own
 * lifetime.
 */
using System;
using System.Collections;

using UnityEngine;

namespace Assets.Scripts.UI.Panel.InGamePanel.Controllers.CommonPanels.MapPanels.CrownCollectPanel
{
    public class CrownFlyController : MonoBehaviour
    {
        [SerializeField] private AnimationCurve m_animationCurve = null;
        [SerializeField] private float m_animationDuration = 1f;
        [SerializeField] private ParticleSystem m_particle1 = null;
        [SerializeField] private ParticleSystem m_particle2 = null;
        [SerializeField] private UnityEngine.UI.Image m_starImage = null;

        public void Initialize(Vector3 startPosition, Vector3 endPosition, Action onFlyFinish = null)
        {
            transform.position = startPosition;
            StartCoroutine(MoveTo(endPosition, onFlyFinish));
        }

        private IEnumerator MoveTo(Vector3 endPosition, Action onFlyFinish = null)
        {
            yield return StartCoroutine(PlayAnimation(endPosition));

            DisableStarEffect();

            // Emission is only set to zero, so this wait lets particles already emitted play out
            // before the object is destroyed.
            yield return new WaitForSeconds(0.5f);

            onFlyFinish?.Invoke();

            Destroy(gameObject);
        }

        /// <summary>
        /// x moves linearly with time while y follows the curve. Lerp clamps its factor, so curve
        /// values outside 0..1 cannot overshoot. With duration 1 and a curve value of 0.8 at 0.5 s,
        /// the object is halfway in x and 80% of the way in y. z keeps its start value.
        /// </summary>
        private IEnumerator PlayAnimation(Vector2 endPosition)
        {
            var startPosition = transform.position;
            var newPosition = transform.position;

            var time = 0f;

            while (time < m_animationDuration)
            {
                newPosition.x = Mathf.Lerp(startPosition.x, endPosition.x, time / m_animationDuration);
                newPosition.y = Mathf.Lerp(startPosition.y, endPosition.y, m_animationCurve.Evaluate(time / m_animationDuration));

                transform.position = newPosition;

                yield return null;

                // Time advances after each frame, so the first frame sits exactly at the start
                // position.
                time += Time.deltaTime;
            }
        }

        private void DisableStarEffect()
        {
            m_starImage.enabled = false;
            TurnOffParticle(m_particle1);
            TurnOffParticle(m_particle2);
        }

        private void TurnOffParticle(ParticleSystem particles)
        {
            var emission = particles.emission;
            emission.rateOverTimeMultiplier = 0;
        }
    }
}
