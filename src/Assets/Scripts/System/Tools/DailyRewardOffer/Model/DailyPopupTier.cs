/*
 * Daily popup tiers by color: green, red, purple.
 */
using System;

namespace Assets.Scripts.System.Tools.DailyRewardOffer.Model
{
    [Serializable]
    public enum DailyPopupTier
    {
        GreenTier = 0,
        RedTier = 1,
        PurpleTier = 2,
    }
}
