namespace Assets.Scripts.Services.LoosePriority.Data.Types
{
    /// <summary>
    /// Events that can be offered on the lose screen. The names are the "type" values of the
    /// loose priority XML; None is what a missing or unknown type parses to.
    /// </summary>
    public enum LoosePriorityType
    {
        None = 0,
        BagsEvent,
        FlowersEvent,
        PotionTimeEvent,
        SpellSpiritEvent,
        TreasurePathEvent,
        CupsEvent,
        BattlePassEvent
    }
}
