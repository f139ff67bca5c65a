/*
 * Holds several offers and an optional close callback. The list starts empty rather than null, so
 * callers can add offers to it directly.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData
{
    public class SpecialEventOfferRuntimeData : ISpecialEventOfferRuntimeData
    {
        public List<OfferModel> OfferModels { get; set; } = new List<OfferModel>();
        
        public Action OnWindowCloseAction { get; set; }
    }
}
