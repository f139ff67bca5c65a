/*
 * Shows a localized tap-to-skip or tap-to-continue label and optionally animates its scale.
 * SetUpLabel picks one of three modes: grow from zero and then pulse, grow only, or a static label
 * at unit scale. The running coroutine is kept in m_currentLabelAnimation. It is stopped before a
 * new pulse starts, when the static mode is chosen, and on disable or destroy. Scales and pulse
 * timing come from the global constants, and the grow duration comes from the inspector. Awake
 * must run before SetUpLabel, because the animation helpers read the containers it caches.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.TapToContinueAnimator.Data;
using I2.Loc;
using System;
using System.Collections;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.System.Tools.TapToContinueAnimator
{
    public sealed class AdaptiveTapToContinueAnimator : MonoBehaviour
    {
        private const string TAP_TO_CONTINUE_KEY = "common/tap_to_continue_label";
        private const string TAP_TO_SKIP_KEY = "common/tap_to_skip_label";

        [SerializeField]
        private Transform m_tapLabelTransform;

        [SerializeField]
        private TextMeshProUGUI m_labelText;

        [Header("Settings")]
        [SerializeField]
        private float m_scaleAnimationDuration = 0.8f;

        private UtilityContainer m_utilityContainer;
        private GlobalConst m_globalConstants;

        /// <summary>
        /// Handle of the coroutine that is running, or null when none is tracked.
        /// </summary>
        private Coroutine m_currentLabelAnimation;

        private void Awake()
        {
            m_utilityContainer = Singleton<ApplicationContainer>.Instance.Utility;
            m_globalConstants = Singleton<ApplicationContainer>.Instance.GlobalConst;
        }

        /// <summary>
        /// Pulsing wins when both flags are true. The grow-only mode starts only on an active
        /// object; otherwise the label keeps its current scale. With neither flag set, the label is
        /// reset to scale one and any tracked coroutine is stopped.
        /// </summary>
        public void SetUpLabel(TapToType currentType, bool needPulsatingAnimation = false, bool needStartAnimation = false, Action onLabelScaledAction = null)
        {
            SetUpLabelText(currentType);

            if (needPulsatingAnimation == true)
            {
                PlayScalePulseAnimation(onLabelScaledAction);
            }
            else if(needStartAnimation == true)
            {
                if (gameObject != null && gameObject.activeInHierarchy == true)
                {
                    m_currentLabelAnimation = StartCoroutine(StartLabelScaleAnimation());
                }
            }
            else
            {
                m_tapLabelTransform.localScale = Vector3.one;
                EndCurrentRoutine();
            }
        }

        /// <summary>
        /// Stops and forgets the tracked coroutine. The guard only calls StopCoroutine when the
        /// object exists and is active in the hierarchy.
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
        /// An unknown type logs a warning and leaves the previous text in place.
        /// </summary>
        private void SetUpLabelText(TapToType currentType)
        {
            switch (currentType)
            {
                case TapToType.TapToSkip:
                    m_labelText.text = LocalizationManager.GetTranslation(TAP_TO_SKIP_KEY);
                    break;
                case TapToType.TapToContinue:
                    m_labelText.text = LocalizationManager.GetTranslation(TAP_TO_CONTINUE_KEY);
                    break;
                default:
                    Debug.LogWarning("Not Initialized Type");
                    break;
            }
        }

        /// <summary>
        /// The label object is activated first so it is visible. The previous coroutine is stopped
        /// so two animations never drive the same scale.
        /// </summary>
        private void PlayScalePulseAnimation(Action onLabelScaledAction = null)
        {
            m_tapLabelTransform.gameObject.SetActive(true);
            EndCurrentRoutine();
            
            // Unity cannot start a coroutine on an inactive object, so in that case nothing is
            // started.
            if (gameObject != null && gameObject.activeInHierarchy == true)
            {
                m_currentLabelAnimation = StartCoroutine(LabelScalePulseRoutine(onLabelScaledAction));
            }
        }

        /// <summary>
        /// Yielding a nested enumerator runs it to completion, so the pulse begins only after the
        /// grow, and its callback, have finished.
        /// </summary>
        private IEnumerator LabelScalePulseRoutine(Action onLabelScaledAction)
        {
            yield return StartLabelScaleAnimation(onLabelScaledAction);
            yield return StartLabelScalePulseAnimation();
        }

        /// <summary>
        /// Grows from zero to TTC_ANIM_START on every axis over m_scaleAnimationDuration (0.8 s by
        /// default), passing onLabelScaledAction to the helper.
        /// </summary>
        private IEnumerator StartLabelScaleAnimation(Action onLabelScaledAction = null)
        {
            var defaultScale = Vector3.zero;
            var finalScale = m_globalConstants.TTC_ANIM_START * Vector3.one;

            return m_utilityContainer.TransformAnimation.RealtimeSinusScale(m_tapLabelTransform, defaultScale,
                finalScale, m_scaleAnimationDuration, onLabelScaledAction);
        }

        /// <summary>
        /// Swings the scale between TTC_ANIM_START and TTC_ANIM_FINISH on every axis, timed by
        /// TTC_ANIM_TIME.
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
