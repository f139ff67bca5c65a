/*
 * An immutable pairing of a ProductID with the reward elements it grants. The list reference is
 * kept exactly as passed in, so later changes to that list show through BundleElementModels.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.Purchasing;

namespace Assets.Scripts.System.Tools.BundlePurchase.Model
{
    public class PurchaseBundleModel : IPurchaseBundleModel
    {
        public ProductID ProductID { get; }
        public List<PurchaseBundleElementModel> BundleElementModels { get; }

        public PurchaseBundleModel(ProductID productID, List<PurchaseBundleElementModel> bundleElementModels)
        {
            ProductID = productID;
            BundleElementModels = bundleElementModels;
        }
    }
}
