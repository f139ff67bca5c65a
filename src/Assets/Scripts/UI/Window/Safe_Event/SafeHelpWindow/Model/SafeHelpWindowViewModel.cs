/*
 * Serializable inspector references for the help window's texts and button, exposed read-only,
 * plus a ThisWindow slot filled at runtime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.Safe_Event.SafeHelpWindow.Model
{
    [Serializable]
    public class SafeHelpWindowViewModel : ISafeHelpWindowViewModel
    {
        [Header("Text Components")]
        [SerializeField]
        private TextMeshProUGUI m_mainBodyText;
        [SerializeField]
        private TextMeshProUGUI m_multiplierText;
        [Header("Button Components")]
        [SerializeField]
        private Button m_tapToContinueButton;

        /// <summary>
        /// This is an auto-property, so Unity does not serialize it and it stays null until code
        /// assigns it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        public TextMeshProUGUI MainBodyText => m_mainBodyText;     
        public TextMeshProUGUI MultiplierText => m_multiplierText;
        public Button TapToContinueButton => m_tapToContinueButton;
    }
}
