/*
 * Builds the Rewarded ad event from the ad action group, placement and status. It adds the
 * completed level count, the crystal count, the currently active timed game event with its rewards
 * level, and the lowercased payer class.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventAdvertisement : AnalyticsEvent
    {
        public void Init(string actionGroup, string placement, string status)
        {
            name = "Rewarded";

            AddParameter("ActionGroup", actionGroup);
            AddParameter("Placement", placement);
            AddParameter("Status", status);

            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            
            string eventStatus = "none";
            int eventStatusDetails = 99;

            // Checks every available timed event, and an active bags or flowers event sets the
            // status and its rewards level. If both are active, the one later in the list wins. If
            // none is active, the defaults "none" and 99 are sent.
            foreach (ITimedGameEvent item in Singleton<ApplicationContainer>.Instance.GameEventsHub.AvailableTimedEvents)
            {
                if (item.IsActive()) 
                {                
                    if (item is GameEventBags)
                    {
                        eventStatus = "bags";
                        eventStatusDetails = item.Progress.RewardsLevel;
                    }
                    if (item is GameEventFlowers)
                    {
                        eventStatus = "flowers";
                        eventStatusDetails = item.Progress.RewardsLevel;
                    }
                }
            }
            
            AddParameter("EventStatus", eventStatus);
            AddParameter("EventStatusDetails", eventStatusDetails);

            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
        }
    }
}
