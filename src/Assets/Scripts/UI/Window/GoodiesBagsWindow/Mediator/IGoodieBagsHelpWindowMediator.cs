namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Mediator
{
    /// <summary>
    /// Mediator interface for the 'Goodie bags' help window.
    /// </summary>
    public interface IGoodieBagsHelpWindowMediator : IMediator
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
