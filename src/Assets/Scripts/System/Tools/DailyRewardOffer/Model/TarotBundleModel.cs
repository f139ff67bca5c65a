/*
 * The tarot offer for one day number, holding the decks that day rotates through.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.DailyRewardOffer.Model
{
    public class TarotBundleModel
    {
        public int Day;
        public List<TarotDeckModel> Decks;
    }
}
