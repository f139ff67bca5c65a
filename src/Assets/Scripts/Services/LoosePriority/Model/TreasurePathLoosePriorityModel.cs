/*
 * Reports the TreasurePath timed event to the priority hub; a found event that is not a
 * GameEventTreasurePath counts as absent. It is displayable only for levels that have no LC data,
 * and only while the event still reports itself active.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Services.LoosePriority.Model.Base;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Core.GameEvents;

namespace Assets.Scripts.Services.LoosePriority.Model
{
    public class TreasurePathLoosePriorityModel : LoosePriorityBaseModel
    {
        private readonly GameEventsHub m_gameEventsHub;
        private GameEventTreasurePath m_treasureGameEvent;

        public TreasurePathLoosePriorityModel(GameEventsHub gameEventsHub)
        {
            m_gameEventsHub = gameEventsHub;
        }

        public override void CheckActivity()
        {
            m_treasureGameEvent = m_gameEventsHub.FindActiveTimedEvent(GameEventType.TreasurePath) as GameEventTreasurePath;
            IsActive = m_treasureGameEvent != null && m_treasureGameEvent.IsActive();
        }

        public override void CheckAvailability(LevelModel levelModel)
        {
            var hasGameEventWinds = false;
            // The flag is true when GetLCData returns null for this level number. A null
            // levelModel would throw at this line.
            hasGameEventWinds = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLCData(levelModel.LevelNumber) == null;
            CanBeDisplayed = m_treasureGameEvent != null && m_treasureGameEvent.IsActive() && hasGameEventWinds;
        }
    }
}
