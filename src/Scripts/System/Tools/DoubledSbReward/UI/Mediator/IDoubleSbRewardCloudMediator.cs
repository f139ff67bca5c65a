/*
 * Double reward cloud mediator. OnUserSpineEvent matches Spine's track-entry event signature, so
 * it can be subscribed to animation events.
 */
using Spine;

namespace Scripts.System.Tools.DoubledSbReward.UI.Mediator
{
    public interface IDoubleSbRewardCloudMediator : Assets.Scripts.UI.Window.IMediator
    {
        void SetUpWindowView();
        void DisplayWindowContent();
        void OnUserSpineEvent(TrackEntry trackEntry, Event trackEvent);
        void OnAdButtonClick();
        void OnSkipOfferButtonClick();
    }
}
