/*
 * How a reward was obtained: purchased, rewarded, or increased purchase.
 */
namespace Assets.Scripts.System.Application
{
    public enum RewardClaimType
    {
        Purchased = 0,
        Rewarded = 1,
        IncreasedPurchase = 2
    }
}
