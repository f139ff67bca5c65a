/*
 * Info window variant that, on Show, sets the label for the number of acquired puzzles and plays a
 * puzzle pickup sound through the shared audio controller.
 */
using TMPro;
using UnityEngine;

public class PuzzleAcquiredWindow : Assets.Scripts.UI.Window.InfoWindow
{
    [SerializeField]
    private TextMeshProUGUI m_puzzlesNumber;

    public void Show(int puzzlesNumber)
    {
        base.Show();

        m_puzzlesNumber.text = puzzlesNumber.ToString();
        Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance.AudioController.PlaySound("puzzle/puzzle_get");
    }
}
