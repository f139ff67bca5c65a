namespace Assets.Scripts.Core.GameEvents.CupsEvent
{
    /// <summary>
    /// A prize for a leaderboard place, read by name from the cups config.
    /// </summary>
    public enum CupsEventRewardType
    {
        Crystals,
        CrystalSmall,
        CrystalMedium,
        CrystalBig,
        SoftCurrency,
        HardCurrency,
        TripleHint,
        WildCard,
        Magnet,
        AddTime,
        Drill,
        Pickaxe,
        Torch,
        Hammer
    }
}
