/*
 * Groups the anchor transforms for one bags event preview layout: single, double and triple card
 * positions plus an hourglass and a line-hint position. It also holds the canvas group and the
 * duration and ease used to fade that layout's panel. Instances sit in BagsEventViewModel's preset
 * list, are edited in the inspector, and every member is read-only from code.
 */
using System;
using DG.Tweening;
using UnityEngine;

namespace UI.Panel.InGamePanel.Models.EventModels.BagEventModels
{
    [Serializable]
    public class BagsViewPreviewPresets
    {
        /// <summary>
        /// Serialized but hidden from the inspector, so it keeps whatever value is stored in the
        /// saved data rather than one typed in by hand.
        /// </summary>
        [HideInInspector]
        [SerializeField]
        private string m_presetName;

        [SerializeField] 
        private Transform m_singleCardPreviewPos;
        [SerializeField] 
        private Transform m_doubleFirstCardPreviewPos;
        [SerializeField] 
        private Transform m_doubleSecondCardPreviewPos;
        [SerializeField] 
        private Transform m_tripleFirstCardPreviewPos;
        [SerializeField] 
        private Transform m_tripleSecondCardPreviewPos;
        [SerializeField] 
        private Transform m_tripleThirdCardPreviewPos;
        [SerializeField] 
        private Transform m_hourGlassPreviewPos;
        [SerializeField] 
        private Transform m_lineHintPreviewPos;

        [Header("Fade Animation")] 
        [SerializeField] 
        private CanvasGroup m_panelCanvas;
        /// <summary>
        /// The .6 second duration and Ease.Linear are only initial values; once the field is saved,
        /// the inspector value replaces them.
        /// </summary>
        [SerializeField] 
        private float m_fadeAnimationDuration = .6f;
        [SerializeField] 
        private Ease m_fadeAnimationEase = Ease.Linear;
        
        public Transform SingleCardPreviewPos => m_singleCardPreviewPos;

        public Transform DoubleFirstCardPreviewPos => m_doubleFirstCardPreviewPos;

        public Transform DoubleSecondCardPreviewPos => m_doubleSecondCardPreviewPos;

        public Transform TripleFirstCardPreviewPos => m_tripleFirstCardPreviewPos;

        public Transform TripleSecondCardPreviewPos => m_tripleSecondCardPreviewPos;

        public Transform TripleThirdCardPreviewPos => m_tripleThirdCardPreviewPos;

        public Transform HourGlassPreviewPos => m_hourGlassPreviewPos;

        public Transform LineHintPreviewPos => m_lineHintPreviewPos;

        public CanvasGroup BagsPanelCanvas => m_panelCanvas;

        public float FadeAnimationDuration => m_fadeAnimationDuration;

        public Ease FadeAnimationEase => m_fadeAnimationEase;
    }
}
