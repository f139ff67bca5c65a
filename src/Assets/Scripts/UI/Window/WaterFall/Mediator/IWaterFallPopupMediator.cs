/*
 * Waterfall popup mediator: initialize and update steps, close handling, and an offer timer tick
 * that receives a TimeSpan.
 */
using System;

namespace Assets.Scripts.UI.Window.WaterFall.Mediator
{
    public interface IWaterFallPopupMediator : IMediator
    {
        void InitializePopupAction();
        void UpdatePopupAction();
        void OnCloseButtonClick();
        void WaterfallPopupOfferTimerTick(TimeSpan span);
    }
}
