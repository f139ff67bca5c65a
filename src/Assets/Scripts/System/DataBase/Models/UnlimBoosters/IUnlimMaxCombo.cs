namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    /// <summary>
    /// Key of the unlimited max combo booster, a pre-level booster that runs until its end time.
    /// </summary>
    public interface IUnlimMaxCombo : IUnlimPreLevelBoostModel
    {
    }
}
