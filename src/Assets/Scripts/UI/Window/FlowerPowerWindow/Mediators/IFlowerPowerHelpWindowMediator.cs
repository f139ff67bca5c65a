namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Mediators
{
    /// <summary>
    /// Mediator interface for the 'Flower power' help window.
    /// </summary>
    public interface IFlowerPowerHelpWindowMediator : IMediator
    {
        /// <summary>
        /// Executes the show logic.
        /// </summary>
        void ExecutShow();
        
        /// <summary>
        /// Handles the 'close window' close button on click event.
        /// </summary>
        void OnCloseButtonClick();
    }
}
