/*
 * Creation handler: it receives the left and right bar parents, and it builds a map element whose
 * concrete type T is chosen by the caller and constrained to IAbstractMapEventElement.
 */
using Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using UnityEngine;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Abstraction
{
    public interface IMapEventsCreationHandler
    {
        void Initialize(RectTransform leftBarParent, RectTransform rightBarParent);
        T CreateMapElement<T>(MapEventType elementType) where T: IAbstractMapEventElement;
    }
}
