/*
 * Local-storage profile-wide counters: four ints, each defaulting to 0, fetched by
 * GameState.Global without an id, so their keys are plain strings with no {0} slot, unlike the
 * per-item states.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class GlobalState : LocalDataState
    {
        private readonly string CURRENT_PUZZLE_KEY = "current_chapter";
        private readonly string CURRENT_LEVEL = "level_count_complite";
        private readonly string STARS_COUNT = "player_stars_count";
        /// <summary>
        /// This local key is separate from the cloud-backed CrystalsCount.Count key, so the two
        /// values are stored independently.
        /// </summary>
        private readonly string CRYSTALS_COUNT = "player_cristal_count";

        public DataAccessor<int> PuzzleKey;
        public DataAccessor<int> CurrentLevel;
        public DataAccessor<int> StarsCount;
        public DataAccessor<int> CrystalsCount;

        protected override void InitProperties()
        {
            PuzzleKey = InitSimple(CURRENT_PUZZLE_KEY, 0);
            CurrentLevel = InitSimple(CURRENT_LEVEL, 0);
            StarsCount = InitSimple(STARS_COUNT, 0);
            CrystalsCount = InitSimple(CRYSTALS_COUNT, 0);
        }
    }
}
