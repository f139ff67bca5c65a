/*
 * An immutable pair of a reward item type and its count, forming one entry of a purchase bundle.
 * ToString produces the form written into the purchase log.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.BundlePurchase.Model
{
    public class PurchaseBundleElementModel : IPurchaseBundleElementModel
    {
        public ItemRewardType ItemType { get; }
        
        public int ElementCountValue { get; }

        public PurchaseBundleElementModel(ItemRewardType itemType, int elementCount)
        {
            ItemType = itemType;
            ElementCountValue = elementCount;
        }

        public override string ToString()
        {
            return $"{{ ==> Reward Type: {ItemType}; ====== Reward Count: {ElementCountValue}; <== }}";
        }
    }
}
