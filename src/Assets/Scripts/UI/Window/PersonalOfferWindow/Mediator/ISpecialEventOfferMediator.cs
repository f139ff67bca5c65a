/*
 * Special event offer mediator with the same timer, progress bar, display, close and click-sound
 * members as the ordinary offer, plus OnClose, but no buy or disposal.
 */
using System;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.Mediator
{
    public interface ISpecialEventOfferMediator : IMediator
    {
        void SetOfferProgressBarAnimation();
        void DisplayWindowContent();
        void OnClose();
        void SetTimeLine(TimeSpan span);
        void OnCloseButtonClick();
        void OnButtonClickSound();
    }
}
