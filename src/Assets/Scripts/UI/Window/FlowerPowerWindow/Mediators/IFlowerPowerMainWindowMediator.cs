namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Mediators
{
    /// <summary>
    /// Mediator interface for the flower Power main window.
    /// </summary>
    public interface IFlowerPowerMainWindowMediator :  IMediator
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
