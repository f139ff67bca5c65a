/*
 * Builds the Interstitial event from the ad action group, placement and status. It then adds the
 * shared player-state fields: completed levels, crystals, payer class and session-start paying
 * status.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventInterstitial : AnalyticsEvent
    {
        public void Init(string actionGroup, string placement, string status)
        {
            name = "Interstitial";

            AddParameter("ActionGroup", actionGroup);
            AddParameter("Placement", placement);
            AddParameter("Status", status);

            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            // The buyer class enum name is sent in lower case.
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
