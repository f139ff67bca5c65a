/*
 * Data for the booster removal window: a localized name, the removed count, a crystal multiplier,
 * and the booster image name.
 */
namespace Assets.Scripts.UI.Window.BoosterRemove.RuntimeData
{
    public interface IBoosterRemoveRuntimeData : IDataModel
    {
        string LocalizedBoosterName { get; }
        int RemovedBoosterCount { get; }
        int CrystalDifferenceMultiplicator { get; }
        string BoosterImageName { get; }
    }
}
