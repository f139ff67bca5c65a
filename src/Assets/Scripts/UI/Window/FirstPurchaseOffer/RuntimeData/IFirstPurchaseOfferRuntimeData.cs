/*
 * Carries a FirstPurchaseOfferShowType value, a no-argument callback and a System.Boolean flag,
 * each with its own setter.
 */
using Assets.Scripts.UI.Window.FirstPurchaseOffer.Data;
using System;

namespace Assets.Scripts.UI.Window.FirstPurchaseOffer.RuntimeData
{
    public interface IFirstPurchaseOfferRuntimeData : IDataModel
    {
        FirstPurchaseOfferShowType ShowType { get; set; }
        Action OnCloseWindowAction { get; set; }
        Boolean IsOpenedFromShop { get; set; }
    }
}
