namespace Assets.Scripts.UI.Window.DailyOffer.Mediator
{
    /// <summary>
    /// Mediator for the daily offer window, implementing IMediator.
    /// Handles the updating of daily offer elements and closure of the window.
    /// </summary>
    public interface IDailyOfferMediator : IMediator
    {
        /// <summary>
        /// Popup lifecycle hooks, kept apart from the button handlers below.
        /// </summary>
        void InitializePopupAction();
        /// <summary>
        /// Refreshes the popup elements while it stays open.
        /// </summary>
        void UpdatePopupAction();
        /// <summary>
        /// Releases what the popup set up on initialize.
        /// </summary>
        void DisposePopupAction();
        
        /// <summary>
        /// Handles the internal TTC button click.
        /// </summary>
        void OnTapToContinueButtonClick();
        
        /// <summary>
        /// Handles the close button click.
        /// </summary>
        void OnCloseButtonClick();
        
        /// <summary>
        /// Handles the Refresh the internet button click on the no internet state.
        /// </summary>
        void OnRefreshInternetButtonClick();
        
        /// <summary>
        /// Handles the core loop button click.
        /// </summary>
        void OnCoreLoopButtonClick();
    }
}
