namespace Assets.Scripts.Core.Level
{
    /// <summary>
    /// Values of LevelModel.CardSpot (the level's "cardSpot" attribute); 0 means no card spot.
    /// </summary>
    public enum CardSpotType
    {
        Static = 1
    }
}
