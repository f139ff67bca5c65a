using Spine;

namespace Assets.Scripts.UI.Window.LCExtraStarWindow.Mediator
{
    /// <summary>
    /// Mediator contract interface to handle logic functions for
    /// routines associated to extra star window.
    /// </summary>
    public interface IExtraStarMediator : IMediator
    {
        /// <summary>
        /// Sets up the window to perform actions needed for this window.
        /// </summary>
        void SetUpWindowView();
        
        /// <summary>
        /// Shows the window by playing initial first clip state animation.
        /// </summary>
        void DisplayWindowContent();
        
        /// <summary>
        /// Handles the spine events raised by the animator to perform
        /// routines at the authored frame timings.
        /// </summary>
        /// <param name="trackentry">The track entry of the playing animation clip.</param>
        /// <param name="e">The authored spine event.</param>
        void OnUserSpineEvent(TrackEntry trackentry, Event e);
        
        /// <summary>
        /// Handles the ad button click to release extra ad scenario.
        /// </summary>
        void OnAdButtonClick();
        
        /// <summary>
        /// Handles the skip button click.
        /// </summary>
        void OnSkipOfferButtonClick();
    }
}
