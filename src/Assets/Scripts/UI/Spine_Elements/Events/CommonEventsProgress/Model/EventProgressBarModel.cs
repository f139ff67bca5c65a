/*
 * Inspector-serialized references and settings for one event progress bar, read by
 * CommonEventProgressController. MAX_PROGRESS_VALUE is the full-bar width in sizeDelta units;
 * because it is readonly, Unity does not serialize it, so it stays 44.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Model
{
    [Serializable]
    public class EventProgressBarModel
    {
        [Header("Progress Bar")]
        [SerializeField]
        private GameObject m_progressBarHolder;
        [SerializeField]
        private GameObject m_progressFillObject;
        [SerializeField]
        private RectTransform m_progressBarRect;
        [SerializeField]
        private TextMeshProUGUI m_currentProgressText;
        
        public readonly float MAX_PROGRESS_VALUE = 44f;
        
        [SerializeField]
        private float m_progressFillDuration = 0.6f;

        public GameObject ProgressFillObject => m_progressFillObject;
        public RectTransform ProgressBarRect => m_progressBarRect;
        public TextMeshProUGUI CurrentProgressText => m_currentProgressText;
        public GameObject ProgressBarHolder => m_progressBarHolder;
        public float ProgressFillDuration => m_progressFillDuration;
    }
}
