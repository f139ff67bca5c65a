namespace System.Tools.AdsBurst.Models.Doublescore
{
    /// <summary>
    /// Key by which the ads burst service finds the double score pre-level ads burst.
    /// </summary>
    public interface IDoubleBurstAdsModel : IPreLevelAdsBurst
    {
    }
}
