/*
 * Keeps one tab state per type and switches between them. RegisterNewState stores a state under
 * its type. Enter<T> exits the previously entered state and enters the one stored for T.
 * ExitAllStates and DisposeAllStates act on every registered state, while the InitializeState
 * overloads only forward to the state they are given.
 */
using System;
using TMPro;
using System.Collections.Generic;

namespace UI.Window.MainTasksWindow
{
    public class StarbuildingStateMachine : ISbStateMachine
    {
        private Dictionary<Type, SbTabState> m_states = new Dictionary<Type, SbTabState>();
        private SbTabState m_cachedState;

        public void RegisterNewState<TState>(TState state) where TState : SbTabState
        {
            // The key is the compile-time type argument, not the runtime type, and a repeat
            // registration for the same key is ignored, so the first instance is kept.
            if (m_states.ContainsKey(typeof(TState)))
            {
                return;
            }

            m_states.Add(typeof(TState), state);
        }

        public void InitializeState<TState>(TState state) where TState : SbTabState
        {
            state.InitializeState();
        }

        public void InitializeState<TState>(TState state, TextMeshProUGUI textComponent) where TState : SbTabState
        {
            state.InitializeState(textComponent);
        }

        public void Enter<TState>() where TState : SbTabState
        {
            TState state = ChangeState<TState>();
            state.Enter();
        }

        public void ExitAllStates()
        {
            foreach (SbTabState state in m_states.Values)
                state.Exit();
        }

        public void DisposeAllStates()
        {
            foreach (SbTabState state in m_states.Values)
                state.DisposeState();
        }

        private TState ChangeState<TState>() where TState : SbTabState
        {
            // The null check lets the first Enter, which has no earlier state, skip the exit;
            // GetState throws KeyNotFoundException for an unregistered type.
            m_cachedState?.Exit();
            TState newState = GetState<TState>();
            m_cachedState = newState;
            return newState;
        }

        private TState GetState<TState>() where TState : SbTabState
        {
            return m_states[typeof(TState)] as TState;
        }
    }
}
