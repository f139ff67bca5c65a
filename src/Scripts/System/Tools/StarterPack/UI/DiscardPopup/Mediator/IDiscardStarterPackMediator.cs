/*
 * Mediator contract with two click handlers: take the offer or discard it.
 */
using Assets.Scripts.UI.Window;

namespace Scripts.System.Tools.StarterPack.UI.DiscardPopup.Mediator
{
    public interface IDiscardStarterPackMediator : IMediator
    {
        void OnTakeOfferButtonClick();
        void OnDiscardOfferButtonClick();
    }
}
