namespace Assets.Scripts.Core.NewLevels.LevelADS.Models
{
    /// <summary>
    /// The level ads model as the in-game ads component's mediator holds it.
    /// </summary>
    public interface ILevelAdsModel
    {
    }
}
