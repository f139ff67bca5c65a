/*
 * Exposes the inspector-assigned install button and the owning window reference that the window
 * sets during construction.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.AutoUpdateWindow.WarningWindow.ViewModel
{
    [Serializable]
    public class AutoUpdateWarningViewModel : IAutoUpdateWarningViewModel
    {
        [SerializeField] private Button m_installButton;
        public Button InstallButton => m_installButton;
        public BaseWindow ThisWindow { get; set; }
    }
}
