/*
 * Contract for a free crystal window's view model, exposing the crystal count text and the claim
 * and close buttons.
 */
using Assets.Scripts.UI.Window;
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.System.Tools.FreeCrystalWindow.UI.ViewModel
{
    public interface IFreeCrystalViewModel : IViewModel
    {
        TextMeshProUGUI CrystalCountText { get; }
        Button ClaimButton { get; }
        Button CloseButton { get; }
    }
}
