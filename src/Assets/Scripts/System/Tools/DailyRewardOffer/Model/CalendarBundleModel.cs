/*
 * Rewards for one calendar day, with a collected flag. Rewards has no initializer and is null
 * until set.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.DailyRewardOffer.Model
{
    public class CalendarBundleModel
    {
        public int Day;

        public List<CalendarRewardModel> Rewards;

        public bool IsCollected;
    }
}
