/*
 * View model with start and close buttons and two text fields, one for duration and one for
 * discount.
 */
using Assets.Scripts.UI.Window;
using TMPro;
using UnityEngine.UI;

namespace UI.Window.EventWindows.NewYear.ViewModel
{
    public interface INewYearPopupViewModel : IViewModel
    {
        Button StartButton { get; }
        Button CloseButton { get; }
        TextMeshProUGUI EventDurationText { get; }
        TextMeshProUGUI EventDiscountText { get; }
    }
}
