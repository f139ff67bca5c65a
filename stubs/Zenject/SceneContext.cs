// Stand-in for Zenject (dependency injection): SceneContext — a scene's container, its installers and the lifecycle it drives.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zenject
{
    /// <summary>
    /// The host adds the installers, then calls Run: the context makes its container (its parent is
    /// the container of the first scene context still alive, so a scene loaded on top of "main"
    /// sees main's bindings), runs the installers (ScriptableObjectInstallers, Installers, then
    /// InstallerPrefabs, each in list order), injects every behaviour that its scene held before
    /// the installers ran, inactive ones included, creates every local binding that has
    /// IInitializable, ITickable, IDisposable or ILateDisposable among its contracts, and calls
    /// Initialize in BindExecutionOrder order. Tick runs each frame before Update; when the context
    /// is destroyed (its scene unloads, or the player quits) it calls Dispose, then LateDispose.
    /// </summary>
    public class SceneContext : MonoBehaviour
    {
        static readonly List<SceneContext> s_running = new List<SceneContext>();

        public List<ScriptableObjectInstaller> ScriptableObjectInstallers = new List<ScriptableObjectInstaller>();
        public List<MonoInstaller> Installers = new List<MonoInstaller>();
        public List<MonoInstaller> InstallerPrefabs = new List<MonoInstaller>();

        List<ITickable> m_tickables = new List<ITickable>();
        List<IDisposable> m_disposables = new List<IDisposable>();
        List<ILateDisposable> m_lateDisposables = new List<ILateDisposable>();

        public DiContainer Container { get; private set; }

        public void Run()
        {
            if (Container != null) return;
            Container = new DiContainer(s_running.Count > 0 ? s_running[0].Container : null);
            s_running.Add(this);
            // Collected first: what the installers instantiate is injected as it is made.
            List<MonoBehaviour> sceneBehaviours = gameObject.scene.GetRootGameObjects()
                .SelectMany(root => root.GetComponentsInChildren<MonoBehaviour>(true))
                .Where(behaviour => behaviour != this && !(behaviour is MonoInstaller)).ToList();

            foreach (ScriptableObjectInstaller installer in ScriptableObjectInstallers) Install(installer, installer.InstallBindings);
            foreach (MonoInstaller installer in Installers) Install(installer, installer.InstallBindings);
            foreach (MonoInstaller prefab in InstallerPrefabs)
            {
                var installer = (MonoInstaller)Container.InstantiatePrefabForComponent(prefab.GetType(), prefab, transform, null);
                installer.InstallBindings();
            }

            foreach (MonoBehaviour behaviour in sceneBehaviours) Container.Inject(behaviour);

            List<IInitializable> initializables = Lifecycle<IInitializable>();
            m_tickables = Lifecycle<ITickable>();
            m_disposables = Lifecycle<IDisposable>();
            m_lateDisposables = Lifecycle<ILateDisposable>();
            EngineLoop.BeforeUpdate += Tick;
            foreach (IInitializable initializable in initializables) initializable.Initialize();
        }

        void Install(object installer, Action installBindings)
        {
            Container.Inject(installer);
            installBindings();
        }

        /// <summary>This container's own instances of the interface (bindings limited by WhenInjectedInto are left out), lowest execution order first.</summary>
        List<T> Lifecycle<T>() =>
            Container.ResolveLocal(typeof(T), null).Distinct(ReferenceEqualityComparer.Instance).Cast<T>()
                .OrderBy(o => Container.m_executionOrder.TryGetValue(o.GetType(), out int order) ? order : 0).ToList();

        void Tick()
        {
            foreach (ITickable tickable in m_tickables) tickable.Tick();
        }

        // on quit the contexts are destroyed first, the last run first, while the scenes' other objects still stand
        void OnApplicationQuit()
        {
            for (int i = s_running.Count - 1; i >= 0; i--)
                DestroyImmediate(s_running[i].gameObject);
        }

        void OnDestroy()
        {
            if (!s_running.Remove(this)) return;
            EngineLoop.BeforeUpdate -= Tick;
            foreach (IDisposable disposable in m_disposables) disposable.Dispose();
            foreach (ILateDisposable disposable in m_lateDisposables) disposable.LateDispose();
        }
    }
}
