/*
 * Animates a tap label's scale: it shows the label, grows it from zero to the start scale, then
 * pulses it between the start and finish scales taken from the global constants. Only the latest
 * coroutine is tracked. It is stopped before a new one starts and on disable or destroy. Awake
 * caches the containers that the animation helpers need.
 */
using Assets.Scripts.System.Application;
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.System.Tools.TapToContinueAnimator
{
    public class TapToContinueAnimatorController : MonoBehaviour
    {
        [SerializeField]
        private Transform m_tapLabelTransform;

        [Header("Settings")]
        [SerializeField]
        private float m_scaleAnimationDuration = 0.8f;

        private UtilityContainer m_utilityContainer;
        private GlobalConst m_globalConstants;

        private Coroutine m_currentLabelAnimation;

        private void Awake()
        {
            m_utilityContainer = Singleton<ApplicationContainer>.Instance.Utility;
            m_globalConstants = Singleton<ApplicationContainer>.Instance.GlobalConst;
        }

        /// <summary>
        /// Activates the label and stops any earlier animation before starting, so two coroutines
        /// never fight over the scale. Nothing starts while this object is inactive.
        /// </summary>
        public void PlayScalePulseAnimation(Action onLabelScaledAction = null)
        {
            m_tapLabelTransform.gameObject.SetActive(true);
            EndCurrentRoutine();
            
            if (gameObject != null && gameObject.activeInHierarchy == true)
            {
                m_currentLabelAnimation = StartCoroutine(LabelScalePulseRoutine(onLabelScaledAction));
            }
        }

        /// <summary>
        /// Clears the handle only after stopping it on an existing, active object.
        /// </summary>
        public void EndCurrentRoutine()
        {
            if (m_currentLabelAnimation != null && gameObject != null && gameObject.activeInHierarchy == true)
            {
                StopCoroutine(m_currentLabelAnimation);
                m_currentLabelAnimation = null;
            }
        }

        /// <summary>
        /// The nested grow finishes before the pulse begins.
        /// </summary>
        private IEnumerator LabelScalePulseRoutine(Action onLabelScaledAction)
        {
            yield return StartLabelScaleAnimation(onLabelScaledAction);
            yield return StartLabelScalePulseAnimation();
        }

        /// <summary>
        /// Grows from zero to TTC_ANIM_START over m_scaleAnimationDuration, passing the callback to
        /// the helper.
        /// </summary>
        private IEnumerator StartLabelScaleAnimation(Action onLabelScaledAction)
        {
            var defaultScale = Vector3.zero;
            var finalScale = m_globalConstants.TTC_ANIM_START * Vector3.one;

            return m_utilityContainer.TransformAnimation.RealtimeSinusScale(m_tapLabelTransform, defaultScale,
                finalScale, m_scaleAnimationDuration, onLabelScaledAction);
        }

        /// <summary>
        /// Pulses between the TTC_ANIM_START and TTC_ANIM_FINISH scales, timed by TTC_ANIM_TIME.
        /// </summary>
        private IEnumerator StartLabelScalePulseAnimation()
        {
            var minScale = m_globalConstants.TTC_ANIM_START * Vector3.one;
            var maxScale = m_globalConstants.TTC_ANIM_FINISH * Vector3.one;
            var pulsateDuration = m_globalConstants.TTC_ANIM_TIME;

            return m_utilityContainer.TransformAnimation.RealtimeSinusScaleLoop(m_tapLabelTransform, minScale, maxScale,
                pulsateDuration);
        }

        private void OnDisable()
        {
            EndCurrentRoutine();
        }

        private void OnDestroy()
        {
            EndCurrentRoutine();
        }
    }
}
