namespace System.Tools.AdsBurst.Models.Magnete
{
    /// <summary>
    /// Key by which the ads burst service finds the magnet pre-level ads burst.
    /// </summary>
    public interface IMagneteBurstAdsModel : IPreLevelAdsBurst
    {
    }
}
