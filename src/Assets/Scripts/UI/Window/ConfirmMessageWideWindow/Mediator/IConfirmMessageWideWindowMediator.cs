namespace Assets.Scripts.UI.Window.ConfirmMessageWideWindow.Mediator
{
    /// <summary>
    /// Mediator for the wide confirm message window, implementing IMediator.
    /// Handles the setup of the view elements and user interactions.
    /// </summary>
    public interface IConfirmMessageWideWindowMediator : IMediator
    {
        /// <summary>
        /// Executes the window show functionality.
        /// </summary>
        void ExecutShow();
        
        /// <summary>
        /// Handles the click event of the OK button.
        /// </summary>
        void OnOkButtonClick();
        
        /// <summary>
        /// Handles the click event of the Cancel button.
        /// </summary>
        void OnCancelButtonClick();
    }
}
