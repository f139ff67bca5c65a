/*
 * No-ad-placement popup view: the close and refresh buttons.
 */
using UnityEngine.UI;

namespace Scripts.System.Tools.AdsChargesCheck.UI.NoAdPlacementPopup.ViewModel
{
    public interface INoAdPlacementViewModel : Assets.Scripts.UI.Window.IViewModel
    {
        Button CloseButton { get; }
        Button RefreshButton { get; }
    }
}
