/*
 * Holds one balloon's configured kind, speed and cooldowns. Its status is the only part that
 * changes, set through ChangeStatus by the recharge controller.
 */
namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.Data
{
    public sealed class MysteryBalloonData
    {
        public MysteryBalloonStatus BalloonStatus { get; private set; }
        public readonly MysteryBalloonType BalloonType;
        /// <summary>
        /// Both durations are in seconds, since the recharge controller passes them to
        /// TimeSpan.FromSeconds. The royal one is used while the royal club offer is subscribed.
        /// </summary>
        public readonly float OfferRechargeDuration;
        public readonly float RoyalOfferRechargeDuration;
        public readonly float BalloonSpeed;

        public MysteryBalloonData(MysteryBalloonStatus balloonStatus, MysteryBalloonType balloonType, float offerRechargeDuration, float royalOfferRechargeDuration, float balloonSpeed)
        {
            BalloonStatus = balloonStatus;
            BalloonType = balloonType;
            OfferRechargeDuration = offerRechargeDuration;
            RoyalOfferRechargeDuration = royalOfferRechargeDuration;
            BalloonSpeed = balloonSpeed;
        }
        
        public void ChangeStatus(MysteryBalloonStatus newStatus)
        {
            BalloonStatus = newStatus;
        }
    }
}
