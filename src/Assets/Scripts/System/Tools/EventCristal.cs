/*
 * Builds the Crystals event for a change in crystals. It holds the action fields, an optional
 * level and source, and the crystal amount, followed by completed levels, crystal total, payer
 * class and session-start paying status.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventCristal : AnalyticsEvent
    {
        public void Init(string type, string actionGroup, string actionNmae, string objectName,
                                string currentLevel, string sourceInfo, int cristals)
        {
            name = "Crystals";

            AddParameter("Type", type);
            AddParameter("ActionGroup", actionGroup);
            AddParameter("ActionName", actionNmae);
            AddParameter("ObjectName", objectName);
            // LevelCurrent is sent only for a real level whose action is neither MaxCombo nor
            // TrippleWildcard. For example, ("12", "MaxCombo") omits it, while ("12", "Buy") sends
            // LevelCurrent 12.
            if (currentLevel != "-" && currentLevel != "-1" && actionNmae != "MaxCombo" && actionNmae != "TrippleWildcard")
                AddParameter("LevelCurrent", currentLevel);
            if (sourceInfo != "-")
                AddParameter("SourceInfo", sourceInfo);
            AddParameter("Crystals", cristals);

            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
