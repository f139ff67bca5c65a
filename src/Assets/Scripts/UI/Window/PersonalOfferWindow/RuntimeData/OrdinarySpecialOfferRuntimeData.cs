/*
 * Holds one offer to show and an optional callback. Whoever opens the ordinary offer window sets
 * both.
 */
using System;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData
{
    public class OrdinarySpecialOfferRuntimeData : IOrdinarySpecialOfferRuntimeData
    {
        public OfferModel OfferModel { get; set; }
        
        public Action OnWindowCloseAction { get; set; }
    }
}
