/*
 * Gives the puzzle window's root rect, a congratulation text, a tap-to-continue text with its
 * animator controller, and a close button.
 */
namespace Assets.Scripts.UI.Window.PuzzleWindow.ViewModel
{
    using UnityEngine;
    using TMPro;
    using UnityEngine.UI;
    using Assets.Scripts.System.Tools.TapToContinueAnimator;

    public interface IPuzzleWindowViewModel : IViewModel
    {
        RectTransform PuzzleWindowRect { get; }
        TextMeshProUGUI CongratulationText { get; }
        TextMeshProUGUI TapToContinueText { get; }
        Button CloseButton { get; }
        TapToContinueAnimatorController TapToContinueAnimator { get; }
    }
}
