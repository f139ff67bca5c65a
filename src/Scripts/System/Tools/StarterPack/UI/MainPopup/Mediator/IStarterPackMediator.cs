/*
 * Mediator contract with Initialize and click handlers for the ad, close and tap-to-continue
 * buttons.
 */
using Assets.Scripts.UI.Window;

namespace Scripts.System.Tools.StarterPack.UI.MainPopup.Mediator
{
    public interface IStarterPackMediator : IMediator
    {
        void Initialize();
        void OnAdButtonClick();
        void OnCloseButtonClick();
        void OnTapToContinueButtonClick();
    }
}
