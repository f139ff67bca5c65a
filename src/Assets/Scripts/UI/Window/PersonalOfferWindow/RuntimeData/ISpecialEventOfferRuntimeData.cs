/*
 * Carries a list of OfferModel entries and a callback under the same property name as
 * IOrdinarySpecialOfferRuntimeData.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData
{
    public interface ISpecialEventOfferRuntimeData : IDataModel
    {
        List<OfferModel> OfferModels { get; set; }
        
        Action OnWindowCloseAction { get; set; }
    }
}
