/*
 * Inspector-editable settings for a loading spinner: the canvas groups to fade, the delay between
 * tweens, and duration, target alpha and DOTween easing for a fade up to 0.9 and a fade back down
 * to 0.25 (the defaults). Read-only properties expose the serialized fields, except ThisWindow,
 * which PendingWindow.Construct assigns at runtime.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PendingWindow.ViewModel
{
    [global::System.Serializable]
    public class PendingWindowViewModel : IPendingWindowViewModel
    {
        public List<CanvasGroup> SpinnerCanvasElements => m_spinnerCanvasElements;
        /// <summary>
        /// Unity does not serialize an auto-property, so this reference exists only at runtime and
        /// stays null until the owning window sets it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public float IntervalBetweenTweens => m_intervalBetweenTweens;

        public float FadeToDuration => m_fadeToDuration;

        public float FadeToEndValue => m_fadeToEndValue;

        public Ease FadeToEase => m_fadeToEase;

        public float FadeFromDuration => m_fadeFromDuration;

        public float FadeFromEndValue => m_fadeFromEndValue;

        public Ease FadeFromEase => m_fadeFromEase;

        [SerializeField]
        private List<CanvasGroup> m_spinnerCanvasElements = new List<CanvasGroup>();
        
        [Header("Animation Settings")]
        [SerializeField]
        private float m_intervalBetweenTweens = 0.085f;
        
        /// <summary>
        /// With these defaults each fade direction takes 0.04 seconds, and the up fade eases with
        /// OutCubic while the down fade uses InCubic.
        /// </summary>
        [Header("0.25 to 0.9")]
        [SerializeField]
        private float m_fadeToDuration = 0.04f;
        [SerializeField]
        private float m_fadeToEndValue = 0.9f;
        [SerializeField]
        private Ease m_fadeToEase = Ease.OutCubic;

        [Header("0.9 to 0.25")]
        [SerializeField]
        private float m_fadeFromDuration = 0.04f;
        [SerializeField]
        private float m_fadeFromEndValue = 0.25f;
        [SerializeField]
        private Ease m_fadeFromEase = Ease.InCubic;
    }
}
