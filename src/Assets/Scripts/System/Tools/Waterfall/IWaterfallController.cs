/*
 * Contract for a stepwise reward offer: after Initialize, StartNewOffer begins a bundle, and
 * CurrentRewardIndex and CurrentReward track the position. GoToNextReward moves ahead and
 * CollectCurrentReward claims the current reward. Other members report offer and popup
 * availability, per-index and overall collection state, and the last-reward and duration values.
 * They also map reward types to sprites and unlimited flags, format reward text, and compute the
 * time left until respawn.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.Waterfall.Models;
using UnityEngine;

namespace Assets.Scripts.System.Tools.Waterfall
{
    public interface IWaterfallController
    {
        List<WaterfallRewardModel> CurrentRewardBundle { get; }
        int CurrentRewardIndex { get; }
        bool IsLastReward { get; }
        bool HasCollectedAllRewards { get; }
        int OfferDuration { get; }
        WaterfallRewardModel CurrentReward { get; }
        void Initialize();
        void StartNewOffer();
        void GoToNextReward();
        bool IsRewardCollected(int index);
        bool IsOfferAvailable();
        bool IsOfferPopupAvailable();
        void CollectCurrentReward();
        void TriggerAllRewardsCollection(Action onComplete);
        bool CheckRewardIsUnlim(ItemRewardType rewardType);
        Sprite GetSpriteFromReward(ItemRewardType rewardType);
        string ParseRewardText(WaterfallRewardModel waterfallRewardModel);

        void CheckLastOffer();
        TimeSpan CalculateTimeLeftForRespawn();
    }
}
