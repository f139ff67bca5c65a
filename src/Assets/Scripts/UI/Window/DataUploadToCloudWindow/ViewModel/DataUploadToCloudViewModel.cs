/*
 * A serializable set of Inspector-assigned references for the cloud upload window: a fill image
 * used as the progress bar, an animation duration and two labels.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.DataUploadToCloudWindow.ViewModel
{
    [Serializable]
    public class DataUploadToCloudViewModel : IDataUploadToCloudViewModel
    {
        [SerializeField] private Image m_progressBarImage;
        /// <summary>
        /// Used as the length in seconds of each progress animation. A value of zero or less skips
        /// the easing loop entirely.
        /// </summary>
        [SerializeField] private float m_animationTime;
        [SerializeField] private TextMeshProUGUI m_headerText;
        [SerializeField] private TextMeshProUGUI m_messageText;

        public Image ProgressBarImage => m_progressBarImage;
        
        public float AnimationTime => m_animationTime;
        public TextMeshProUGUI HeaderText => m_headerText;
        public TextMeshProUGUI MessageText => m_messageText;
        public BaseWindow ThisWindow { get; set; }
    }
}
