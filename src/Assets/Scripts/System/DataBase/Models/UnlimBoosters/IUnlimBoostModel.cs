/*
 * Base for unlimited booster models, exposing only whether one is enabled.
 */
namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public interface IUnlimBoostModel
    {
        bool IsEnable { get; }
    }
}
