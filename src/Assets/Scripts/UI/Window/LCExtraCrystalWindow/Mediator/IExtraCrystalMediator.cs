using Spine;

namespace Assets.Scripts.UI.Window.LCExtraCrystalWindow.Mediator
{
    /// <summary>
    /// Handles the mediation logic between the coreloop's extra rewards window and the views.
    /// </summary>
    public interface IExtraCrystalMediator : IMediator
    {
        /// <summary>
        /// Sets up the views for the Extra sector window.
        /// </summary>
        void SetUpWindowView();
        
        /// <summary>
        /// Responsible for starting the animations for the
        /// spins result to show to the user.
        /// </summary>
        void DisplayWindowContent();

        /// <summary>
        ///  Handles the spine events raised at the points where the show
        ///  animation has authored an event tag along with the frame timing.
        /// </summary>
        /// <param name="trackentry">The track entry of the playing animation clip.</param>
        /// <param name="e">The authored spine event.</param>
        void OnUserSpineEvent(TrackEntry trackentry, Event e);

        /// <summary>
        /// Handles the ad button click to grant the extra
        /// rewards.
        /// </summary>
        void OnAdButtonClick();
        
        /// <summary>
        /// Handles the skip offer button click action to perform routines.
        /// </summary>
        void OnSkipOfferButtonClick();
    }
}
