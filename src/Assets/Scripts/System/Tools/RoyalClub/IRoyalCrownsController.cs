/*
 * Crown balance contract: add crowns, debit one with a success flag, check for any, and update the
 * subscription status.
 */
namespace Assets.Scripts.System.Tools.RoyalClub
{
    public interface IRoyalCrownsController
    {
        int CrownsCount { get; }
        void Initialize();
        void AddCrowns(int amount);
        bool DebitCrown();
        bool HaveCrowns();
        void UpdateSubscriptionStatus(bool isSubscribed);
    }
}
