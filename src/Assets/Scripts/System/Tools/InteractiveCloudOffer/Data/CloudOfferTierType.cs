/*
 * Three offer tiers, with underlying values 0 to 2 in declaration order.
 */
namespace Assets.Scripts.System.Tools.InteractiveCloudOffer.Data
{
    public enum CloudOfferTierType
    {
        FirstTier,
        SecondTier,
        ThirdTier
    }
}
