/*
 * Shows a combo count as a tinted on-screen tip. ChangeTip writes the number, colours the value
 * and label text to match it, and moves the tip to the given local position. OnDestroy removes
 * ChangeTip from the application-wide combo-tip event so a destroyed tip is no longer called.
 */
using Assets.Scripts.System.Application;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Tools
{
    public class ComboTips : MonoBehaviour
    {
        public void Initialize(string message)
        {
        }
        [SerializeField]
        private TextMeshProUGUI m_textValue;
        [SerializeField]
        private TextMeshProUGUI m_textLabel;
        public void ChangeTip(int newValue, float posX, float posY)
        {
            m_textValue.text = newValue.ToString();
            // The colour is chosen from the same value that was just written, so the number and
            // its tint always match.
            SelectColor(newValue);
            // Z is pinned to 0, so the tip stays in its parent's plane.
            gameObject.transform.localPosition = new Vector3(posX, posY, 0.0f);
        }
        private void SelectColor(int value)
        {
            // The colour property now wins over any rich-text colour tags in the text.
            m_textValue.overrideColorTags = true;
            // Values 2 to 6 step from green through yellow and orange to red-orange. For example,
            // 4 gives (250, 200, 10). Any other value, such as 0, 1, a negative number or 7, falls
            // through to white.
            switch (value)
            {
                case 2:
                    m_textValue.color = new Color32(100, 200, 030, 255);
                    m_textLabel.color = new Color32(100, 200, 030, 255);
                    break;
                case 3:
                    m_textValue.color = new Color32(225, 225, 010, 255);
                    m_textLabel.color = new Color32(225, 225, 010, 255);
                    break;
                case 4:
                    m_textValue.color = new Color32(250, 200, 010, 255);
                    m_textLabel.color = new Color32(250, 200, 010, 255);
                    break;
                case 5:
                    m_textValue.color = new Color32(250, 120, 010, 255);
                    m_textLabel.color = new Color32(250, 120, 010, 255);
                    break;
                case 6:
                    m_textValue.color = new Color32(250, 060, 010, 255);
                    m_textLabel.color = new Color32(250, 060, 010, 255);                
                    break;                
                default:
                    m_textValue.color = Color.white;
                    m_textLabel.color = Color.white;
                    break;

            }
        }
        private void OnDestroy()
        {
            // The handler is removed before destruction so the shared event does not keep calling
            // a destroyed object.
            ApplicationContainer.Instance.EventHolder.OnShowComboTipEvent -= ChangeTip;
        }
    }
}
