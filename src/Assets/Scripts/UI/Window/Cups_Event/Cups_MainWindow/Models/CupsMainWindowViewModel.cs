/*
 * Holds the Inspector-assigned timer text and the confirm and close buttons for the cups main
 * window; the mediator reads these and uses ThisWindow, which is set in code, when closing.
 */
using Assets.Scripts.System.Tools;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.Models
{
    [Serializable]
    public class CupsMainWindowViewModel : ICupsMainWindowViewModel
    {
        [Header("Window Components")]
        [SerializeField] private TextMeshProUGUI m_timerText;
        [SerializeField] private Button m_confirmButton;
        [SerializeField] private Button m_closeButton;

        public BaseWindow ThisWindow { get; set; }

        public TextMeshProUGUI TimerText => m_timerText;
        public Button ConfirmButton => m_confirmButton;
        public Button CloseButton => m_closeButton;
    }
}
