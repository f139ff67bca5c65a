/*
 * Editor-created ScriptableObject installer that binds the MapEventsPriorityConfiguration assigned
 * in the inspector as one instance, so the map-event handlers can inject it.
 */
using Scripts.System.Tools.MapEventsPriority.Internal.Configuration;
using UnityEngine;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Installers
{
    [CreateAssetMenu(fileName = "MapEventsConfigInstaller", menuName = "Installers/MapEventsConfigInstaller")]
    public sealed class MapEventsConfigInstaller : ScriptableObjectInstaller<MapEventsConfigInstaller>
    {
        [SerializeField] private MapEventsPriorityConfiguration m_configuration;

        public override void InstallBindings() => Container
            .BindInstance(instance: m_configuration)
            .AsSingle();
    }
}
