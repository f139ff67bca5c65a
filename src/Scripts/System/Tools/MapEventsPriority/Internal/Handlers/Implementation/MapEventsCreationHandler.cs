/*
 * Instantiates map event UI elements from prefabs listed in the priority configuration, placing
 * each under the left or right bar. Initialize must supply both bar parents before
 * CreateMapElement is called. Each prefab goes through the Zenject container, which injects its
 * dependencies.
 */
using Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Configuration;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Abstraction;
using UnityEngine;
using Zenject;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Implementation
{
    internal sealed class MapEventsCreationHandler : IMapEventsCreationHandler
    {
        private readonly MapEventsPriorityConfiguration m_priorityConfiguration;
        private readonly DiContainer m_diContainer;

        /// <summary>
        /// Both parents stay null until Initialize runs.
        /// </summary>
        private RectTransform m_leftBarParent;
        private RectTransform m_rightBarParent;

        public MapEventsCreationHandler(
            MapEventsPriorityConfiguration priorityConfiguration,
            DiContainer diContainer)
        {
            m_priorityConfiguration = priorityConfiguration;
            m_diContainer = diContainer;
        }

        public void Initialize(RectTransform leftBarParent, RectTransform rightBarParent)
        {
            m_leftBarParent = leftBarParent;
            m_rightBarParent = rightBarParent;
        }

        public T CreateMapElement<T>(MapEventType elementType) where T : IAbstractMapEventElement
        {
            // Uses the first config entry whose type matches; the configuration is expected to
            // hold an entry for every type requested.
            var sceneElementData = m_priorityConfiguration.MapEventsConfigs.Find(it => it.MapEventType == elementType); 
            var rootParent = ParseParent(sceneElementData.PositionType);
            
            return m_diContainer.InstantiatePrefabForComponent<T>(sceneElementData.ElementPrefab, rootParent);
        }

        private RectTransform ParseParent(MapEventPositionType positionType)
        {
            // Any position type other than LeftSide, including unknown values, falls back to the
            // right bar.
            return positionType switch
            {
                MapEventPositionType.LeftSide => m_leftBarParent,
                MapEventPositionType.RightSide => m_rightBarParent,
                _ => m_rightBarParent
            };
        }
    }
}
