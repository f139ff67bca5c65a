namespace Assets.Scripts.UI.Window.InfoLoopWindow.Mediator
{
    /// <summary>
    /// The mediator interface for the star building core loop window.
    /// </summary>
    public interface IInfoLoopStarbuildingMediator : IInfoLoopMediator
    {
        /// <summary>
        /// Executes the show logic.
        /// </summary>
        new void ExecutShow();

        /// <summary>
        /// Executes the close logic.
        /// </summary>
        new void ExecutClose();
    }
}
