/*
 * Holds one progress-bar variant, filled in from the inspector. It names the variant's type, the
 * object holding it, the slider whose width shows the fill, and the two edge images, all exposed
 * read-only.
 */
using UnityEngine;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Data
{
    [global::System.Serializable]
    public class SafeProgressBarData
    {
        [SerializeField] private SafeProgressBarType m_progressType;
        [SerializeField] private GameObject m_holderObject;
        [SerializeField] private RectTransform m_progressBarSliderRect;
        [SerializeField] private GameObject m_leftBarEdgeImage;
        [SerializeField] private GameObject m_rightBarEdgeImage;

        public SafeProgressBarType ProgressType => m_progressType;
        public GameObject HolderObject => m_holderObject;
        public RectTransform ProgressBarSliderRect => m_progressBarSliderRect;
        public GameObject LeftBarEdgeImage => m_leftBarEdgeImage;
        public GameObject RightBarEdgeImage => m_rightBarEdgeImage;
    }
}
