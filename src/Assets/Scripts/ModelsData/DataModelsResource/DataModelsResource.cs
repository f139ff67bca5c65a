/*
 * Holds four groups of bundle names that are edited in the Unity Inspector on a ScriptableObject
 * asset, and publishes each group to the Zenject container so other classes can receive them by
 * injection. The asset is created from the Installers menu. When the installer runs,
 * InstallBindings binds the exact objects assigned to the public fields. Each nested class wraps
 * serialized private strings behind read-only properties, and the history group carries two names
 * instead of one.
 */
using System;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.ModelsData.DataModelsResource
{
    [CreateAssetMenu(fileName = "DataModelsResource", menuName = "Installers/DataModelsResource")]
    public class DataModelsResource : ScriptableObjectInstaller<DataModelsResource>
    {
        public MapBandle Map;
        public SBBandle StarBuilding;
        public PazzleBundl Pazzle;
        public HistoryBandl History;

        /// <summary>
        /// Each BindInstance registers the serialized object itself as a single instance, so every
        /// consumer of a given type receives that same object.
        /// </summary>
        public override void InstallBindings()
        {
            Container.BindInstance(Map).AsSingle();
            Container.BindInstance(StarBuilding).AsSingle();
            Container.BindInstance(Pazzle).AsSingle();
            Container.BindInstance(History).AsSingle();
        }

        [Serializable]
        public class MapBandle
        {
            [SerializeField] private string m_nameBandle = string.Empty;

            public string Name { get { return m_nameBandle; } }
        }
        
        [Serializable]
        public class SBBandle
        {
            [SerializeField] private string m_nameBandle = string.Empty;

            public string Name { get { return m_nameBandle; } }
        }
        
        [Serializable]
        public class PazzleBundl
        {
            [SerializeField] private string m_nameBandle = string.Empty;

            public string Name { get { return m_nameBandle; } }
        }
        
        [Serializable]
        public class HistoryBandl
        {
            [SerializeField] private string m_nameBeginBandle = string.Empty;
            [SerializeField] private string m_nameEndBandle = string.Empty;

            public string NameBegin { get { return m_nameBeginBandle; } }
            public string NameEnd { get { return m_nameEndBandle; } }
        }
    }
}
