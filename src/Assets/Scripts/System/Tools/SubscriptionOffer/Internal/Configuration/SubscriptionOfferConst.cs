/*
 * Tuning values for the subscription offer, and the game-state keys it stores under.
 */
namespace Assets.Scripts.System.Tools.SubscriptionOffer.Internal.Configuration
{
    public class SubscriptionOfferConst
    {
        /// <summary>
        /// Minimum number of completed levels, compared with &gt;=, before the offer is shown.
        /// </summary>
        public static readonly int START_LEVEL = 6;
        public static readonly string CRYSTALS_REWARD_DATETIME_KEY = "subscription_offer_crystals_reward_datetime";
        public static readonly string SUBSCRIBED_ONCE_KEY = "subscription_offer_subscribed_once";
        public static readonly int DAILY_CRYSTALS_COUNT = 2000;
        public static readonly int SUBSCRIBE_CRYSTALS_COUNT = 10000;
        /// <summary>
        /// 1440 minutes is 24 hours between daily crystal rewards.
        /// </summary>
        public static readonly int CRYSTAL_REWARD_COOLDOWN_MINUTES = 1440;
    }
}
