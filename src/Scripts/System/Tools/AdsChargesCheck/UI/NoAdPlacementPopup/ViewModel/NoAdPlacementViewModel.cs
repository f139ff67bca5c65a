/*
 * Serializable holder for the popup's close and refresh buttons, assigned in the inspector, plus
 * the owning window, which the popup sets when it is injected.
 */
using System;
using Assets.Scripts.UI.Window;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup.ViewModel
{
    [Serializable]
    public sealed class NoAdPlacementViewModel : INoAdPlacementViewModel, IViewModel
    {
        [SerializeField]
        private Button m_closeButton;
        
        [SerializeField]
        private Button m_refreshButton;
        
        public BaseWindow ThisWindow { get; set; }
        
        public Button CloseButton => m_closeButton;
        public Button RefreshButton => m_refreshButton;
    }
}
