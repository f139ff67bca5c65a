/*
 * Serializable holder for the core loop window's close button and tap animator, both assigned in
 * the inspector. It also carries the window back-reference, which the window sets in Construct and
 * the mediator reads when it closes.
 */
using System;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.RoyalClubCoreloop.ViewModel
{
    [Serializable]
    public sealed class RoyalClubCoreLoopViewModel : IRoyalClubCoreLoopViewModel
    {
        [SerializeField]
        private Button m_closeButton;
        
        [SerializeField]
        private TapToContinueAnimatorController m_tapToAnimator;
        
        public BaseWindow ThisWindow { get; set; }
        
        public Button CloseButton => m_closeButton;
        public TapToContinueAnimatorController TapToAnimator => m_tapToAnimator;
    }
}
