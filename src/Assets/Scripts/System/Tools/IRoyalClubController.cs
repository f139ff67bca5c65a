/*
 * Royal club offer with a subscription product and a crowns controller; it answers availability
 * and combined purchased, subscribed and crowns checks, records purchase or subscription,
 * refreshes subscription status and debits crowns when needed.
 */
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.System.Tools.RoyalClub;

namespace Assets.Scripts.System.Tools
{
    public interface IRoyalClubController
    {
        IRoyalCrownsController RoyalCrownsController { get; }

        ProductID SubscriptionProduct { get; }

        void Initialize();

        bool IsOfferAvailable();
        bool IsOfferPurchased();
        bool IsOfferSubscribed();
        bool IsOfferPurchasedOrSubscribed();
        bool IsOfferPurchasedOrSubscribedOrHasCrowns();
        bool IsOfferSubscribedOrHasCrowns();

        void SetOfferPurchased();
        void UpdateSubscriptionStatus();
        void OnSubscribed();
        void DebitCrownsIfNeeded();
    }
}
