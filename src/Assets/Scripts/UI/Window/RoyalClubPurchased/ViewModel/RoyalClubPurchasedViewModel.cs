/*
 * Serializable view model of the purchased window, with its elements assigned in the inspector.
 * The mediator switches the reward objects on and off to build one of its three layouts, writes
 * the crown count, and drives the tap animator. The window binds the tap button.
 */
using System;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.RoyalClubPurchased.ViewModel
{
    [Serializable]
    public class RoyalClubPurchasedViewModel : IRoyalClubPurchasedViewModel
    {
        [SerializeField] private TapToContinueAnimatorController m_tapToController;
        [SerializeField] private Button m_tapToButton;
        
        /// <summary>
        /// The king is shown for the unlimited and zero-crown layouts and hidden when a crown count
        /// is displayed.
        /// </summary>
        [Header("Decor")]
        [SerializeField] private GameObject m_kingImageObject;
        
        [Header("Reward")]
        [SerializeField] private TextMeshProUGUI m_rewardedCrownCount;
        [SerializeField] private GameObject m_rewardedUnlimImage;
        /// <summary>
        /// The enjoy and welcome texts are always set opposite to each other: enjoy goes with a
        /// positive crown count, welcome with the other two layouts.
        /// </summary>
        [SerializeField] private GameObject m_enjoyRewardTextObject;
        [SerializeField] private GameObject m_welcomeTextObject;
        
        public BaseWindow ThisWindow { get; set; }
        public TapToContinueAnimatorController TapToController => m_tapToController;
        public Button TapToButton => m_tapToButton;
        public GameObject KingImageObject => m_kingImageObject;
        public TextMeshProUGUI RewardedCrownCount => m_rewardedCrownCount;
        public GameObject RewardedUnlimImage => m_rewardedUnlimImage;
        public GameObject EnjoyRewardTextObject => m_enjoyRewardTextObject;
        public GameObject WelcomeTextObject => m_welcomeTextObject;
    }
}
