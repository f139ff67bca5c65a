/*
 * Local-storage slot for a single string under one fixed key, default empty, reached through
 * GameState.MysteryBalloonOfferProgressState.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class MysteryBalloonOfferProgressState : LocalDataState
    {
        private const string PROGRESS_KEY = "mystery_balloon_progress";

        public DataAccessor<string> DataJson;

        protected override void InitProperties()
        {
            DataJson = InitSimple(PROGRESS_KEY, string.Empty);
        }
    }
}
