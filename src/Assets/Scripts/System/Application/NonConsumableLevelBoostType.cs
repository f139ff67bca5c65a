/*
 * Boosts marked non-consumable: add time, triple wildcard, double score, magnet.
 */
namespace Assets.Scripts.System.Application
{
    public enum NonConsumableLevelBoostType
    {
        AddTime = 0,
        TrippleWildcard = 1,
        DoubleScore = 2,
        Magnet = 3,
    }
}
