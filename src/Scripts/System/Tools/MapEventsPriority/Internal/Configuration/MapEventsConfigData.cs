/*
 * One serialized entry that pairs an event type with its bar position and the element prefab to
 * instantiate for it.
 */
using System;
using Scripts.System.Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Configuration
{
    [Serializable]
    public sealed class MapEventsConfigData
    {
        public MapEventType MapEventType;
        public MapEventPositionType PositionType;
        public AbstractMapEventElement ElementPrefab;
    }
}
