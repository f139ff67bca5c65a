/*
 * Every element the shop window can show: free rewards, wheel of fortune, holiday and tiered
 * packs, crystal and energy packs, boost bundles in 3X, 5X and 10X counts, and single boosts.
 */
namespace Assets.Scripts.System.Application
{
    public enum ShopWindowElementType
    {
        FreeCrystal = 0,
        WheelOfFortune = 1,
        HalloweenOffer = 2,
        NewYarOffer = 3,
        ApprenticePack = 4,
        AdeptPack = 5,
        ArchmagePack = 6,
        /// <summary>
        /// Crystal packs Small_CrystalPack_1 to 6 take values 7–12, while the energy packs take
        /// 28–31.
        /// </summary>
        Small_CrystalPack_1 = 7,
        Small_CrystalPack_2 = 8,
        Small_CrystalPack_3 = 9,
        Small_CrystalPack_4 = 10,
        Small_CrystalPack_5 = 11,
        Small_CrystalPack_6 = 12,
        BoostBundle = 13,
        Small_5X_Hint = 14,
        Small_10X_Hint = 15,
        Small_5X_TimeFreeze = 16,
        Small_10X_TimeFreeze = 17,
        Small_5X_DoubleScore = 18,
        Small_10X_DoubleScore = 19,
        Small_5X_MaxCombo = 20,
        Small_10X_MaxCombo = 21,
        Small_5X_Wildcard = 22,
        Small_10X_Wildcard = 23,
        Small_5X_LineHint = 24,
        Small_10X_LineHint = 25,
        UnlimitEnergy = 26,
        FreeEnergy = 27,
        Small_EnergyPack_1 = 28,
        Small_EnergyPack_2 = 29,
        Small_EnergyPack_3 = 30,
        Small_EnergyPack_4 = 31,
        Small_ExpandBoostTab = 32,
        Small_ExpandCrystalTab = 33,
        Discount = 34,
        OneHint = 35,
        OneLineHint = 36,
        OneFreezeTime = 37,
        OneMaxcombo = 38,
        OneTrippleWild = 39,
        OneDoubleScore = 40,
        WOFJackpot = 41,
        CrystalExclusiveOffer_Newbie = 42,
        BeginnerPack = 43,
        ExpertPack = 44,
        MasterPack = 45,
        DummyElement = 46,
        AlchemistPack = 47,
        Small_5X_AddTime = 48,
        Small_10X_AddTime = 49,
        Small_5X_Magnet = 50,
        Small_10X_Magnet = 51,
        OneAddTime = 52,
        OneMagnet = 53,

        /// <summary>
        /// The 3X boost sizes sit at 54–60, apart from the 5X and 10X pairs of the same boost, so
        /// one boost's sizes are not adjacent in value; e.g. Small_3X_Hint is 54, Small_5X_Hint is
        /// 14.
        /// </summary>
        Small_3X_Hint = 54,
        Small_3X_TimeFreeze = 55,
        Small_3X_LineHint = 56,
        Small_3X_DoubleScore = 57,
        Small_3X_AddTime = 58,
        Small_3X_Magnet = 59,
        Small_3X_Wildcard = 60,

        /// <summary>
        /// SantaPack, at 61, is the highest value in the enum.
        /// </summary>
        SantaPack = 61
    }
}
