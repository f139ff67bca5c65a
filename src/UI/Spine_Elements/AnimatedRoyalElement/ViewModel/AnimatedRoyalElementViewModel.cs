/*
 * Holds the references and timings for the crown element, set in the Unity inspector, and exposes
 * them as read-only properties. The controller reads the animator, overlay, counter objects and
 * Spine clips from it, along with the delay that decides how long each animation step waits.
 */
using UnityEngine;
using TMPro;
using Spine.Unity;

namespace UI.Spine_Elements.AnimatedRoyalElement.ViewModel
{
    [System.Serializable]
    public class AnimatedRoyalElementViewModel : IAnimatedRoyalElementViewModel
    {
        [Header("Content")]
        [SerializeField] private SkeletonGraphic m_animator;

        /// <summary>
        /// Its alpha is set to 0 or 1 by the controller to hide or show the greyscale crown.
        /// </summary>
        [SerializeField] private CanvasGroup m_crownBW;

        [SerializeField] private GameObject m_royalCounterObject;
        [SerializeField] private TextMeshProUGUI m_royalCounterText;

        /// <summary>
        /// Even when true, the counter shows only if the feature config also enables it.
        /// </summary>
        [SerializeField] private bool m_hasCounter = true;
        /// <summary>
        /// The wait, in seconds and ignoring time scale, that the controller uses after starting
        /// each clip.
        /// </summary>
        [SerializeField] private float m_animationDelayDuration = 1.3f;
        
        [Header("Static Animation")]
        [SerializeField] private AnimationReferenceAsset m_staticAnimation;
        /// <summary>
        /// Defaults to zero when left unset; it is passed along with the static clip when that clip
        /// is replayed.
        /// </summary>
        [SerializeField] private float m_staticDuration;
        
        [Header("NotLast Animation")]
        [SerializeField] private AnimationReferenceAsset m_notLastAnimation;
        /// <summary>
        /// This duration and the last-charge duration are passed with their clips, while the wait
        /// itself uses the delay above.
        /// </summary>
        [SerializeField] private float m_notLastAnimationDuration = 1.8f;

        [Header("Last Animation")]
        [SerializeField] private AnimationReferenceAsset m_lastAnimation;
        [SerializeField] private float m_lastAnimationDuration = 1.8f;

        public CanvasGroup CrownBW => m_crownBW;
        public SkeletonGraphic Animator => m_animator;
        public GameObject RoyalCounterObject => m_royalCounterObject;
        public TextMeshProUGUI RoyalCounterText => m_royalCounterText;
        public bool HasCounter => m_hasCounter;
        public float AnimationDelayDuration => m_animationDelayDuration;
        public AnimationReferenceAsset StaticAnimation => m_staticAnimation;
        public float StaticDuration => m_staticDuration;
        public AnimationReferenceAsset NotLastAnimation => m_notLastAnimation;
        public float NotLastAnimationDuration => m_notLastAnimationDuration;
        public AnimationReferenceAsset LastAnimation => m_lastAnimation;
        public float LastAnimationDuration => m_lastAnimationDuration;
    }
}
