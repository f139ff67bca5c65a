/*
 * Looks up the bundle model for a given product id.
 */
using Assets.Scripts.System.Tools.BundlePurchase.Model;
using Assets.Scripts.System.Tools.Purchasing;

namespace Assets.Scripts.System.Tools.BundlePurchase.Storage
{
    public interface IPurchaseBundleStorage
    {
        IPurchaseBundleModel GetBundleModelByID(ProductID productID);
    }
}
