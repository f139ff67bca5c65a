/*
 * Popup mediator contract with lifecycle, refresh, close and hide-tips handlers, plus a timer tick
 * that takes a TimeSpan.
 */
using System;
using Assets.Scripts.UI.Window;

namespace Scripts.System.Tools.SnakeOfferFeature.UI.Popup.Mediator
{
    public interface ISnakeOfferPopupMediator : IMediator
    {
        void Initialize();
        void UpdatePopup();
        void Dispose();

        void OnCloseButtonClick();
        void OnHideAllTipsClick();
        void OnOfferTimerTick(TimeSpan span);
    }
}
