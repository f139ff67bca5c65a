/*
 * Immutable pairing of a product id with the icon GameObject that is registered with NoAdsService.
 */
using Assets.Scripts.System.Tools.Purchasing;
using UnityEngine;

namespace Scripts.System.Tools.NoAds.Data
{
    public struct NoAdsDataPayload
    {
        public readonly ProductID ProductID;
        public readonly GameObject NoAdsIcon;

        public NoAdsDataPayload(ProductID productID, GameObject noAdsIcon)
        {
            ProductID = productID;
            NoAdsIcon = noAdsIcon;
        }
    }
}
