/*
 * Pairs a cloud-offer tier type with its multiplier; instances cannot change once built and are
 * kept in per-level lists of CloudOfferConfigurationData.
 */
namespace Assets.Scripts.System.Tools.InteractiveCloudOffer.Data
{
    public sealed class CloudOfferTierData
    {
        public readonly CloudOfferTierType TierType;
        public readonly float TierMultiplierValue;

        public CloudOfferTierData(CloudOfferTierType tierType, float tierMultiplierValue)
        {
            TierType = tierType;
            TierMultiplierValue = tierMultiplierValue;
        }
    }
}
