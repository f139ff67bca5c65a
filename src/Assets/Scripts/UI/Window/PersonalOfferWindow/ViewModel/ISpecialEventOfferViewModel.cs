/*
 * Lists the view references for a special event offer window: left and right holders for offer
 * plates, a close button, and the same countdown text, progress rect and coloured timer bar parts
 * as the ordinary offer view.
 */
namespace Assets.Scripts.UI.Window.PersonalOfferWindow.ViewModel
{
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;

    public interface ISpecialEventOfferViewModel : IViewModel
    {
        Transform LeftOfferHolder { get; }
        Transform RightOfferHolder { get; }
        Button CloseWindowButton { get; }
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
        /// <summary>
        /// Plates here use PersonalOfferElement, not the OrdinaryOfferElement of the ordinary offer
        /// view.
        /// </summary>
        PersonalOfferElement OfferPlatePrefab { get; }
    }
}
