namespace Assets.Scripts.UI.Window.ExtraEnergyMessage.Mediator
{
    /// <summary>
    /// Mediator for the extra energy message window.
    /// </summary>
    public interface IExtraEnergyMessageMediator : IMediator
    {
        /// <summary>
        /// Show and close steps that the mediator runs.
        /// </summary>
        public void ExecutClose();

        public void ExecutShow();

        /// <summary>
        /// Handles the close event of the extra energy window.
        /// </summary>
        void OnClose();
    }
}
