using UnityEngine;

namespace UI.Window.MainTasksWindow
{
    /// <summary>
    /// Defines object to be executable by state machine
    /// </summary>
    public interface ISbTabState
    {
        /// <summary>
        /// Called to set initial parameters for state
        /// </summary>
        void InitializeState();
        /// <summary>
        /// Called to enter the state (not executed until called)
        /// </summary>
        void Enter();
        /// <summary>
        /// Called to exit the state
        /// </summary>
        void Exit();
        /// <summary>
        /// Called when disposing the state machine
        /// </summary>
        void DisposeState();
    }
}
