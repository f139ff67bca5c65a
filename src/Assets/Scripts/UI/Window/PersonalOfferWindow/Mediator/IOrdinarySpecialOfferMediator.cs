/*
 * Mediator contract for an ordinary special offer window: setup, display, buy, click sound and
 * close, a timer line set from a TimeSpan, a progress bar animation, and disposal.
 */
using System;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.Mediator
{
    public interface IOrdinarySpecialOfferMediator : IMediator
    {
        void SetUpWindowView();
        void DisplayWindowContent();
        void OnBuyButtonClick();
        void OnButtonClickSound();
        void OnCloseButtonClick();
        void SetTimeLine(TimeSpan timeSpan);
        void SetOfferProgressBarAnimation();
        void DisposeWindow();
    }
}
