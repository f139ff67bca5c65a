/*
 * View-model contract for the beginner offer window. It exposes close and purchase buttons, the
 * offer data models, and crystal, price, discount and time texts. It gives a progress
 * RectTransform with its maximum value and a no-ads badge object. Three timeline Images each have
 * a red and an orange Sprite variant, because an Image displays whichever Sprite it is given.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BeginnerOffer.ViewModel
{
    public interface IBeginnerOfferViewModel : IViewModel
    {
        float MaxProgressValue { get; }
        Button CloseWindowButton { get; }
        List<Button> PurchaseOfferButtons { get; }
        List<BeginnerOfferDataModel> OfferModels { get; }
        TextMeshProUGUI CrystalCountText { get; }
        TextMeshProUGUI NewOfferPriceText { get; }
        TextMeshProUGUI OfferDiscountText { get; }
        TextMeshProUGUI OfferFullPriceText { get; }
        TextMeshProUGUI TimeCountText { get; }
        RectTransform ProgressRect { get; }
        Image TimeLineSpecial { get; }
        Image TimeFinishLineSpecial { get; }
        Image TimeStartLineSpecial { get; }
        Sprite TimeRedLineSpecial { get; }
        Sprite TimeRedFinishLineSpecial { get; }
        Sprite TimeRedStartLineSpecial { get; }
        Sprite TimeOrangeLineSpecial { get; }
        Sprite TimeOrangeFinishLineSpecial { get; }
        Sprite TimeOrangeStartLineSpecial { get; }
        GameObject NoAdsBadge { get; }
    }
}
