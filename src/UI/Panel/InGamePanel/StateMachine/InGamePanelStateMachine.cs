/*
 * Stores panel states by type and tracks one current state plus a list of stacked states. Enter
 * swaps the current state, exiting the old one first. EnterMultiple adds states without touching
 * the current one, and ExitMultiple or ExitAllStates leave them. A type must be registered before
 * it is entered.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.Level;

namespace UI.Panel.InGamePanel.StateMachine
{
    public class InGamePanelStateMachine : IInGamePanelStateMachine
    {
        /// <summary>
        /// Keys are the generic type argument at registration, which is the caller's declared type
        /// and not necessarily the runtime type.
        /// </summary>
        private Dictionary<Type, InGamePanelState> m_states;
        /// <summary>
        /// Null until the first Enter and again after ExitAllStates.
        /// </summary>
        private InGamePanelState m_cachedState;

        /// <summary>
        /// The same instance can appear twice, and each listed entry is exited.
        /// </summary>
        private List<InGamePanelState> m_cachedStates;

        public InGamePanelStateMachine()
        {
            m_states = new Dictionary<Type, InGamePanelState>();
            m_cachedStates = new List<InGamePanelState>();
        }

        public void RegisterNewState<TState>(TState state) where TState : InGamePanelState
        {
            // A repeated registration of the same type keeps the first instance.
            if (m_states.ContainsKey(typeof(TState)))
                return;

            m_states.Add(typeof(TState), state);
        }

        public void InitializeState<TState>(TState state) where TState : InGamePanelState
        {
            state.Initialize();
        }

        public void Enter<TState>() where TState : InGamePanelState
        {
            TState state = ChangeState<TState>();
            state.Enter();
        }
        
        public void EnterMultiple<TState>() where TState : InGamePanelState
        {
            TState state = GetState<TState>();
            state.Enter();
            m_cachedStates.Add(state);
        }
        
        public void EnterMultiple<TState>(LevelModel levelModel) where TState : InGamePanelState
        {
            TState state = GetState<TState>();
            state.Enter(levelModel);
            m_cachedStates.Add(state);
        }

        /// <summary>
        /// States are exited and then removed from the list.
        /// </summary>
        public void ExitMultiple()
        {
            foreach (var state in m_cachedStates)
            {
                state.Exit();
            }
            m_cachedStates.Clear();
        }
        
        public void ExitAllStates()
        {
            foreach (var state in m_cachedStates)
            {
                state.Exit();
            }
            m_cachedStates.Clear();

            m_cachedState?.Exit();
            m_cachedState = null;
        }
        
        public void DisposeAllStates()
        {
            // Dispose runs without any Exit, and the dictionary is kept.
            foreach (var state in m_states.Values)
            {
                state.Dispose();
            }
        }

        private TState ChangeState<TState>() where TState : InGamePanelState
        {
            // The old state exits before the lookup, so entering the current type again exits and
            // re-enters the same instance.
            m_cachedState?.Exit();

            TState state = GetState<TState>();
            m_cachedState = state;
            return state;
        }

        private TState GetState<TState>() where TState : InGamePanelState
        {
            // The dictionary indexer throws KeyNotFoundException for a type that was never
            // registered.
            return (TState)m_states[typeof(TState)];
        }
    }
}
