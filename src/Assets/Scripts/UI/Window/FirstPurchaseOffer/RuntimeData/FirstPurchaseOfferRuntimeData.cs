/*
 * Mutable settings read by the offer mediator. They hold the layout type, a close action that is
 * run and cleared on close, and the from-shop footer flag.
 */
using Assets.Scripts.UI.Window.FirstPurchaseOffer.Data;
using System;

namespace Assets.Scripts.UI.Window.FirstPurchaseOffer.RuntimeData
{
    public class FirstPurchaseOfferRuntimeData : IFirstPurchaseOfferRuntimeData
    {
        public FirstPurchaseOfferShowType ShowType { get; set; }
        public Action OnCloseWindowAction { get; set; }
        public Boolean IsOpenedFromShop { get; set; }
    }
}
