namespace Assets.Scripts.UI.Window.FirstPurchaseOffer.Mediator
{
    /// <summary>
    /// Represents the behavioral contract for the First Purchase Offer window mediator.
    /// </summary>
    public interface IFirstPurchaseOfferMediator : IMediator
    {
        /// <summary>
        /// Reads the specifier to determine the window content's
        /// visibility state and displays the window accordingly.
        /// </summary>
        void DisplayWindowContent();
        
        /// <summary>
        /// Closes the First Purchase Offer window.
        /// </summary>
        void CloseWindow();

        /// <summary>
        /// Handles the clicks on the close button of the
        /// First Purchase Offer window.
        /// </summary>
        void OnCloseButtonClick();
    }
}
