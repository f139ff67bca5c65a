/*
 * Arrow image in the popup that switches between an active and an inactive color set in the
 * inspector; the image color is the only thing it changes.
 */
using UnityEngine;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Elements.WaterFall
{
    public sealed class WaterFallPopupArrow : MonoBehaviour
    {
        [Header("Content")]
        [SerializeField] private Color m_activeColor = default;
        [SerializeField] private Color m_inActiveColor = default;
        [SerializeField] private Image m_arrowImage = default;

        public void SetActiveArrowView()
        {
            SetCurrentArrowColor(m_activeColor);
        }

        public void SetInActiveArrowView()
        {
            SetCurrentArrowColor(m_inActiveColor);
        }

        private void SetCurrentArrowColor(Color color)
        {
            m_arrowImage.color = color;
        }
    }
}
