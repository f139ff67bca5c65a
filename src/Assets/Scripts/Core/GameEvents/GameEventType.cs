namespace Assets.Scripts.Core.GameEvents
{
    /// <summary>
    /// Flowers, Bags and TreasurePath are timed events; Cups is a permanent one.
    /// </summary>
    public enum GameEventType
    {
        Flowers,
        Bags,
        Cups,
        TreasurePath
    }
}
