/*
 * Builds the Energy event with the action fields, the pack name, the pack count, the energy per
 * pack and an optional source. It then adds completed levels, crystal count, lowercased payer
 * class and session-start paying status.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventEnergy : AnalyticsEvent
    {
        public void Init(string type, string actionGroup, string actionName, string objectName,
                                string packName, int packCount, int packEnergyCount, string sourceInfo)
        {
            name = "Energy";

            AddParameter("Type", type);
            AddParameter("ActionGroup", actionGroup);
            AddParameter("ActionName", actionName);
            AddParameter("ObjectName", objectName);
            AddParameter("PackName", packName);
            AddParameter("PackCount", packCount);
            AddParameter("PackEnergyCount", packEnergyCount);
            // A sourceInfo of "-" means no source, so the key is not sent.
            if (sourceInfo != "-")
                AddParameter("SourceInfo", sourceInfo);

            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
