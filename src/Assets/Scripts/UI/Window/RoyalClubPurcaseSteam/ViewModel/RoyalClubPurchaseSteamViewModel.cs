/*
 * Serializable view model of the purchase confirmation window. The mediator writes the crystal
 * count into the reward text and drives the animator, and the window listens on the tap button.
 * ThisWindow is filled in by the window's Construct.
 */
using System;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.RoyalClubPurcaseSteam.ViewModel
{
    [Serializable]
    public sealed class RoyalClubPurchaseSteamViewModel : IRoyalClubPurchaseSteamViewModel
    {
        [SerializeField] 
        private TextMeshProUGUI m_crystalRewardText;
        
        [SerializeField]
        private TapToContinueAnimatorController m_tapToContinueAnimator;
        
        [SerializeField]
        private Button m_tapToButton;
        
        public BaseWindow ThisWindow { get; set; }

        public TextMeshProUGUI CrystalRewardText => m_crystalRewardText;
        
        public TapToContinueAnimatorController TapToContinueAnimator => m_tapToContinueAnimator;
        
        public Button TapToButton => m_tapToButton;
    }
}
