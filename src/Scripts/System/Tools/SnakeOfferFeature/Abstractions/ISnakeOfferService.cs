/*
 * Contract for a timed offer that steps through an indexed list of rewards. It exposes the current
 * bundle, reward and index, plus flags for the last reward, all rewards collected, a free offer
 * and rewards still to apply. Callers can start a new offer, collect the current reward, test
 * whether the offer or its popup is available, get a respawn TimeSpan, and turn a reward model
 * into a content payload for display.
 */
using System;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Model;
using Scripts.System.Tools.SnakeOfferFeature.UI.Element;

namespace Scripts.System.Tools.SnakeOfferFeature.Abstractions
{
    public interface ISnakeOfferService
    {
        bool IsOfferEnabled { get; }
        int OfferDuration { get; }
        int CurrentRewardIndex { get; }
        SnakeOfferBundleModel CurrentBundle { get; }
        bool IsLastReward { get; }
        bool HasCollectedAllRewards { get; }
        bool HasActiveFreeOffer { get; }

        SnakeOfferRewardModel CurrentReward { get; }
        bool HasRewardsToApply { get; }

        /// <summary>
        /// Shows the rewards collected (and granted) since the popup opened, when it closes;
        /// HasRewardsToApply tells whether any remain.
        /// </summary>
        void ApplyRewardsOnExit();
        SnakeOfferType GetCurrentOfferType();
        void Initialize();
        TimeSpan CalculateTimeLeftForRespawn();
        void StartNewOffer();
        bool IsRewardCollected(int index);
        void CollectCurrentReward();
        bool IsOfferAvailable();
        bool IsOfferPopupAvailable();
        void CheckLastOffer();
        SnakeOfferElementContentPayload ParseRewardVisualData(SnakeOfferRewardModel rewardModel);
    }
}
