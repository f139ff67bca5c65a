using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.FirstPurchaseOffer
{
    /// <summary>
    /// Represents the behavioral contract for a single offer element
    /// of the First Purchase Offer window.
    /// </summary>
    internal interface IFirstPurchaseOfferElement
    {
        /// <summary>
        /// Initializes the element for the given offer type.
        /// </summary>
        void Initialize(FirstPurchaseOfferType type, IBaseWindow parentWindow, Action onClose);

        /// <summary>
        /// Handles the clicks on the element's button.
        /// </summary>
        void OnButtonClick(FirstPurchaseOfferType type);

        /// <summary>
        /// Handles the offer timer tick.
        /// </summary>
        void TimerTick(TimeSpan span);

        /// <summary>
        /// Sets up the footer view depending on where the window was opened from.
        /// </summary>
        void SetUpFooterView(bool isOpenedFromShop);
    }
}
