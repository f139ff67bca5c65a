/*
 * Builds the Purchase event from the action, the object, the order id, an optional discount and an
 * optional sales type. It then adds the shared player-state fields.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class EventPurchase : AnalyticsEvent
    {
        public void Init(string actionName, string objectName, double discountInfo, string orderID, string salesType)
        {
            name = "Purchase";

            AddParameter("ActionName", actionName);
            AddParameter("ObjectName", objectName);
            // A discount of exactly 0 means none and is omitted. Any other value, such as 0.3, is
            // sent through the double overload.
            if (discountInfo != 0)
            {
                AddParameter("DiscountInfo", discountInfo);
            }
            AddParameter("OrderID", orderID);
            // A salesType of "-", which is the holder's default, is not sent.
            if (salesType != "-")
                AddParameter("SalesType", salesType);

            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
