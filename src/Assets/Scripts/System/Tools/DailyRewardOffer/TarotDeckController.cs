/*
 * Deals the cards of one tarot deck in random order, biasing each draw toward Top-tier cards by a
 * chance that depends on the draw's position. Initialize reads the chance list from the feature
 * config. SetupDeck copies the deck's rewards into a fresh remaining list and resets the collected
 * list and the draw index. Each GetNextCard then moves one card from remaining to collected and
 * advances the index. Both Initialize and SetupDeck must run before the first draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using JetBrains.Annotations;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.System.Tools.DailyRewardOffer
{
    public class TarotDeckController : ITarotDeckController
    {
        public int CurrentIndex => m_currentIndex;
        public List<TarotRewardModel> RemainingCards => m_remainingCards;
        public List<TarotRewardModel> CollectedCards => m_collectedCards;

        private readonly FeatureConfigManager m_featureConfigManager;

        private TarotDeckModel m_currentDeck;

        /// <summary>
        /// Holds copies of the deck's rewards, so drawing never changes the deck model's own list.
        /// </summary>
        private List<TarotRewardModel> m_remainingCards;
        private List<TarotRewardModel> m_collectedCards;
        /// <summary>
        /// Percent chances of trying for a Top card, one per draw position, indexed by
        /// m_currentIndex. The list needs an entry for each draw made from a deck.
        /// </summary>
        private List<float> m_chances;

        private int m_currentIndex;

        public TarotDeckController(FeatureConfigManager featureConfigManager)
        {
            m_featureConfigManager = featureConfigManager;
        }

        public void Initialize()
        {
            InitializeConfiguration();
        }

        private void InitializeConfiguration()
        {
            m_chances = m_featureConfigManager.Config.DROChances;
        }

        public void SetupDeck(TarotDeckModel deck)
        {
            m_currentDeck = deck;
            m_currentIndex = 0;

            SetupCards();
        }

        private void SetupCards()
        {
            m_remainingCards = new List<TarotRewardModel>();
            foreach (var reward in m_currentDeck.Rewards)
            {
                m_remainingCards.Add(new TarotRewardModel()
                {
                    Count = reward.Count,
                    RewardType = reward.RewardType,
                    Tier = reward.Tier
                });

            }

            m_collectedCards = new List<TarotRewardModel>();
        }

        private bool CanGetTopCard()
        {
            // Float Random.Range includes both ends, so a chance of 100 always passes. Example: a
            // chance of 30 with a roll of 42.5 fails and the draw uses Base cards.
            return Random.Range(0, 100.0f) <= m_chances[m_currentIndex];
        }

        [CanBeNull]
        public TarotRewardModel GetNextCard()
        {
            if (m_remainingCards.Count <= 0)
            {
                return null;
            }

            var isTopAvailable = m_remainingCards.Exists(reward => reward.Tier == TarotRewardTier.Top);
            // If only Top cards remain and the roll fails, the Base pool is empty and the draw
            // falls back to the remaining cards.
            var bundlePool = (CanGetTopCard() && isTopAvailable) ? m_remainingCards.Where(reward => reward.Tier == TarotRewardTier.Top).ToList()
                                                                 : m_remainingCards.Where(reward => reward.Tier == TarotRewardTier.Base).ToList();
            if (bundlePool.Count == 0)
            {
                bundlePool = m_remainingCards.ToList();
            }
            
            // Integer Random.Range excludes the maximum, so the index stays inside the pool.
            var randomIndex = Random.Range(0, bundlePool.Count);
            var card = bundlePool[randomIndex];
            
            m_collectedCards.Add(card);
            
            // Removes the exact instance drawn, because the pool holds the same references as the
            // remaining list.
            m_remainingCards.Remove(card);
            
            m_currentIndex++;

            return card;
        }

        public DailyAdvertisementType GetDailyAdvertisementType()
        {
            // Decided by the last reward in the deck model: Crystal gives the crystal ad type and
            // anything else gives boost. An empty Rewards list throws from Last().
            return m_currentDeck.Rewards.Last().RewardType == ItemRewardType.Crystal ? DailyAdvertisementType.Crystal : DailyAdvertisementType.Boost;
        }
    }
}
