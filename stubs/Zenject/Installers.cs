// Stand-in for Zenject (dependency injection): installers — plain, MonoBehaviour and ScriptableObject ones.
using UnityEngine;

namespace Zenject
{
    /// <summary>A plain installer; Installer&lt;T&gt;.Install(Container) builds and runs one.</summary>
    public abstract class InstallerBase
    {
        [Inject] DiContainer m_container;

        protected DiContainer Container => m_container;

        public abstract void InstallBindings();
    }

    public abstract class Installer<TDerived> : InstallerBase where TDerived : Installer<TDerived>
    {
        public static void Install(DiContainer container) => container.Instantiate<TDerived>().InstallBindings();
    }

    /// <summary>An installer component that a SceneContext lists.</summary>
    public abstract class MonoInstaller : MonoBehaviour
    {
        [Inject] DiContainer m_container;

        protected DiContainer Container => m_container;

        public abstract void InstallBindings();
    }

    /// <summary>An installer asset that a SceneContext lists.</summary>
    public abstract class ScriptableObjectInstaller : ScriptableObject
    {
        [Inject] DiContainer m_container;

        protected DiContainer Container => m_container;

        public abstract void InstallBindings();
    }

    public abstract class ScriptableObjectInstaller<TDerived> : ScriptableObjectInstaller
        where TDerived : ScriptableObjectInstaller<TDerived>
    {
    }
}
