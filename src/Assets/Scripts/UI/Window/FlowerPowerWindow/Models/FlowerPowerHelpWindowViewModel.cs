/*
 * Serializable holder of the inspector-assigned close button, plus the window reference that
 * FlowerPowerHelpWindow.Construct fills in.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Models
{
    [Serializable]
    public class FlowerPowerHelpWindowViewModel : IFlowerPowerHelpWindowViewModel
    {
        [SerializeField] private Button m_closeButton;
        
        public BaseWindow ThisWindow { get; set; }
        public Button CloseButton => m_closeButton;
    }
}
