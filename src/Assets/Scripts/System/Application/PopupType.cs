/*
 * Popup and offer window kinds with explicit values 0–23; a new case needs the next free number,
 * since reusing one would make two names equal.
 */
namespace Assets.Scripts.System.Application
{
    public enum PopupType
    {
        BeginnerOffer = 0,
        Strongbox = 1,
        Crystal = 2,
        Energy = 3,
        PersonalOffer = 4,
        RateUs = 5,
        WOF = 6,
        EnergyMultiplier = 7,
        FirstPurchaseOffer = 8,
        MysteryBoxOffer = 9,
        Flowers = 10,
        Bags = 11,
        TreasurePath = 12,
        Cups = 13,
        CupsEnd = 14,
        BattlePass = 15,
        CupsFinalizeCountDown = 16,
        RoyalClub = 17,
        NewYearOffer = 18,
        WaterfallOffer = 19,
        DailyRewardsOffer = 20,
        StarterPackOffer = 21,
        SnakeOffer = 22,
        SubscriptionOffer = 23,
    }
}
