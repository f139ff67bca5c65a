/*
 * Serializable holder for the core-loop window's inspector-assigned close button, plus a window
 * reference assigned at runtime.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_CoreloopWindow.Models
{
    [Serializable]
    public class CupsCoreloopWindowViewModel : ICupsCoreloopWindowViewModel
    {
        [SerializeField] private Button m_closeWindowButton;
        public BaseWindow ThisWindow { get; set; }
        public Button CloseWindowButton => m_closeWindowButton;
    }
}
