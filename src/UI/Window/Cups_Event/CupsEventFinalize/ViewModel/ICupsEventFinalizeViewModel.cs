/*
 * View model with close and confirm buttons, timer and body text fields, and the decorations and
 * confirm GameObjects.
 */
using Assets.Scripts.UI.Window;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.Cups_Event.CupsEventFinalize.ViewModel
{
    public interface ICupsEventFinalizeViewModel : IViewModel
    {
        Button CloseButton { get; }
        Button ConfirmButton { get; }
        TextMeshProUGUI TimerText { get; }
        TextMeshProUGUI BodyText { get; }
        GameObject DecorationsObject { get; }
        GameObject ConfirmObject { get; }
    }
}
