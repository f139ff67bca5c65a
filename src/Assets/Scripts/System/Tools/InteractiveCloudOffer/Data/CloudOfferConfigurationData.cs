/*
 * Groups cloud-offer settings: two animation timings and, per level type, a list of reward tiers.
 * The fields are readonly, so the dictionary reference is fixed after construction, although its
 * entries and lists can still change.
 */
namespace Assets.Scripts.System.Tools.InteractiveCloudOffer.Data
{
    using global::System.Collections.Generic;

    public sealed class CloudOfferConfigurationData
    {
        public readonly float AfterAnimationPauseDuration;
        public readonly float AnimationSpeedDuration;
        public readonly Dictionary<CloudOfferLevelType, List<CloudOfferTierData>> TierData;

        public CloudOfferConfigurationData(float afterAnimationPauseDuration, float animationSpeedDuration, Dictionary<CloudOfferLevelType, List<CloudOfferTierData>> tierData)
        {
            AfterAnimationPauseDuration = afterAnimationPauseDuration;
            AnimationSpeedDuration = animationSpeedDuration;
            TierData = tierData;
        }
    }
}
