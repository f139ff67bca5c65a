/*
 * Taro offer popup mediator. Initialization returns a UniTask so callers can await it, while the
 * four click handlers are synchronous.
 */
using Cysharp.Threading.Tasks;

namespace Assets.Scripts.UI.Window.TaroOffer.Mediator
{
    public interface ITaroOfferPopupMediator : IMediator
    {
        UniTask InitializePopupAction();
        void GetOfferButtonClick();
        void WatchAdButtonClick();
        void OnTutorialAdButtonClick();
        void OnTipButtonClick();
    }
}
