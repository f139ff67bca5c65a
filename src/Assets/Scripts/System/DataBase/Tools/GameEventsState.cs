/*
 * Registers two stored JSON strings through InitSimple, one for the hub of timed game events and
 * one for permanent events, each under its own key and defaulting to an empty string.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class GameEventsState : LocalDataState
    {
        private readonly string TIMED_HUB_KEY = "game_timed_events_hub";
        private readonly string PERMANENT_HUB_KEY = "game_permanent_events_hub";

        public DataAccessor<string> HubTimedEventsJson;
        public DataAccessor<string> HubPermanentEventsJson;

        protected override void InitProperties()
        {
            HubTimedEventsJson = InitSimple(TIMED_HUB_KEY, string.Empty);
            HubPermanentEventsJson = InitSimple(PERMANENT_HUB_KEY, string.Empty);
        }
    }
}
