/*
 * Serializable wrapper around a list of offer models; the list is null until set.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;

namespace Assets.Scripts.DataTools.PersonalOffer
{
    [Serializable]
    public class OfferModelData
    {
        public List<OfferModel> Offers;
    }
}
