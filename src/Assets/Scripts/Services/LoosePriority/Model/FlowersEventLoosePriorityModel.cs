/*
 * Reports the Flowers timed event to the priority hub. It is active when a running Flowers event
 * is found, and displayable when that event's rewards level is at least 1.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Services.LoosePriority.Model.Base;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Services.LoosePriority.Model
{
    public class FlowersEventLoosePriorityModel : LoosePriorityBaseModel
    {
        private readonly GameEventsHub m_gameEventsHub;
        private ITimedGameEvent m_flowersGameEvent;

        public FlowersEventLoosePriorityModel(GameEventsHub gameEventsHub)
        {
            m_gameEventsHub = gameEventsHub;
        }

        public override void CheckActivity()
        {
            m_flowersGameEvent = m_gameEventsHub.FindActiveTimedEvent(GameEventType.Flowers);
            IsActive = m_flowersGameEvent != null && m_flowersGameEvent.IsActive();
        }

        public override void CheckAvailability(LevelModel levelModel)
        {
            // Uses the event cached by CheckActivity instead of looking it up again, so
            // CheckActivity must run first.
            CanBeDisplayed = m_flowersGameEvent != null && m_flowersGameEvent.Progress.RewardsLevel >= 1;
        }
    }
}
