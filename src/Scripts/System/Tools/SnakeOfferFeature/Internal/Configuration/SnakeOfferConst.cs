/*
 * String keys, a claim-type enum and one count shared by the snake offer feature. The class is
 * abstract with a protected constructor, so it is never instantiated and its members are read
 * statically.
 */
namespace Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration
{
    public abstract class SnakeOfferConst
    {
        /// <summary>
        /// Sets whether a reward is claimed for free or after an ad.
        /// SnakePopupPlateElement.SetUpView shows the claim button for Free and the ad button for
        /// Ad.
        /// </summary>
        public enum SnakeOfferClaimType
        {
            Free = 0,
            Ad = 1
        }

        protected SnakeOfferConst()
        {

        }

        public static readonly string SNAKE_SHOWN_KEY = "snake_shown";
        public static readonly string SNAKE_OVER_KEY = "snake_over";
        public static readonly string SNAKE_POPUP_FIRST_SHOWN_KEY = "snake_popup_first_shown";
        public static readonly string SNAKE_START_DATETIME_KEY = "snake_start_datetime";
        public static readonly string SNAKE_GENERATION_COUNT_KEY = "snake_generation_count";
        public static readonly string SNAKE_GROUP_INDEX_KEY = "snake_group_index";
        public static readonly string SNAKE_BUNDLE_INDEX_KEY = "snake_bundle_index_{0}";
        public static readonly string SNAKE_REWARD_INDEX_KEY = "snake_bundle_index";
        /// <summary>
        /// The key holds a {0} slot, so substituting different values gives a separate key for
        /// each.
        /// </summary>
        public static readonly string SNAKE_RANDOM_AVAILABLE_KEY = "snake_random_available_{0}";
        public static readonly string SNAKE_LAST_USED_INDEXES_FOR_GROUP_KEY = "snake_last_used_indexes_{0}";
        public static readonly int SNAKE_EXCLUDE_COUNT = 3;
    }
}
