/*
 * Reports the Bags timed event to the priority hub. It counts as active when GameEventsHub returns
 * a running Bags event, and as displayable once that event's rewards level has reached 1.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Services.LoosePriority.Model.Base;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Services.LoosePriority.Model
{
    public class BagsEventLoosePriorityModel : LoosePriorityBaseModel
    {
        private readonly GameEventsHub m_gameEventsHub;
        private ITimedGameEvent m_bagsGameEvent;
        
        public BagsEventLoosePriorityModel(GameEventsHub gameEventsHub)
        {
            m_gameEventsHub = gameEventsHub;
        }

        public override void CheckActivity()
        {
            m_bagsGameEvent = m_gameEventsHub.FindActiveTimedEvent(GameEventType.Bags);
            IsActive = m_bagsGameEvent != null && m_bagsGameEvent.IsActive();
        }

        public override void CheckAvailability(LevelModel levelModel)
        {
            // The event is looked up again here, so this check does not depend on CheckActivity
            // having run first.
            m_bagsGameEvent = m_gameEventsHub.FindActiveTimedEvent(GameEventType.Bags);
            CanBeDisplayed = m_bagsGameEvent != null && m_bagsGameEvent.Progress.RewardsLevel >= 1;
        }
    }
}
