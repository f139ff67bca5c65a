/*
 * Represents one slot in a profile toggle group. Initialize blanks the slot, disables it and joins
 * the group. SetNames fills in a profile name, enables the slot and turns it on when the name
 * equals the current profile ID. OnChangeToggle recolors the text and background and raises
 * OnSelectProfile when the toggle is on. RefreshState clears the slot again.
 */
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Tools
{
    public class ToggleTool : MonoBehaviour
    {
        [SerializeField] private Color m_colorOn = Color.white;
        [SerializeField] private Color m_colorOff = Color.white;

        [SerializeField] private Toggle m_toggle;
        [SerializeField] private Text m_text;
        [SerializeField] private Image m_back;

        /// <summary>
        /// Returns the displayed text, which is the profile name set by SetNames, or empty after
        /// Initialize or RefreshState.
        /// </summary>
        public string NamePlayer => m_text.text;  

        public void Initialize(ToggleGroup group)
        {
            m_toggle.interactable = false;
            m_text.text = string.Empty;
            m_toggle.group = group;
            m_back.gameObject.SetActive(false);
        }
        public void SetNames(string profileName)
        {
            m_back.gameObject.SetActive(true); 
            // The background stays active and is shown or hidden only by changing its alpha
            // between 0 and 255; the RGB channels are kept.
            m_back.color = new Color(m_back.color.r, m_back.color.g, m_back.color.b,0);
        
            m_text.text = profileName;
            m_toggle.interactable = true;
            // The display name is compared with CurrentProfileID, so slot names serve as profile
            // IDs.
            if (profileName== Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileID)
            {
                m_toggle.isOn = true ;
                m_back.color = new Color(m_back.color.r, m_back.color.g, m_back.color.b, 255);
            }


        }

        public void OnChangeToggle()
        {
            m_back.gameObject.SetActive(true);
            // Only switching on notifies the event holder; switching off just dims the text and
            // hides the background.
            if (m_toggle.isOn)
            {
                m_text.color = m_colorOn;
                m_back.color = new Color(m_back.color.r, m_back.color.g, m_back.color.b, 255);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSelectProfile(m_text.text); 
            }
            else
            {
                m_text.color = m_colorOff;
                m_back.color = new Color(m_back.color.r, m_back.color.g, m_back.color.b, 0);
            }

        }

        /// <summary>
        /// Turns the toggle off and hides the background. Unlike Initialize, it leaves the toggle
        /// interactable and keeps its group.
        /// </summary>
        public void RefreshState()
        {
            m_toggle.isOn = false;
            m_text.text = string.Empty;
            m_back.gameObject.SetActive(false);
        }

    }
}
