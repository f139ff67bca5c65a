/*
 * Serializable container of the royal club window's inspector references: buttons, the avatar
 * image, price and bonus texts, tip elements, and the duration passed when a tip is shown. Each
 * public property only reads its matching serialized field, so the scene setup supplies these
 * values. Only ThisWindow is set at runtime.
 */
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.RoyalClub.Element;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.OldRoyalClub.ViewModel
{
    [Serializable]
    public class OldRoyalClubViewModel : IOldRoyalClubViewModel, IViewModel
    {
        /// <summary>
        /// Set by the window's Construct; the mediator passes it on when closing the window.
        /// </summary>
        public BaseWindow ThisWindow { get; set; }

        public Button BuyButton => m_buyButton;
        public Button CloseTipButton => m_closeTipButton;
        public Button CloseButton => m_closeButton;
        public Image AvatarImage => m_avatarImage;
        public TextMeshProUGUI PriceText => m_priceText;
        public TextMeshProUGUI PriceCurrencyText => m_priceCurrencyText;
        public TextMeshProUGUI BonusPercentText => m_bonusPercentText;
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
        /// <summary>
        /// Passed to every ShowTip call; the value is 2 unless the inspector overrides it.
        /// </summary>
        public float TipLifetimeDuration => m_tipLifeTimeDuration;
        public List<RoyalClubTipsElement> Tips => m_tips;

        [SerializeField] private Button m_buyButton;
        [SerializeField] private Button m_closeTipButton;
        [SerializeField] private Button m_closeButton;
        [SerializeField] private Image m_avatarImage;
        [SerializeField] private TextMeshProUGUI m_priceText;
        [SerializeField] private TextMeshProUGUI m_priceCurrencyText;
        [SerializeField] private TextMeshProUGUI m_bonusPercentText;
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
        [Header("Tips")]
        [SerializeField] private float m_tipLifeTimeDuration = 2f;
        /// <summary>
        /// Each entry's TipType must be unique, because the mediator adds entries to a dictionary,
        /// and every type a tip button opens must appear here or its click throws.
        /// </summary>
        [SerializeField] private List<RoyalClubTipsElement> m_tips;
    }
}
