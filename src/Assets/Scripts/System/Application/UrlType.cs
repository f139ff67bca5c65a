/*
 * Keys for remote settings sources, from bot, offer and difficulty settings to event configs and
 * offers; values run contiguously 0–13.
 */
namespace Assets.Scripts.System.Application
{
    public enum UrlType
    {
        BotSettings = 0,
        OfferSettings = 1,
        DifficultySettings = 2,
        EventConfigBags = 3,
        EventConfigFlowers = 4,
        PopupSettings = 5,
        CupScenario = 6,
        EventLoosePriority = 7,
        Cups = 8,
        WaterfallOffer = 9,
        DailyCalendarRewards = 10,
        DailyTarotRewards = 11,
        StarterPackOffer = 12,
        SnakeOffer = 13,
    }
}
