/*
 * Inspector-set close, confirm and help buttons and the timer label for the main flower window,
 * all exposed read-only. ThisWindow is set at runtime, and the mediator attaches a TimerView to
 * the timer label's object.
 */
using Assets.Scripts.System.Tools;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Models
{
    [Serializable]
    public class FlowerPowerMainWindowViewModel : IFlowerPowerMainWindowViewModel
    {
        #region Window Content Data

        [Header("Window Content")]
        [SerializeField]
        private Button m_closeButton;
        [SerializeField]
        private Button m_confirmButton;
        [SerializeField]
        private Button m_helpButton;

        [SerializeField]
        private TextMeshProUGUI m_timerText;

        #endregion Window Content Data

        public BaseWindow ThisWindow { get; set; }
        public Button CloseButton => m_closeButton;
        public Button ConfirmButton => m_confirmButton;
        public Button HelpButton => m_helpButton;
        public TextMeshProUGUI TimerText => m_timerText;
    }
}
