/*
 * A single calendar reward: an item type and its amount.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.DailyRewardOffer.Model
{
    public class CalendarRewardModel
    {
        public ItemRewardType RewardType;
        public int Count;
    }
}
