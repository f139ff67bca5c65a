/*
 * No-ad-placement popup mediator: close and refresh button handlers on top of the window
 * IMediator.
 */
namespace Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup.Mediator
{
    public interface INoAdPlacementMediator : Assets.Scripts.UI.Window.IMediator
    {
        void OnCloseButtonClick();
        void OnRefreshButtonClick();
    }
}
