/*
 * Carries the purchased window's inputs: a close callback, whether the reward is unlimited, and
 * the crown count shown otherwise.
 */
using System;

namespace Assets.Scripts.UI.Window.RoyalClubPurchased.RuntimeData
{
    public class RoyalClubPurchasedRuntimeData : IRoyalClubPurchasedRuntimeData
    {
        public Action OnWindowClosedAction { get; set; }
        public bool IsUnlimReward { get; set; }
        public int RewardCrownCount { get; set; }
    }
}
