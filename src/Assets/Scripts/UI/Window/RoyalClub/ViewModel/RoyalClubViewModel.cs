/*
 * Groups the Inspector-assigned UI references of the Royal Club window: common controls and texts,
 * three offers, the tip buttons and the tip elements, plus a tip lifetime value. Because it is a
 * [Serializable] plain class, Unity stores its [SerializeField] fields inside the component that
 * holds it, and the class exposes each field through a read-only property. ThisWindow is the only
 * settable member. The window sets it at injection and then passes the model to its mediator,
 * while the window itself reads the button properties to subscribe click handlers.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Window.RoyalClub.Element;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.RoyalClub.ViewModel
{
    /// <summary>
    /// Without this attribute Unity would neither save nor show the nested fields, and every
    /// reference below would stay unassigned.
    /// </summary>
    [global::System.Serializable]
    public class RoyalClubViewModel : IRoyalClubViewModel
    {
        [Header("Common")]
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Button m_closeTipButton;
        
        [SerializeField] private Image m_avatarImage;
        
        [SerializeField] private TextMeshProUGUI m_dragonSafePercentCount;
        [SerializeField] private TextMeshProUGUI m_oldEnergyCountText;
        [SerializeField] private TextMeshProUGUI m_newEnergyCountText;

        [Header("First Offer")]
        [SerializeField] private Button m_firstOfferButton;
        
        [SerializeField] private TextMeshProUGUI m_firstOfferPriceText;
        [SerializeField] private TextMeshProUGUI m_firstOfferCurrencyText;
        /// <summary>
        /// The first and second offers each show a crown reward. The subscription offer below has
        /// only price and currency texts.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_firstOfferCrownRewardText;
        
        [Header("Second Offer")]
        [SerializeField] private Button m_secondOfferButton;
        
        [SerializeField] private TextMeshProUGUI m_secondOfferPriceText;
        [SerializeField] private TextMeshProUGUI m_secondOfferCurrencyText;
        [SerializeField] private TextMeshProUGUI m_secondOfferCrownRewardText;
        
        [Header("Subscription Offer")]        
        [SerializeField] private Button m_subscriptionOfferButton;
        
        [SerializeField] private TextMeshProUGUI m_subscriptionOfferPriceText;
        [SerializeField] private TextMeshProUGUI m_subscriptionOfferCurrencyText;
        
        [Header("Tips")]
        [SerializeField] private float m_tipLifeTimeDuration = 2.0f;

        [Header("Tip Buttons")]
        [SerializeField] private Button m_freeSafeTipButton;
        [SerializeField] private Button m_freeStartTipButton;
        [SerializeField] private Button m_freeFrezeAndHintTipButton;
        [SerializeField] private Button m_freeSpinTipButton;
        [SerializeField] private Button m_royalFrameTipButton;
        [SerializeField] private Button m_moreLootTipButton;
        [SerializeField] private Button m_cloudOffersTipButton;
        [SerializeField] private Button m_adFreeTipButton;
        [SerializeField] private Button m_freeEnergyTipButton;
        [SerializeField] private Button m_freeBoostersTipButton;
        [SerializeField] private Button m_freeCrystalsTipButton;

        /// <summary>
        /// Crown tip buttons, one for each of the three offers.
        /// </summary>
        [SerializeField] private Button m_purchaseFirstCrownTipButton;
        [SerializeField] private Button m_purchaseSecondCrownTipButton;
        [SerializeField] private Button m_purchaseSubscriptionCrownTipButton;

        [SerializeField] private Button m_energyPoolIncreaseTipButton;
        [SerializeField] private Button m_royalClubMainTipButton;
        
        /// <summary>
        /// Filled in the Inspector; no count or order is enforced here.
        /// </summary>
        [SerializeField] private List<RoyalClubTipsElement> m_tips;
        
        /// <summary>
        /// Not serialized, since it is an auto-property without SerializeField; it stays null until
        /// the window's Construct sets it.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }
        
        /// <summary>
        /// These properties return the serialized references unchanged and with no null check, so
        /// an unassigned button only shows up when the window subscribes to it.
        /// </summary>
        public Button CloseButton => m_closeButton;
        public Button CloseTipButton => m_closeTipButton;
        public Image AvatarImage => m_avatarImage;
        public TextMeshProUGUI DragonSafePercentCount => m_dragonSafePercentCount;
        public TextMeshProUGUI OldEnergyCountText => m_oldEnergyCountText;
        public TextMeshProUGUI NewEnergyCountText => m_newEnergyCountText;
        
        public Button FirstOfferButton => m_firstOfferButton;
        public TextMeshProUGUI FirstOfferPriceText => m_firstOfferPriceText;
        public TextMeshProUGUI FirstOfferCurrencyText => m_firstOfferCurrencyText;
        public TextMeshProUGUI FirstOfferCrownRewardText => m_firstOfferCrownRewardText;

        public Button SecondOfferButton => m_secondOfferButton;
        public TextMeshProUGUI SecondOfferPriceText => m_secondOfferPriceText;
        public TextMeshProUGUI SecondOfferCurrencyText => m_secondOfferCurrencyText;
        public TextMeshProUGUI SecondOfferCrownRewardText => m_secondOfferCrownRewardText;

        public Button SubscriptionOfferButton => m_subscriptionOfferButton;
        public TextMeshProUGUI SubscriptionOfferPriceText => m_subscriptionOfferPriceText;
        public TextMeshProUGUI SubscriptionOfferCurrencyText => m_subscriptionOfferCurrencyText;

        public Button FreeSafeTipButton => m_freeSafeTipButton;
        public Button FreeStartTipButton => m_freeStartTipButton;
        public Button FreeFrezeAndHintTipButton => m_freeFrezeAndHintTipButton;
        public Button FreeSpinTipButton => m_freeSpinTipButton;
        public Button RoyalFrameTipButton => m_royalFrameTipButton;
        public Button MoreLootTipButton => m_moreLootTipButton;
        public Button CloudOffersTipButton => m_cloudOffersTipButton;
        public Button AdFreeTipButton => m_adFreeTipButton;
        public Button FreeEnergyTipButton => m_freeEnergyTipButton;
        public Button FreeBoostersTipButton => m_freeBoostersTipButton;
        public Button FreeCrystalsTipButton => m_freeCrystalsTipButton;
        
        public Button PurchaseFirstCrownTipButton => m_purchaseFirstCrownTipButton;
        public Button PurchaseSecondCrownTipButton => m_purchaseSecondCrownTipButton;
        public Button PurchaseSubscriptionCrownTipButton => m_purchaseSubscriptionCrownTipButton;
        
        public Button EnergyPoolIncreaseTipButton => m_energyPoolIncreaseTipButton;
        public Button RoyalClubMainTipButton => m_royalClubMainTipButton;

        /// <summary>
        /// Exposes the serialized tip lifetime read-only; nothing in this class fixes its unit.
        /// </summary>
        public float TipLifetimeDuration => m_tipLifeTimeDuration;
        /// <summary>
        /// Returns the serialized list itself, not a copy, so a caller that adds or removes
        /// elements changes the model's list.
        /// </summary>
        public List<RoyalClubTipsElement> Tips => m_tips;
    }
}
