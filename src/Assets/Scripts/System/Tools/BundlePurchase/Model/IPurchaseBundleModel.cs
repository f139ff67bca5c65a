/*
 * A bundle: its product id and a list of concrete PurchaseBundleElementModel entries.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.Purchasing;

namespace Assets.Scripts.System.Tools.BundlePurchase.Model
{
    public interface IPurchaseBundleModel
    {
        ProductID ProductID { get; }
        List<PurchaseBundleElementModel> BundleElementModels { get; }
    }
}
