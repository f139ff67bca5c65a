/*
 * View model for the club offer window: buy, close and close-tip buttons, an avatar image, and
 * price, currency and bonus percent texts. Eleven tip buttons follow, one per benefit, along with
 * a tip lifetime duration and a list of RoyalClubTipsElement tips.
 */
using System.Collections.Generic;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.RoyalClub.Element;
using TMPro;
using UnityEngine.UI;

namespace UI.Window.OldRoyalClub.ViewModel
{
    public interface IOldRoyalClubViewModel : IViewModel
    {
        Button BuyButton { get; }
        Button CloseTipButton { get; }
        Button CloseButton { get; }

        Image AvatarImage { get; }

        TextMeshProUGUI PriceText { get; }
        TextMeshProUGUI PriceCurrencyText { get; }
        TextMeshProUGUI BonusPercentText { get; }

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
	
        float TipLifetimeDuration { get; }
        List<RoyalClubTipsElement> Tips { get; }
    }
}
