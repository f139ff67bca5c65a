/*
 * Mediator contract for the balloon popup: initialize, close, handle the ad button, pause or
 * resume the balloon, and raise the OnCloseAction event.
 */
using System;
using Assets.Scripts.UI.Window;

namespace Assets.Scripts.System.Tools.MysteryBalloonOffer.UI.Popup.Mediator
{
    public interface IMysteryBalloonPopupMediator : IMediator
    {
        event Action OnCloseAction;
        void Initialize();
        void CloseWindow();
        void OnAdButtonClick();
        void PauseBalloon();
        void ResumeBalloon();
    }
}
