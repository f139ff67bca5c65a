/*
 * Builds the ChapterUnlock event with the chapter number, stage and optional story status,
 * followed by the shared player-state fields.
 */
using Assets.Scripts.System.Application;
using System;

namespace Assets.Scripts.System.Tools
{
    public class EventChapterUnlock : AnalyticsEvent
    {
        public void Init(int chapterNumber, string stage, string storyStatus)
        {
            name = "ChapterUnlock";

            AddParameter("ChapterNum", chapterNumber);
            AddParameter("Stage", stage);
            // A storyStatus of "-" means no story state, and the key is left out.
            if (storyStatus != "-")
                AddParameter("StoryStatus", storyStatus);
            AddParameter("LevelMaxComplete", Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete());
            AddParameter("CrystalsCount", Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.CristalCount);
            AddParameter("PayerStatus", Singleton<ApplicationContainer>.Instance.PersonalOfferController.BuyerClass.ToString().ToLower());
            AddParameter("UserStatus", Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart ? "Paying" : "NotPaying");
        }
    }
}
