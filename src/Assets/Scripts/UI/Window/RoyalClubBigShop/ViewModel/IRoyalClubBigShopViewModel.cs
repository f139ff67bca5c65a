/*
 * Lists the royal club big shop view: core loop and close buttons, a free offer, five crown offers
 * and a subscription offer.
 */
namespace Assets.Scripts.UI.Window.RoyalClubBigShop.ViewModel
{
    using TMPro;
    using UnityEngine;
    using UnityEngine.UI;

    public interface IRoyalClubBigShopViewModel : IViewModel
    {
        Button CoreLoopButton { get; }
        Button CloseButton { get; }

        /// <summary>
        /// The free offer has a button and crown count text but no price or currency texts.
        /// </summary>
        GameObject FreeOfferObject { get; }
        Button FreeOfferButton { get; }
        TextMeshProUGUI FreeOfferCrownsText { get; }

        /// <summary>
        /// Each paid crown offer repeats one group: a button, crown count text, price and currency
        /// texts, and a NoAdsBadge object. Only the free and 3-crown offers also expose a
        /// GameObject for the whole offer, so keep a new offer's members in the same group.
        /// </summary>
        GameObject The3OfferObject { get; }
        Button The3CrownsOfferButton { get; }
        TextMeshProUGUI The3OfferCrownsText { get; }
        TextMeshProUGUI The3CrownsPriceText { get; }
        TextMeshProUGUI The3CrownsCurrencyText { get; }
        GameObject The3OfferNoAdsBadge { get; }

        Button The15CrownsOfferButton { get; }
        TextMeshProUGUI The15OfferCrownsText { get; }
        TextMeshProUGUI The15CrownsPriceText { get; }
        TextMeshProUGUI The15CrownsCurrencyText { get; }
        GameObject The15OfferNoAdsBadge { get; }

        Button The30CrownsOfferButton { get; }
        TextMeshProUGUI The30OfferCrownsText { get; }
        TextMeshProUGUI The30CrownsPriceText { get; }
        TextMeshProUGUI The30CrownsCurrencyText { get; }
        GameObject The30OfferNoAdsBadge { get; }

        Button The50CrownsOfferButton { get; }
        TextMeshProUGUI The50OfferCrownsText { get; }
        TextMeshProUGUI The50CrownsPriceText { get; }
        TextMeshProUGUI The50CrownsCurrencyText { get; }
        GameObject The50OfferNoAdsBadge { get; }

        Button The100CrownsOfferButton { get; }
        TextMeshProUGUI The100OfferCrownsText { get; }
        TextMeshProUGUI The100CrownsPriceText { get; }
        TextMeshProUGUI The100CrownsCurrencyText { get; }
        GameObject The100OfferNoAdsBadge { get; }
        /// <summary>
        /// The subscription offer has a button, price, currency and badge but no crown count text.
        /// </summary>
        Button SubscriptionOfferButton { get; }
        TextMeshProUGUI SubscriptionPriceText { get; }
        TextMeshProUGUI SubscriptionCurrencyText { get; }
        GameObject SubscriptionOfferNoAdsBadge { get; }
    }

}
