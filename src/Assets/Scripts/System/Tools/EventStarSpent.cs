/*
 * Builds the StarsSpent event with the chapter number, the stars needed to unlock and the stars
 * spent. It adds completed levels, crystal count, payer class and session-start paying status,
 * read when Init runs.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools
{
    public class EventStarSpent : AnalyticsEvent
    {
        public void Init(int numberChupter, int starsToUnlock, int starsSpent)
        {
            name = "StarsSpent";

            AddParameter("ChapterNum", numberChupter);
            AddParameter("StarsToUnlock", starsToUnlock);
            AddParameter("StarsSpent", starsSpent);
            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
