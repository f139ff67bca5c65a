namespace System.Tools.AdsBurst.Models.Wildcart
{
    /// <summary>
    /// Key by which the ads burst service finds the wild card pre-level ads burst.
    /// </summary>
    public interface IWildcartBurstAdsModel : IPreLevelAdsBurst
    {
    }
}
