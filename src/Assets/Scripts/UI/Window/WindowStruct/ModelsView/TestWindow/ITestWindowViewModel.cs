/*
 * Test window view: close and OK buttons plus one TextMeshPro text field.
 */
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.WindowStruct.ModelsView.TestWindow
{
    public interface ITestWindowViewModel : IViewModel
    {
        Button CloseButton { get; }
        Button OkButton { get; }
        TextMeshProUGUI Text { get; }
    }
}
