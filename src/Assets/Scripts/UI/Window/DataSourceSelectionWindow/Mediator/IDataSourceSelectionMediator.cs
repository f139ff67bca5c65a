namespace Assets.Scripts.UI.Window.DataSourceSelectionWindow.Mediator
{
    /// <summary>
    /// Mediator for the data source selection window, implementing
    /// IMediator. Handles the setup of the data source selection
    /// window, as well as interactions with the accept/decline buttons.
    /// </summary>
    public interface IDataSourceSelectionMediator  : IMediator
    {
        /// <summary>
        /// Set the window. Needs to be called from command
        /// to allow dependency injection of required services.
        /// </summary>
        void SetUpWindow();
        
        /// <summary>
        /// Handle click of the data source selection window OK button
        /// </summary>
        void OnOkButtonClick();
        
        /// <summary>
        /// Handle click of the data source selection window cancel button
        /// </summary>
        void OnCancelButtonClick();
    }
}
