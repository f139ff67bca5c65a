/*
 * Serializable inspector references for the wide confirm window: header and message labels,
 * confirm and cancel buttons, and a settable link to the owning window, which the mediator passes
 * when closing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Models
{
    [Serializable]
    public class ConfirmMessageWideWindowViewModel : IConfirmMessageWideWindowViewModel
    {
        [SerializeField] private TextMeshProUGUI m_headerText = null;
        [SerializeField] private TextMeshProUGUI m_messageText = null;
        [SerializeField] private Button m_confirmButton = null;
        [SerializeField] private Button m_cancelButton = null;

        public BaseWindow ThisWindow { get; set; }

        public TextMeshProUGUI HeaderText => m_headerText;
        public TextMeshProUGUI MessageText => m_messageText;
        public Button ConfirmButton => m_confirmButton;
        public Button CancelButton => m_cancelButton;
    }
}
