/*
 * Describes the view references an ordinary special offer window needs: close and buy buttons,
 * price, currency and discount labels, a holder for offer plates, a plate prefab, a NoAdsBadge and
 * a countdown timer bar.
 */
namespace Assets.Scripts.UI.Window.PersonalOfferWindow.ViewModel
{
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;

    public interface IOrdinarySpecialOfferViewModel : IViewModel
    {
        Button CloseWindowButton { get; }
        Button BuyButton { get; }
        TextMeshProUGUI ButtonPriceText { get; }
        TextMeshProUGUI ButtonCurrencyText { get; }
        TextMeshProUGUI DiscountLabelText { get; }
        Transform OfferHolder { get; }
        TextMeshProUGUI TimeCountText { get; }
        RectTransform ProgressRect { get; }
        /// <summary>
        /// These three timer bar images pair with the red and orange sprite sets below, each set
        /// giving one sprite for the line, finish and start parts.
        /// </summary>
        Image TimeLineSpecial { get; }
        Image TimeFinishLineSpecial { get; }
        Image TimeStartLineSpecial { get; }
        Sprite TimeRedLineSpecial { get; }
        Sprite TimeRedFinishLineSpecial { get; }
        Sprite TimeRedStartLineSpecial { get; }
        Sprite TimeOrangeLineSpecial { get; }
        Sprite TimeOrangeFinishLineSpecial { get; }
        Sprite TimeOrangeStartLineSpecial { get; }
        OrdinaryOfferElement OfferPlatePrefab { get; }
        GameObject NoAdsBadge { get; }
    }
}
