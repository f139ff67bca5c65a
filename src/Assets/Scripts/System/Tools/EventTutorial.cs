/*
 * Builds the Tutorial event from the tutorial name, step name and step status. It is followed by
 * completed levels, crystals, lowercased payer class and session-start paying status.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventTutorial : AnalyticsEvent
    {
        public void Init(string tutorialName, string stepName, string status)
        {
            name = "Tutorial";
            AddParameter("TutorialName", tutorialName);
            AddParameter("StepName", stepName);
            // The status argument is stored under the key StepStatus, not Status as in other
            // events.
            AddParameter("StepStatus", status);
            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
