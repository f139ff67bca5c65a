/*
 * Crystal placement points, from bulb and pre-level boosts to four daily card tiers numbered 5–8.
 */
namespace Assets.Scripts.System.Application
{
    public enum CrystalPlacementType
    {
        BulbHint = 0,
        BulbFreeze = 1,
        FreeEnergy = 2,
        PrelevelBoostHint = 3,
        PrelevelBoostLineHint = 4,
        DailyCardTier1 = 5,
        DailyCardTier2 = 6,
        DailyCardTier3 = 7,
        DailyCardTier4 = 8,
    }
}
