namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    /// <summary>
    /// Key of the unlimited line hint booster, an in-level booster with a count of free uses.
    /// </summary>
    public interface IUnlimLineHint : IUnlimLevelBoostModel
    {
    }
}
