/*
 * Mediator contract: initialize content, update and dispose the window, set the timeline from a
 * TimeSpan, and handle close and purchase clicks.
 */
using System;

namespace Assets.Scripts.UI.Window.BeginnerOffer.Mediator
{
    public interface IBeginnerOfferMediator : IMediator
    {
        void InitializeWindowContent();
        void UpdateWindow();
        void DisposeWindow();
        void SetTimeLine(TimeSpan timeSpan);
        void OnCloseWindowButtonClick();
        void OnPurchaseOfferButtonClick();
    }
}
