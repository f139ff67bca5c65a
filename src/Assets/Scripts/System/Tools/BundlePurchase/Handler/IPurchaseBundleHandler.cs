/*
 * Applies a bought bundle by product id; isTestMode defaults to false.
 */
using Assets.Scripts.System.Tools.Purchasing;

namespace Assets.Scripts.System.Tools.BundlePurchase.Handler
{
    public interface IPurchaseBundleHandler
    {
        void ApplyBundlePurchase(ProductID productID, bool isTestMode = false);
    }
}
