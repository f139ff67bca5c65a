/*
 * Local-storage record of one level's results and attempt data, fetched per level number through
 * GameState.Level(num), with a {0} slot in every key template.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class LevelState : LocalDataState
    {
        private const string LEVEL_COMPLETE_PLACE = "lcomplete_place_{0}";
        private const string LEVEL_COMPLETE_SCORE = "lcomplete_score_{0}";
        private const string LEVEL_COMPLETE_STARS = "lcomplete_stars_{0}";
        private const string PREVIOUS_LEVEL_STARS = "lcomplete_previous_stars_{0}";
        private const string LEVEL_COMPLETE_SEASON = "lcomplete_SEASON_{0}";
        private const string LEVEL_COMPLETE_TIME_LEFT = "lcomplete_timeLeft_{0}";
        private const string TRY_COUNT = "level_try_count_{0}";
        private const string HAS_ACCEPTED_FREE_STAR_ADS = "has_accepted_free_star_ADS_{0}";

        public DataAccessor<int> Place;
        public DataAccessor<float> Score;
        public DataAccessor<int> Stars;
        public DataAccessor<int> PreviousStars;
        public DataAccessor<int> TryCount;
        public DataAccessor<int> Season;
        public DataAccessor<float> TimeLeft;
        public DataAccessor<int> HasAcceptedFreeStarADS;
        
        /// <summary>
        /// LevelState is the only state shown that overrides SaveToCloudImmediate, and it returns
        /// true.
        /// </summary>
        public override bool SaveToCloudImmediate => true;

        protected override void InitProperties()
        {
            Place = InitSimple(LEVEL_COMPLETE_PLACE, 0);
            Score = InitSimple(LEVEL_COMPLETE_SCORE, 0.0f);
            Stars = InitSimple(LEVEL_COMPLETE_STARS, 0);
            PreviousStars = InitSimple(PREVIOUS_LEVEL_STARS, 0);
            // Not every default here is zero: TryCount and Season start at 1 and TimeLeft at
            // -1.0f, so for these three an unwritten value differs from a stored 0.
            TryCount = InitSimple(TRY_COUNT, 1);
            Season = InitSimple(LEVEL_COMPLETE_SEASON, 1);
            TimeLeft = InitSimple(LEVEL_COMPLETE_TIME_LEFT, -1.0f);
            HasAcceptedFreeStarADS = InitSimple(HAS_ACCEPTED_FREE_STAR_ADS, 0);
        }
    }
}
