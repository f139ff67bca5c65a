/*
 * Wheel runtime data: a shop-on-close flag and a close callback.
 */
namespace Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData
{
    public interface IWheelOfFortuneRuntimeData : IDataModel
    {
        bool OpenShopOnClose { get; }

        global::System.Action OnCloseAction { get; }
    }
}
