/*
 * Reports the permanent Cups event to the priority hub; a found event that is not a GameEventCups
 * is treated as absent because of the as cast. It is displayable only while the application
 * controller reports a cycled level, whatever level is passed in.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Services.LoosePriority.Model.Base;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Services.LoosePriority.Model
{
    public class CupsLoosePriorityModel : LoosePriorityBaseModel
    {
        private readonly GameEventsHub m_gameEventsHub;
        private GameEventCups m_gameEventCups;
        
        public CupsLoosePriorityModel(GameEventsHub gameEventsHub)
        {
            m_gameEventsHub = gameEventsHub;
        }

        public override void CheckActivity()
        {
            m_gameEventCups = m_gameEventsHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
            IsActive = m_gameEventCups != null && m_gameEventCups.IsActive();
        }

        public override void CheckAvailability(LevelModel levelModel)
        {
            // Reuses the event cached by CheckActivity, so that call must come first, as the hub
            // arranges.
            CanBeDisplayed = m_gameEventCups != null && ApplicationContainer.Instance.ApplicationController.IsCycledLevel;
        }
    }
}
