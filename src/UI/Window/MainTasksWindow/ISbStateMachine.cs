using TMPro;

namespace UI.Window.MainTasksWindow
{
    /// <summary>
    /// Tab state machine of the main tasks window; states are registered before use.
    /// </summary>
    public interface ISbStateMachine
    {
        /// <summary>
        /// Must be called for every state that should be registered
        /// </summary>
        /// <param name="state">New state reference instance</param>
        void RegisterNewState<TState>(TState state) where TState : SbTabState;
        /// <summary>
        /// First method to call after initializing state. Used for settings some values after state registration.
        /// </summary>
        void InitializeState<TState>(TState state) where TState : SbTabState;
        /// <summary>
        /// Overload that also passes a text component to the state.
        /// </summary>
        void InitializeState<TState>(TState state, TextMeshProUGUI textComponent) where TState : SbTabState;
        /// <summary>
        /// Enters required state
        /// </summary>
        void Enter<TState>() where TState : SbTabState;
        /// <summary>
        /// Exits the states
        /// </summary>
        void ExitAllStates();
    }
}
