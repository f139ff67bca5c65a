namespace Assets.Scripts.Core.GameEvents.CupsEvent
{
    /// <summary>
    /// A reward tier of the cups event, read by name from the config; each covers a range of days.
    /// </summary>
    public enum CupsRewardTierType
    {
        Tier1,
        Tier2,
        Tier3
    }
}
