/*
 * Daily reward offer that groups the calendar, tarot progress and tarot deck controllers, reports
 * availability, turns a reward type into a sprite, a text or an unlimited flag, collects rewards
 * one at a time and applies all collected ones together.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    public interface IDailyRewardOfferController
    {
        ICalendarRewardController CalendarRewardController { get; }
        ITarotProgressController TarotProgressController { get; }
        ITarotDeckController TarotDeckController { get; }

        void Initialize();

        bool IsOfferAvailable();

        bool CheckRewardIsUnlim(ItemRewardType rewardType);
        
        Sprite GetSpriteFromReward(ItemRewardType rewardType);

        string ParseRewardText(ItemRewardType rewardType, int count);
        
        void CollectCurrentReward(ItemRewardType rewardType, int rewardCount, Sprite rewardSprite, string rewardText);

        void ApplyAllCollectedRewards();
    }
}
