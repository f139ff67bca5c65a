/*
 * Map tab state that wires one button on init and clears its listeners on dispose; a click sends
 * events to move in-game panel elements, load the SB scene from the map, and close the tasks
 * window with the flag false.
 */
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.TasksController
{
    public class MapTasksStateController : SbTabState
    {
        [SerializeField] private Button m_sbButton;

        public override void InitializeState()
        {
            // Base setup runs before the button is wired.
            base.InitializeState();
            InitButtons();
        }

        public override void DisposeState()
        {
            base.DisposeState();
            UnInitButtons();
        }

        private void InitButtons()
        {
            m_sbButton.onClick.AddListener(OnSBButtonClick);
        }
        
        private void UnInitButtons()
        {
            // Removes every listener added in code to this button, not only OnSBButtonClick.
            m_sbButton.onClick.RemoveAllListeners();
        }

        private void OnSBButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.IngamePanelElementsMove(false);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLoadSBSceneFromMap(true);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseMainTasksWindowAnimated(false);
        }
    }
}
