using System.Collections.Generic;
using Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Abstraction
{
    /// <summary>
    /// Handler for storing map events save data.
    /// </summary>
    public interface IMapEventsSaveHandler
    {
        /// <summary>
        /// Loads the stored elements into memory, so it runs before the sorting and priority index
        /// methods read them.
        /// </summary>
        void PreloadSavedElements();

        /// <summary>
        /// Returns collection that sorted by event element type.
        /// </summary>
        IReadOnlyCollection<MapEventType> ReturnSortedCollection();

        /// <summary>
        /// Increments priority index to 1 value.
        /// </summary>
        void GenerateNextPriorityIndex<T>(MapEventType elementType) where T : IAbstractMapEventElement;

        /// <summary>
        /// Resets priority index to 0.
        /// </summary>
        void ResetPriorityIndexIfNeeded(MapEventType eventType);
    }
}
