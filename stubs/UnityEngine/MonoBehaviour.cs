// Stand-in for the Unity engine (UnityEngine.MonoBehaviour): the script lifecycle (messages found by reflection), coroutines and Invoke, driven by EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken, m_OnEnableCalled, m_Started;

        // ---- lifecycle (called by the engine stand-in) ----

        internal void Activate()
        {
            if (m_Destroyed || Lifecycle.Suspended) return;
            if (!m_Awoken)
            {
                m_Awoken = true;
                Lifecycle.Register(this);
                Message("Awake");
                if (m_Destroyed || !m_GameObject.activeInHierarchy) return;
            }
            if (enabled && !m_OnEnableCalled)
            {
                m_OnEnableCalled = true;
                Message("OnEnable");
            }
        }

        internal void Deactivate(bool objectInactive)
        {
            if (m_OnEnableCalled)
            {
                m_OnEnableCalled = false;
                Message("OnDisable");
            }
            if (objectInactive) StopAllCoroutines();
        }

        internal void EnabledChanged()
        {
            if (m_Destroyed || m_GameObject == null || !m_GameObject.activeInHierarchy) return;
            if (enabled) Activate();
            else Deactivate(false);
        }

        internal void Destroyed()
        {
            if (m_Destroyed) return;
            Deactivate(true);
            if (m_Awoken) Message("OnDestroy");
            Lifecycle.CancelInvokes(this, null);
            Lifecycle.Unregister(this);
        }

        internal object Message(string name, params object[] args) => Lifecycle.Send(this, name, args);

        // ---- coroutines ----

        public Coroutine StartCoroutine(IEnumerator routine) => StartCoroutine(routine, null);

        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var m = Lifecycle.FindMethod(GetType(), methodName);
            if (m == null)
            {
                Debug.LogError($"Coroutine '{methodName}' couldn't be started!");
                return null;
            }
            object[] args = m.GetParameters().Length == 1 ? new[] { value } : Array.Empty<object>();
            return StartCoroutine((IEnumerator)m.Invoke(this, args), methodName);
        }

        Coroutine StartCoroutine(IEnumerator routine, string methodName)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (m_Destroyed || !m_GameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{name}' is inactive!");
                return null;
            }
            var c = new Coroutine(this, routine, methodName);
            Coroutine.s_Running.Add(c);
            c.Step(false);
            return c;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine c in Coroutine.s_Running.ToArray())
                if (c.m_Owner == this && c.m_Root == routine) c.Stop();
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.m_Owner == this) routine.Stop();
        }

        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Coroutine.s_Running.ToArray())
                if (c.m_Owner == this && c.m_MethodName == methodName) c.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in Coroutine.s_Running.ToArray())
                if (c.m_Owner == this) c.Stop();
        }

        // ---- Invoke ----

        public void Invoke(string methodName, float time) => Lifecycle.AddInvoke(this, methodName, time, -1f);
        /// <summary>
        /// This stub runs a rate of zero or less once, like Invoke. Unity also runs a rate of zero
        /// once, but throws a UnityException for any other rate up to 0.00001, negatives included,
        /// which this stub accepts.
        /// </summary>
        public void InvokeRepeating(string methodName, float time, float repeatRate) => Lifecycle.AddInvoke(this, methodName, time, repeatRate);
        public void CancelInvoke() => Lifecycle.CancelInvokes(this, null);
        public void CancelInvoke(string methodName) => Lifecycle.CancelInvokes(this, methodName);
        public bool IsInvoking() => Lifecycle.IsInvoking(this, null);
        public bool IsInvoking(string methodName) => Lifecycle.IsInvoking(this, methodName);
    }
}
