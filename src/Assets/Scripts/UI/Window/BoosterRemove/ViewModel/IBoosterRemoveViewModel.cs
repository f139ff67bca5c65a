/*
 * View-model contract for the booster removal window: close and confirm buttons, header and body
 * texts, the removed booster image with its count text, and a crystal count text.
 */
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BoosterRemove.ViewModel
{
    public interface IBoosterRemoveViewModel : IViewModel
    {
        Button CloseWindowButton { get; }
        Button ConfirmButton { get; }
        TextMeshProUGUI HeaderText { get; }
        TextMeshProUGUI BodyText { get; }
        Image RemovedBoosterImage { get; }
        TextMeshProUGUI RemovedBoosterCountText { get; }
        TextMeshProUGUI CrystalCountText { get; }
    }
}
