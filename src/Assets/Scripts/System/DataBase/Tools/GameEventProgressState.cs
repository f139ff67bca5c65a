/*
 * Holds one stored string of game-event progress JSON, registered through InitSimple under the key
 * template as written and defaulting to empty.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class GameEventProgressState : LocalDataState
    {
        private const string PROGRESS_KEY = "game_event_{0}_progress";

        public DataAccessor<string> DataJson;

        protected override void InitProperties()
        {
            DataJson = InitSimple(PROGRESS_KEY, string.Empty);
        }
    }
}
