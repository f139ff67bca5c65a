/*
 * Base tab component: every OpenTab overload only activates the GameObject and ignores its
 * arguments, and CloseTab deactivates it; subclasses may override any of them.
 */
using Assets.Scripts.UI.Window;
using TMPro;
using UnityEngine;

namespace UI.Window.MainTasksWindow
{
    public class TaskTab : MonoBehaviour
    {
        public virtual void OpenTab()
        {
            gameObject.SetActive(true);
        }

        public virtual void OpenTab(TextMeshProUGUI starCountText, IWindow currentWindow)
        {
            gameObject.SetActive(true);
        }

        public virtual void OpenTab(IWindow currentWindow)
        {
            gameObject.SetActive(true);
        }

        public virtual void CloseTab()
        {
            gameObject.SetActive(false);
        }
    }
}
