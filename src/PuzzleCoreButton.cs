/*
 * On button press, raises the core-loop puzzle button event unless a tutorial is currently active.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

public class PuzzleCoreButton : MonoBehaviour
{
    public void OnButtonDown()
    {
        if (!Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPuzzleButtonCoreLoopClick();
        }
    }
}
