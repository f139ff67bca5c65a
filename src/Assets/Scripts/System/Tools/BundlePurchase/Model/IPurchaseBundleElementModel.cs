/*
 * One bundle entry: the reward type and how many of it.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.BundlePurchase.Model
{
    public interface IPurchaseBundleElementModel
    {
        ItemRewardType ItemType { get; }
        int ElementCountValue { get; }
    }
}
