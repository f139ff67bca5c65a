/*
 * Builds the Boosters event. It holds the caller's action fields, an optional level and source,
 * and the booster type, name and amount. It then adds shared player state: completed levels,
 * crystals, lowercased payer class, and whether the player was paying at session start.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventBoosters : AnalyticsEvent
    {
        public void Init(string type, string actionGroup, string actionName, string objectName,
                                string currentLevel, string sourceInfo, string typBooster, string boosterName, int boosters)
        {
            // Converts the amount to its decimal string and delegates to the string overload, so
            // both forms produce identical parameters.
            this.Init(type, actionGroup, actionName, objectName, currentLevel, sourceInfo, typBooster, boosterName, boosters.ToString());
        }

        public void Init(string type, string actionGroup, string actionName, string objectName,
                                string currentLevel, string sourceInfo, string typBooster, string boosterName, string boosters)
        {
            name = "Boosters";

            AddParameter("Type", type);
            AddParameter("ActionGroup", actionGroup);
            AddParameter("ActionName", actionName);
            AddParameter("ObjectName", objectName);
            // Either "-" or "-1" marks no current level and drops the key, while a level such as
            // "7" is sent as given.
            if (currentLevel != "-" && currentLevel != "-1")
                AddParameter("LevelCurrent", currentLevel);
            if (sourceInfo != "-")
                AddParameter("SourceInfo", sourceInfo);
            AddParameter("BoosterType", typBooster);
            AddParameter("BoosterName", boosterName);
            AddParameter("Boosters", boosters);

            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
