/*
 * Elements a personal offer can contain; the entries Energy12 to Energy100 echo EnergyBotleType
 * names but use values 7–10.
 */
namespace Assets.Scripts.System.Application
{
    public enum PersonalOfferElementType
    {
        Crystal = 0,
        Hint = 1,
        TimeFreeze = 2,
        TrippleHint = 3,
        DoubleScore = 4,
        MaxCombo = 5,
        WildCard = 6,
        Energy12 = 7,
        Energy36 = 8,
        Energy60 = 9,
        Energy100 = 10,
        EnergyUnlim = 11,
        AddTime = 12,
        Magnet = 13,
    }
}
