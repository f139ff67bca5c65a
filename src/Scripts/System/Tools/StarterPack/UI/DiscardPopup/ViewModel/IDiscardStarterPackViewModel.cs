/*
 * View model exposing two buttons, one to take the offer and one to discard it.
 */
using Assets.Scripts.UI.Window;
using UnityEngine.UI;

namespace Scripts.System.Tools.StarterPack.UI.DiscardPopup.ViewModel
{
    public interface IDiscardStarterPackViewModel : IViewModel
    {
        public Button TakeOfferButton { get; }
        public Button DiscardOfferButton { get; }
    }
}
