namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Mediator
{
    /// <summary>
    /// Mediator interface for the 'Goodie bags' main window.
    /// </summary>
    public interface IGoodieBagsMainWindowMediator : IMediator
    {
        /// <summary>
        /// Executes the show logic.
        /// </summary>
        void ExecutShow();
        
        /// <summary>
        /// Handles the 'close window' close button on click event.
        /// </summary>
        void OnCloseButtonClick();
        
        /// <summary>
        /// Handles the 'confirm' button on click event.
        /// </summary>
        void OnConfirmButtonClick();
        
        /// <summary>
        /// Handles the 'Help' button on click event.
        /// </summary>
        void OnHelpButtonClick();
    }
}
