/*
 * Shows a tip's sprite and text, both set once through Initialize.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Elements.TaroOffer
{
    public sealed class TaroTipElement : MonoBehaviour
    {
        [SerializeField] private Image m_tipImage;
        [SerializeField] private TextMeshProUGUI m_tipText;

        public void Initialize(Sprite image, string text)
        {
            m_tipImage.sprite = image;
            m_tipText.text = text;
        }
    }
}
