/*
 * Exposes the close button and the text of the build info window.
 */
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.BuildInfoWindow.Models
{
    public interface IBuildInfoWindowViewModel : IViewModel
    {
        Button CloseButton { get; }
        TextMeshProUGUI Text { get; }
    }
}
