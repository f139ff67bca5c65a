/*
 * Adds a settable EndTime, a double, to the enabled state.
 */
namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public interface IUnlimPreLevelBoostModel : IUnlimBoostModel
    {
        double EndTime { get; set; }
    }
}
