namespace Assets.Scripts.UI.Window.GetItemWindow.Mediator
{
    /// <summary>
    /// Mediator for the Get Item window, implementing IMediator.
    /// </summary>
    public interface IGetItemMediator : IMediator
    {
        /// <summary>
        /// Executes the necessary steps to set up the window.
        /// </summary>
        void SetUpWindow();
        
        /// <summary>
        /// Popups the window, enables content, and
        /// modifies the main image of the window
        /// on the fly to match the element to show.
        /// </summary>
        void DisplayWindow();

        /// <summary>
        /// Closes the 'Get item' window instance.
        /// </summary>
        void CloseWindow();

        /// <summary>
        /// Handle the 'Tap to continue button' button interaction
        /// to close the window when TTC button clicked.
        /// </summary>
        void TTCButtonClick();
    }
}
