/*
 * Serializable view model that exposes the message window's OK button and its header, message and
 * button-label text components. ThisWindow is set by the window at runtime.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace Assets.Scripts.UI.Window.MessageWindow.Models
{
    [global::System.Serializable]
    public class MessageWindowViewModel : IMessageWindowViewModel
    {
        public BaseWindow ThisWindow { get; set; }

        [SerializeField]
        private Button m_okButton;

        [SerializeField]
        private TextMeshProUGUI m_header;

        [SerializeField]
        private TextMeshProUGUI m_message;

        [SerializeField]
        private TextMeshProUGUI m_button;

        public Button OkButton => m_okButton;

        public TextMeshProUGUI Header => m_header;

        public TextMeshProUGUI Message => m_message;

        /// <summary>
        /// Button here is the label's TextMeshProUGUI, not a UnityEngine.UI.Button.
        /// </summary>
        public TextMeshProUGUI Button => m_button;
    }
}
