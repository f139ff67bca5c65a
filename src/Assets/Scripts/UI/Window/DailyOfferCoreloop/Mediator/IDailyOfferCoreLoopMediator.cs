namespace Assets.Scripts.UI.Window.DailyOfferCoreloop.Mediator
{
    /// <summary>
    /// Mediator for the daily offer core loop window, implementing IMediator.
    /// Handles the click events of the window.
    /// </summary>
    public interface IDailyOfferCoreLoopMediator : IMediator
    {
        /// <summary>
        /// Handles the event when the tap to continue button is clicked.
        /// </summary>
        void OnTapToContinueClick();
    }
}
