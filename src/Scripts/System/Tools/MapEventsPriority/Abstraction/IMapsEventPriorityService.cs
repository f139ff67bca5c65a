/*
 * Map event priority service: Initialize takes the left and right bar parents, and the other
 * members create or update events, close one finished MapEventType, and dispose.
 */
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using UnityEngine;

namespace Scripts.System.Tools.MapEventsPriority.Abstraction
{
    public interface IMapsEventPriorityService
    {
        void Initialize(RectTransform leftBarParent, RectTransform rightBarParent);
        void CreateOrUpdate();
        void CloseFinishedElement(MapEventType elementToClose);
        void Dispose();
    }
}
