/*
 * Serializable view model of the subscription offer window, assigned in the inspector. The
 * mediator toggles the headers and bodies by entry type, writes the reward and price texts, and
 * disables the close button during the network check. ThisWindow is the window back-reference that
 * the mediator passes to the event holder to close the window.
 */
using System;
using I2.Loc;
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.RoyalClubSteam.ViewModel
{
    [Serializable]
    public sealed class RoyalClubSteamViewModel : IRoyalClubSteamViewModel
    {
        /// <summary>
        /// Headers are whole GameObjects switched on and off; after Initialize exactly one of them
        /// is active.
        /// </summary>
        [UnityEngine.Header("Text Components")] 
        [UnityEngine.SerializeField] 
        private UnityEngine.GameObject m_headerFirstEntryText;
        [UnityEngine.SerializeField] 
        private UnityEngine.GameObject m_headerResubText;
        /// <summary>
        /// Receives the daily crystal count followed by a slash and the localized day word.
        /// </summary>
        [UnityEngine.SerializeField] 
        private TextMeshProUGUI m_smallCrystalRewardText;
        /// <summary>
        /// Receives the subscribe crystal count as plain text.
        /// </summary>
        [UnityEngine.SerializeField] 
        private TextMeshProUGUI m_bigCrystalRewardText;
        /// <summary>
        /// Receives the offer controller's price string.
        /// </summary>
        [UnityEngine.SerializeField] 
        private TextMeshProUGUI m_purchaseText;
        /// <summary>
        /// The first-purchase body; it is active only for the FirstPurchase entry type, opposite
        /// the resubscribe body.
        /// </summary>
        [UnityEngine.SerializeField] 
        private TextMeshProUGUI m_bodyText;
        [UnityEngine.SerializeField] 
        private TextMeshProUGUI m_resubBodyText;
        
        [UnityEngine.Header("Buttons")] 
        [UnityEngine.SerializeField] 
        private UnityEngine.UI.Button m_closeButton;
        [UnityEngine.SerializeField] 
        private UnityEngine.UI.Button m_purchaseButton;

        public BaseWindow ThisWindow { get; set; }
        public UnityEngine.GameObject HeaderFirstEntryText => m_headerFirstEntryText;
        public UnityEngine.GameObject HeaderReSubText => m_headerResubText;
        public TextMeshProUGUI SmallCrystalRewardText => m_smallCrystalRewardText;
        public TextMeshProUGUI BigCrystalRewardText => m_bigCrystalRewardText;
        public TextMeshProUGUI PurchaseText => m_purchaseText;
        public TextMeshProUGUI BodyText => m_bodyText;
        public TextMeshProUGUI ResubBodyText => m_resubBodyText;
        public Button CloseButton => m_closeButton;
        public Button PurchaseButton => m_purchaseButton;
    }
}
