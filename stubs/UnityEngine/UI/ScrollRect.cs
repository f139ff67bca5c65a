// Stand-in for Unity UI (UnityEngine.UI.ScrollRect): keeps its scroll settings and position; nothing is drawn or dragged.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class ScrollRect : UIBehaviour
    {
        [SerializeField] private bool m_Horizontal = true;
        [SerializeField] private bool m_Vertical = true;
        private float m_HorizontalNormalizedPosition;

        public bool horizontal { get => m_Horizontal; set => m_Horizontal = value; }
        public bool vertical { get => m_Vertical; set => m_Vertical = value; }

        /// <summary>0 is the left end of the content, 1 the right end.</summary>
        public float horizontalNormalizedPosition
        {
            get => m_HorizontalNormalizedPosition;
            set => m_HorizontalNormalizedPosition = Mathf.Clamp01(value);
        }
    }
}
