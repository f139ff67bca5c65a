/*
 * Adds an EndTime value, stored as a double, to the base booster model.
 */
namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimBoostModelPreLevel : UnlimBoostModel, IUnlimPreLevelBoostModel
    {
        public double EndTime { get; set; }
    }
}
