namespace System.Tools.AdsBurst.Models.AddTime
{
    /// <summary>
    /// Key by which the ads burst service finds the add time pre-level ads burst.
    /// </summary>
    public interface IAddTimeAdsBurstModel : IPreLevelAdsBurst
    {
    }
}
