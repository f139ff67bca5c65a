/*
 * Serializable bundle of scene references and DOTween settings for one booster icon that flies
 * across the screen. The headers group it into a start phase of spawning and a scale punch, a show
 * phase of waiting, and an end phase of flying with a fade. Serialized values are read-only
 * through properties. The current booster model, total count and wait scale are runtime state set
 * by the caller.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace Assets.Scripts.UI.Window.LevelBoostersAcquireWindow.Element
{
    [global::System.Serializable]
    public class FlyingBoosterViewModel
    {
        [Header("Components")]
        [SerializeField] private GameObject m_flyingObject;
        [SerializeField] private GameObject m_animatedElement;
        [SerializeField] private Image m_boosterImage;
        [SerializeField] private GameObject m_spineAnimatorObject;
        [SerializeField] private GameObject m_particleObject;
        [SerializeField] private CanvasGroup m_elementCanvasGroup;

        [SerializeField] private GameObject m_particleSplash;
        [SerializeField] private CanvasGroup m_particleFadeCanvasGroup;

        /// <summary>
        /// Runtime state with no serialized backing; it is neither saved with the scene nor shown
        /// in the inspector.
        /// </summary>
        public AnimatedAcquireBoosterModel CurrentBoosterModel { get; set; }
        public int TotalBoostersCount { get; set; }

        public GameObject FlyingObject => m_flyingObject;
        public GameObject AnimatedElement => m_animatedElement;
        public Image BoosterImage => m_boosterImage;
        public GameObject SpineAnimatorObject => m_spineAnimatorObject;
        public GameObject ParticleObject => m_particleObject;
        public CanvasGroup ElementCanvasGroup => m_elementCanvasGroup;

        public GameObject ParticleSplash => m_particleSplash;
        public CanvasGroup ParticleFadeCanvasGroup => m_particleFadeCanvasGroup;


        /// <summary>
        /// Two headers stacked on one field both appear in the inspector, the first labelling the
        /// whole settings group and the second this phase.
        /// </summary>
        [Header("Animation Settings")]
        [Header("Start Phase")]
        [SerializeField] private Vector3 m_startScale = Vector3.one;
        /// <summary>
        /// Has no default, like the wait and fly durations, so all three are 0 until set in the
        /// inspector, while the punch and fade durations default to 0.2 and 0.5.
        /// </summary>
        [SerializeField] private float m_spawnDuration;
        [SerializeField] private Ease m_showEasing = Ease.Linear;
        [SerializeField] private Vector3 m_scalePunchForce = Vector3.one;
        [SerializeField] private float m_punchScaleDuration = 0.2f;

        [Header("Show Phase")]
        [SerializeField] private float m_waitDuration;
        [SerializeField] private Ease m_ScaleEasing = Ease.Linear;

        public Vector3 StartScale => m_startScale;
        public float SpawnDuration => m_spawnDuration;
        public Ease ShowEasing => m_showEasing;
        public Vector3 ScalePunchForce => m_scalePunchForce;
        public float PunchScaleDuration => m_punchScaleDuration;
        public float WaitDuration => m_waitDuration;
        public Ease ScaleEasing => m_ScaleEasing;

        [Header("End Phase")]
        [SerializeField] private Vector3 m_endScale = Vector3.one;
        [SerializeField] private float m_flyDuration;
        [SerializeField] private Ease m_flyEasing = Ease.Linear;
        [Header("Additional Settings")]
        [SerializeField] private float m_fadeDuration = 0.5f;
        [SerializeField] private Ease m_fadeEasing = Ease.Linear;

        [SerializeField] private float m_particleFadeDuration = 0.5f;
        [SerializeField] private Ease m_particleFadeEasing = Ease.Linear;


        /// <summary>
        /// Unlike StartScale and EndScale, this scale is not serialized and has a public setter, so
        /// it is filled in at runtime.
        /// </summary>
        public Vector3 WaitScale { get; set; }
        public Vector3 EndScale => m_endScale;
        public float FlyDuration => m_flyDuration;
        public Ease FlyEasing => m_flyEasing;
        public float FadeDuration => m_fadeDuration;
        public Ease FadeEasing => m_fadeEasing;


        public float ParticleFadeDuration => m_particleFadeDuration;
        public Ease ParticleFadeEasing => m_particleFadeEasing;
    }
}
