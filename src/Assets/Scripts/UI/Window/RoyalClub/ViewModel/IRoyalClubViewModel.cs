/*
 * Exposes the royal club window's close button, avatar image, a DragonSafePercentCount text, old
 * and new energy count texts and three purchase offers. The first and second offers each have a
 * button with price, currency and crown reward texts, while the subscription offer has price and
 * currency texts only.
 */
namespace Assets.Scripts.UI.Window.RoyalClub.ViewModel
{
    using global::System.Collections.Generic;
    using TMPro;
    using UnityEngine.UI;
    using Assets.Scripts.UI.Window.RoyalClub.Element;

    public interface IRoyalClubViewModel :IViewModel
    {
        Button CloseButton{ get; }
        Image AvatarImage { get; }
        TextMeshProUGUI DragonSafePercentCount { get; }
        TextMeshProUGUI OldEnergyCountText { get; }
        TextMeshProUGUI NewEnergyCountText { get; }
        Button FirstOfferButton { get; }
        TextMeshProUGUI FirstOfferPriceText { get; }
        TextMeshProUGUI FirstOfferCurrencyText { get; }
        TextMeshProUGUI FirstOfferCrownRewardText { get; }
        Button SecondOfferButton { get; }
        TextMeshProUGUI SecondOfferPriceText { get; }
        TextMeshProUGUI SecondOfferCurrencyText { get; }
        TextMeshProUGUI SecondOfferCrownRewardText { get; }
        Button SubscriptionOfferButton { get; }
        TextMeshProUGUI SubscriptionOfferPriceText { get; }
        TextMeshProUGUI SubscriptionOfferCurrencyText { get; }

        /// <summary>
        /// These fourteen buttons and the two below give one button per RoyalClubTipType value;
        /// FreeFrezeAndHintTipButton is spelled as it stands.
        /// </summary>
        Button FreeSafeTipButton { get; }
        Button FreeStartTipButton { get; }
        Button FreeFrezeAndHintTipButton { get; }
        Button FreeSpinTipButton { get; }
        Button RoyalFrameTipButton { get; }
        Button MoreLootTipButton { get; }
        Button CloudOffersTipButton { get; }
        Button AdFreeTipButton { get; }
        Button FreeEnergyTipButton { get; }
        Button FreeBoostersTipButton { get; }
        Button FreeCrystalsTipButton { get; }
        Button PurchaseFirstCrownTipButton { get; }
        Button PurchaseSecondCrownTipButton { get; }
        Button PurchaseSubscriptionCrownTipButton { get; }

        Button EnergyPoolIncreaseTipButton { get; }
        Button RoyalClubMainTipButton { get; }

        float TipLifetimeDuration { get; }
        /// <summary>
        /// Tips holds the tip elements as a List of RoyalClubTipsElement, beside
        /// TipLifetimeDuration as a float.
        /// </summary>
        List<RoyalClubTipsElement> Tips { get; }
    }
}
