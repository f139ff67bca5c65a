/*
 * Progress state that the progress controller serializes to and from JSON as a whole object.
 */
using System;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    [Serializable]
    public sealed class MysteryBalloonProgressData
    {
        public MysteryBalloonColorType CurrentBalloonColor;
        public MysteryBalloonColorType PreviousBalloonColor = MysteryBalloonColorType.Green;
        public MysteryBalloonSpawnPosition PreviousSpawnPosition;
        /// <summary>
        /// Starts as an empty reward rather than null, so GetPreviousReward on fresh progress
        /// returns an object.
        /// </summary>
        public MysteryBalloonRewardData PreviousReward = new MysteryBalloonRewardData();
        public int CompletedOffersCount;
    }
}
