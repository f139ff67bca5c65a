/*
 * Adds a used flag and a count to the enabled state.
 */
namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public interface IUnlimLevelBoostModel : IUnlimBoostModel
    {
        bool IsUsed { get; }
        int Count { get; }
    }
}
