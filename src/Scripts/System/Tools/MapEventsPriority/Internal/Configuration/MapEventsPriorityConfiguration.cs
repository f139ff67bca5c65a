/*
 * ScriptableObject asset holding the editable list of per-event entries. The property returns that
 * same list instance, not a copy.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Configuration
{
    [CreateAssetMenu(menuName = "Configurations/Map Event Elements", fileName = "Map_Event_Elements_Config")]
    public sealed class MapEventsPriorityConfiguration : ScriptableObject
    {
        [SerializeField] private List<MapEventsConfigData> m_mapEventsConfigs;

        public List<MapEventsConfigData> MapEventsConfigs => m_mapEventsConfigs;
    }
}
