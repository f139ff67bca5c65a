/*
 * Holds the mystery balloon offer settings read from an XML file; the handler loads it once during
 * Initialize and passes the same instance to the reward, recharge and availability controllers.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    public sealed class MysteryBalloonConfigurationData
    {
        public readonly bool IsOfferAvailable;
        public readonly int AvailableAfterLevelIndexReal;
        public readonly MysteryBalloonRewardData FirstGuaranteedReward;
        
        /// <summary>
        /// The handler scans this for the first entry whose type matches the active balloon to get
        /// its speed; a type with no entry gets a speed of 0.
        /// </summary>
        public readonly IReadOnlyList<MysteryBalloonData> AvailableBalloons;
        public readonly IReadOnlyList<MysteryBalloonRewardData> MysteryBalloonRewardsData;
        
        public MysteryBalloonConfigurationData(bool isOfferAvailable, int availableAfterLevelIndexReal, 
            IReadOnlyList<MysteryBalloonData> availableBalloons, IReadOnlyList<MysteryBalloonRewardData> mysteryBalloonRewardsData, 
            MysteryBalloonRewardData firstGuaranteedReward)
        {
            IsOfferAvailable = isOfferAvailable;
            AvailableAfterLevelIndexReal = availableAfterLevelIndexReal;
            AvailableBalloons = availableBalloons;
            MysteryBalloonRewardsData = mysteryBalloonRewardsData;
            FirstGuaranteedReward = firstGuaranteedReward;
        }
    }
}
