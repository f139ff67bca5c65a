/*
 * Subscription offer: availability and status checks, subscribing and crystal rewards with
 * completion callbacks, time left until subscription end or next reward, and the price string.
 */
using System;

namespace Assets.Scripts.System.Tools
{
    public interface ISubscriptionOfferController
    {
        void Initialize();
        bool IsOfferAvailable();
        bool IsOfferSubscribed();
        void UpdateSubscriptionStatus();
        void SubscribeOffer(Action onFinish);
        void OnSubscribed();
        void RewardCrystals(Action onFinish);
        bool IsCrystalRewardAvailable();
        TimeSpan GetTimeForSubscriptionEnd();
        TimeSpan GetTimeForNextReward();
        string GetOfferPriceString();
        bool IsSubscribedOnce();
    }
}
