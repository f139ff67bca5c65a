/*
 * Builds the Sales event with the object name, sales type and status, plus the player-state
 * fields. It takes the payer status from the caller instead of from the offer controller.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventSales : AnalyticsEvent
    {
        public void Init(string objectName, string salesType, string status, string payerStatus)
        {
            name = "Sales";

            AddParameter("ObjectName", objectName);
            AddParameter("SalesType", salesType);
            AddParameter("Status", status);

            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            // The caller's payer status is lowercased, so "VIP" is sent as "vip", and a null
            // argument throws here.
            AddParameter("PayerStatus", payerStatus.ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
