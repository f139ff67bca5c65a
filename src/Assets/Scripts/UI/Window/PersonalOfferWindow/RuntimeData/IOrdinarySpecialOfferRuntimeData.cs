/*
 * Carries one OfferModel and a no-argument callback; ISpecialEventOfferRuntimeData holds a list of
 * offers instead.
 */
using System;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData
{
    public interface IOrdinarySpecialOfferRuntimeData : IDataModel
    {
        OfferModel OfferModel { get; set; }
        
        Action OnWindowCloseAction { get; set; }
    }
}
