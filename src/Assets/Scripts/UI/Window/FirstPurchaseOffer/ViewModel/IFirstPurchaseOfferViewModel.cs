using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.FirstPurchaseOffer.ViewModel
{
    /// <summary>
    /// Represents the FirstPurchaseOfferViewModel's behavioral contract.
    /// </summary>
    public interface IFirstPurchaseOfferViewModel : IViewModel
    {
        /// <summary>
        /// Returns the position of a single offer element.
        /// </summary>
        Vector2 SingleElementPosition { get; }
        
        /// <summary>
        /// Returns the position of the left offer element.
        /// </summary>
        Vector2 DoubleElementLeftPosition { get; }
        
        /// <summary>
        /// Returns the position of the right offer element.
        /// </summary>
        Vector2 DoubleElementRightPosition { get; }
        
        /// <summary>
        /// Returns the close button reference of the First Purchase Offer window.
        /// </summary>
        Button CloseButton { get; }
        
        /// <summary>
        /// Returns the object reference containing the
        /// booster offer.
        /// </summary>
        FirstPurchaseOfferElement BoostersOffer { get; }
        
        /// <summary>
        /// Returns the object reference containing the
        /// crystals offer.
        /// </summary>
        FirstPurchaseOfferElement CrystalsOffer { get; }
    }
}
