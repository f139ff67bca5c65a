/*
 * Unity asset, created from the Configurations/Tarot Offer menu, that lists card sprites for each
 * popup tier as set in the inspector.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using UnityEngine;

namespace Assets.Scripts.System.Tools.DailyRewardOffer.Configurations
{
    [CreateAssetMenu(menuName = "Configurations/Tarot Offer/TarotCardConfiguration", fileName = "TarotCardConfiguration")]
    public sealed class TarotCardConfiguration : ScriptableObject
    {
        [SerializeField]
        private List<TarotCardViewModel> m_tarotViewModels;

        public TarotCardViewModel GetModelByType(DailyPopupTier tier)
        {
            // Returns the first entry whose tier matches, or null when none does. Later entries
            // with the same tier are ignored.
            return m_tarotViewModels.Find(it => it.Tier == tier);
        }
    }
}
