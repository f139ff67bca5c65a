/*
 * Tarot deck set up from a TarotDeckModel, exposing remaining and collected card lists and a
 * current index; GetNextCard returns a card and GetDailyAdvertisementType names the daily ad kind.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using System.Collections.Generic;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    public interface ITarotDeckController
    {
        int CurrentIndex { get; }
        List<TarotRewardModel> RemainingCards { get; }
        List<TarotRewardModel> CollectedCards { get; }
        
        void Initialize();

        void SetupDeck(TarotDeckModel deck);

        TarotRewardModel GetNextCard();

        DailyAdvertisementType GetDailyAdvertisementType();
    }
}
