/*
 * Popup mediator with window setup, a TimeSpan timer tick, and start-shopping and close handlers.
 */
using System;
using Assets.Scripts.UI.Window;

namespace UI.Window.EventWindows.NewYear.Mediator
{
    public interface INewYearPopupMediator : IMediator
    {
        void SetUpWindow();
        void OnTimerTick(TimeSpan span);
        void OnStartShoppingButtonClick();
        void OnCloseButtonClick();
    }
}
