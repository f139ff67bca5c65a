/*
 * Carries the popup's close-or-trigger callback into the Taro offer window.
 */
namespace Assets.Scripts.UI.Window.TaroOffer.RuntimeData
{
    public interface ITaroOfferPopupRuntimeData : IDataModel
    {
        global::System.Action OnCloseOrTrigger { get; }
    }
}
