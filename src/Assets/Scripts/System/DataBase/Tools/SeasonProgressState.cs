/*
 * Local-storage per-season position with two ints defaulting to 0 under keys that have a {0} slot,
 * fetched by season number through GameState.Season(num), or through CurrentSeason() for the
 * session's season.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class SeasonProgressState : LocalDataState
    {
        private readonly string CURRENT_CHAPTER = "current_map_{0}";
        private readonly string CURRENT_PUZZLE_KEY = "current_chapter_{0}";

        public DataAccessor<int> CurrentChapter;
        public DataAccessor<int> PuzzleKey;

        protected override void InitProperties()
        {
            CurrentChapter = InitSimple(CURRENT_CHAPTER, 0);
            PuzzleKey = InitSimple(CURRENT_PUZZLE_KEY, 0);
        }
    }
}
