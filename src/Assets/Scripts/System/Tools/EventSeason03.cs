/*
 * Builds the Season03 event. It holds attribution fields obtained through GetAtribut, completed
 * levels and crystals, and the active timed game event with its rewards level. It ends with the
 * payer status and the user status.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventSeason03 : AnalyticsEvent
    {
        public void Init()
        {
            name = "Season03";

            // Each GetAtribut call passes its own key name, and the returned string is stored
            // unchanged under the matching parameter.
            AddParameter("Adid", GetAtribut("Adid"));
            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("AdjustCampaign", GetAtribut("AdjustCampaign"));
            AddParameter("AdjustNetwork", GetAtribut("AdjustNetwork"));
            
            string eventStatus = "none";
            int eventStatusDetails = 99;

            // The last active bags or flowers event in AvailableTimedEvents decides the status,
            // and with none active, "none" and 99 are sent. For example, an active flowers event
            // at rewards level 3 gives "flowers" and 3.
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
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
