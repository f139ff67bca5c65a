/*
 * Inspector-set references for the goodie bags main window: close, confirm and help buttons and
 * the timer text, each defaulting to null and exposed read-only. ThisWindow is set in code by
 * GoodieBagsMainWindow.Construct, so the mediator closes the right window.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Models
{
    [Serializable]
    public class GoodieBagsMainWindowViewModel : IGoodieBagsMainWindowViewModel
    {
        [Header("Window Content")]
        [SerializeField] private Button m_closeButton = null;
        [SerializeField] private Button m_confirmButton = null;
        [SerializeField] private Button m_helpButton = null;
        [SerializeField] private TextMeshProUGUI m_timerText = null;

        public BaseWindow ThisWindow { get; set; }

        public Button CloseButton { get { return m_closeButton; } }
        public Button ConfirmButton { get { return m_confirmButton; } }
        public Button HelpButton { get { return m_helpButton; } }
        public TextMeshProUGUI TimerText { get { return m_timerText; } }
    }
}
