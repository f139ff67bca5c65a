/*
 * A deck: its index and the reward cards it deals.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.DailyRewardOffer.Model
{
    public class TarotDeckModel
    {
        public int Index;
        public List<TarotRewardModel> Rewards;
    }
}
