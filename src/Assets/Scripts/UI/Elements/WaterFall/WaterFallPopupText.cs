/*
 * Thin wrapper that lets callers set the label of a TextMeshPro text component.
 */
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Elements.WaterFall
{
    public sealed class WaterFallPopupText : MonoBehaviour
    {
        [SerializeField] private TextMeshProUGUI m_text = default;

        public void SetText(string text)
        {
            m_text.text = text;
        }
    }
}
