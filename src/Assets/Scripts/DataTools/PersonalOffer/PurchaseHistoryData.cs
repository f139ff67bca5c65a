/*
 * Serializable wrapper around a list of purchase history elements.
 */
using System;
using System.Collections.Generic;

namespace Assets.Scripts.DataTools.PersonalOffer
{
    [Serializable]
    public class PurchaseHistoryData
    {
        public List<PurchaseHistoryElement> Purchases;
    }
}
