/*
 * Serializable reference bag that gives the test mediator a close button, an OK button backed by
 * the m_Play field, and a text label.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.WindowStruct.ModelsView.TestWindow
{
    [Serializable]
    public class TestWindowViewModel : ITestWindowViewModel
    {
        [SerializeField] private Button m_close;
        [SerializeField] private Button m_Play;
        [SerializeField] private TextMeshProUGUI m_text;

        public Button CloseButton => m_close;

        public Button OkButton => m_Play;

        public TextMeshProUGUI Text => m_text;

        public BaseWindow ThisWindow { get; }
    }
}
