/*
 * Serializable inspector entry pairing a popup tier with front and back card sprites. The fields
 * are set only by Unity serialization and are exposed read-only.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.System.Tools.DailyRewardOffer.Model
{
    [Serializable]
    public sealed class TarotCardViewModel
    {
        public DailyPopupTier Tier => m_tier;
        public Sprite FrontSprite => m_frontSprite;
        public Sprite BackSprite => m_backSprite;

        [SerializeField]
        private DailyPopupTier m_tier;
        [SerializeField]
        private Sprite m_frontSprite;
        [SerializeField]
        private Sprite m_backSprite;
    }
}
