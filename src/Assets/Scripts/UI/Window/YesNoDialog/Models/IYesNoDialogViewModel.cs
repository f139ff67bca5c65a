/*
 * Yes/no dialog view: both buttons, and separate text fields for the message, the header and each
 * button's label.
 */
using TMPro;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.YesNoDialog.Models
{
    public interface IYesNoDialogViewModel : IViewModel
    {
        Button YesButton { get; }
        Button NoButton { get; }
        TextMeshProUGUI TextMessage { get; }
        TextMeshProUGUI TextHeader { get; }
        TextMeshProUGUI TextYes { get; }
        TextMeshProUGUI TextNo { get; }
    }
}
