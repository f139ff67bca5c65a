/*
 * Decides, for each MapEventType, whether that event's conditions allow it to be created.
 */
using Scripts.System.Tools.MapEventsPriority.Internal.Data;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Abstraction
{
    public interface IMapEventsConditionHandler
    {
        bool CheckEventConditionForCreation(MapEventType mapEventType);
    }
}
