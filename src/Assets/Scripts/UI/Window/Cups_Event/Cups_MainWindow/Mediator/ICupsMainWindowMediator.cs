using System;
using Assets.Scripts.Core.GameEvents.CupsEvent;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_MainWindow.Mediator
{
    /// <summary>
    /// Mediator interface for the Cups main window.
    /// </summary>
    public interface ICupsMainWindowMediator : IMediator
    {
        /// <summary>
        /// Handles the timer tick specific for Cups main.
        /// </summary>
        /// <param name="span">
        /// The given time span.
        /// </param>
        void TimerTick(TimeSpan span);

        /// <summary>
        /// Handles the close button on click event.
        /// </summary>
        void OnCloseButtonClick();
        
        /// <summary>
        /// Handles the confirm button on click event.
        /// </summary>
        void OnConfirmButtonClick();
    }
}
