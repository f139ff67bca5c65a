/*
 * Registers and initializes InGamePanelState instances, enters them by type alone, singly or
 * several at once, and exits or disposes them in bulk.
 */
namespace UI.Panel.InGamePanel.StateMachine
{
    public interface IInGamePanelStateMachine
    {
        void RegisterNewState<TState>(TState state) where TState : InGamePanelState;
        void InitializeState<TState>(TState state) where TState : InGamePanelState;
        void Enter<TState>() where TState : InGamePanelState;
        void ExitMultiple();
        void EnterMultiple<TState>() where TState : InGamePanelState;
        void ExitAllStates();
        void DisposeAllStates();
    }
}
