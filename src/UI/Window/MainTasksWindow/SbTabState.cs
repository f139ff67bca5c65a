/*
 * Base tab state for the tab state machine: Enter shows its GameObject, Exit hides it, and the
 * initialize and dispose hooks do nothing here.
 */
using TMPro;
using UnityEngine;

namespace UI.Window.MainTasksWindow
{
    public class SbTabState : MonoBehaviour, ISbTabState
    {
        public virtual void InitializeState() { }
        public virtual void InitializeState(TextMeshProUGUI textComponent) { }

        public virtual void Enter()
        {
            gameObject.SetActive(true);
        }

        public virtual void Exit()
        {
            gameObject.SetActive(false);
        }

        public virtual void DisposeState() { }
    }
}
