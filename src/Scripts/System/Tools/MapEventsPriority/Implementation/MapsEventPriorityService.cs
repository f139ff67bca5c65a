/*
 * Keeps one map side-bar element per MapEventType in a cache and decides for each type whether to
 * update it, create it, or clear its saved priority. Initialize prepares the creation handler with
 * the two bar parents, loads stored priorities, then recreates elements in ascending saved
 * priority so previously shown events return in their earlier order. CreateOrUpdate then walks
 * every handled type in a fixed sequence. Newly created elements take the next priority from the
 * save handler. A type that fails its creation condition, or that is closed, has its priority
 * reset to -1. Dispose disposes each cached element but neither clears the cache nor destroys the
 * objects.
 */
using System.Collections.Generic;
using Scripts.System.Tools.MapEventsPriority.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation;
using UnityEngine;

namespace Scripts.System.Tools.MapEventsPriority.Implementation
{
    public sealed class MapsEventPriorityService : IMapsEventPriorityService
    {
        private readonly IMapEventsSaveHandler m_mapEventsSaveHandler;
        private readonly IMapEventsCreationHandler m_mapEventsCreationHandler;
        private readonly IMapEventsConditionHandler m_mapEventsConditionHandler;
        
        /// <summary>
        /// At most one element per type. The IsAlreadyCreated check before creation keeps the Add
        /// in HandleElementCreation from throwing on a duplicate key.
        /// </summary>
        private readonly Dictionary<MapEventType, IAbstractMapEventElement> m_cachedMapElements = new();

        public MapsEventPriorityService(IMapEventsSaveHandler mapEventsSaveHandler,
            IMapEventsCreationHandler mapEventsCreationHandler, IMapEventsConditionHandler mapEventsConditionHandler)
        {
            m_mapEventsSaveHandler = mapEventsSaveHandler;
            m_mapEventsCreationHandler = mapEventsCreationHandler;
            m_mapEventsConditionHandler = mapEventsConditionHandler;
        }

        /// <summary>
        /// Order matters. Parents must exist before any element is created. Priorities must be
        /// preloaded before recreation, because both the sorted list and the priority updates index
        /// the save handler's cache.
        /// </summary>
        public void Initialize(RectTransform leftBarParent, RectTransform rightBarParent)
        {
            m_mapEventsCreationHandler.Initialize(leftBarParent: leftBarParent, rightBarParent: rightBarParent);
            m_mapEventsSaveHandler.PreloadSavedElements();
            CreateFromSavedCollection();
        }

        /// <summary>
        /// The call order sets priorities among types created in the same pass. For example, with
        /// nothing saved, if only Shop and SafeEvent qualify, Shop gets 0 and SafeEvent gets 1.
        /// </summary>
        public void CreateOrUpdate()
        {
            CreateOrUpdate<ShopMapEventElement>(elementType: MapEventType.Shop);
            CreateOrUpdate<FreeCrystalsMapEventElement>(elementType: MapEventType.FreeCrystalsEvent);
            CreateOrUpdate<SafeMapEventElement>(elementType: MapEventType.SafeEvent);
            CreateOrUpdate<BeginnerOfferMapEventElement>(elementType: MapEventType.BeginnerOfferEvent);
            CreateOrUpdate<PersonalOfferMapEventElement>(elementType: MapEventType.PersonalOfferEvent);
            CreateOrUpdate<WheelOfFortuneMapEventElement>(elementType: MapEventType.WheelOfFortuneEvent);
            CreateOrUpdate<WaterfallMapEventElement>(elementType: MapEventType.WaterfallEvent);
            CreateOrUpdate<MapSnakeOfferElement>(elementType: MapEventType.SnakeOffer);
            CreateOrUpdate<RoyalClubMapEventElement>(elementType: MapEventType.RoyalOffer);
            CreateOrUpdate<NewYearMapEventElement>(elementType: MapEventType.NewYearOffer);
            CreateOrUpdate<HalloweenMapEventElement>(elementType: MapEventType.HalloweenOffer);
        }

        /// <summary>
        /// Does nothing for a type that is not cached. The priority is cleared before removal, so
        /// if the event is created again later it gets a new index at the end of the order.
        /// </summary>
        public void CloseFinishedElement(MapEventType elementToClose)
        {
            if (IsAlreadyCreated(elementType: elementToClose) is false)
                return;

            IAbstractMapEventElement eventElement = m_cachedMapElements[key: elementToClose];
            m_mapEventsSaveHandler.ResetPriorityIndexIfNeeded(eventType: elementToClose);
            m_cachedMapElements.Remove(key: elementToClose);
            eventElement.Dispose();
            
            // Unity's overloaded comparison treats an already-destroyed object as null, so it is
            // not destroyed twice.
            if(eventElement.ElementObject != null)
                Object.Destroy(obj: eventElement.ElementObject);
        }

        public void Dispose()
        {
            foreach (IAbstractMapEventElement eventElement in m_cachedMapElements.Values)
            {
                eventElement.Dispose();
            }
        }

        /// <summary>
        /// When no priorities are saved, the save handler returns every type, so each one still
        /// goes through the creation condition. Recreated types that already hold a saved index
        /// keep it, because GenerateNextPriorityIndex returns early for non-negative values.
        /// </summary>
        private void CreateFromSavedCollection()
        {
            IReadOnlyCollection<MapEventType> elementTypeList = m_mapEventsSaveHandler.ReturnSortedCollection();
            foreach (MapEventType elementType in elementTypeList)
            {
                // A type without a case here is skipped rather than rejected.
                switch (elementType)
                {
                    case MapEventType.BeginnerOfferEvent:
                        CreateOrUpdate<BeginnerOfferMapEventElement>(elementType: elementType);
                        break;
                    case MapEventType.FreeCrystalsEvent:
                        CreateOrUpdate<FreeCrystalsMapEventElement>(elementType: elementType);
                        break;
                    case MapEventType.PersonalOfferEvent:
                        CreateOrUpdate<PersonalOfferMapEventElement>(elementType: elementType);
                        break;
                    case MapEventType.RoyalOffer:
                        CreateOrUpdate<RoyalClubMapEventElement>(elementType: elementType);
                        break;
                    case MapEventType.SafeEvent:
                        CreateOrUpdate<SafeMapEventElement>(elementType);
                        break;
                    case MapEventType.Shop:
                        CreateOrUpdate<ShopMapEventElement>(elementType);
                        break;
                    case MapEventType.WheelOfFortuneEvent:
                        CreateOrUpdate<WheelOfFortuneMapEventElement>(elementType);
                        break;
                    case MapEventType.NewYearOffer:
                        CreateOrUpdate<NewYearMapEventElement>(elementType);
                        break;
                    case MapEventType.HalloweenOffer:
                        CreateOrUpdate<HalloweenMapEventElement>(elementType);
                        break;
                    case MapEventType.WaterfallEvent:
                        CreateOrUpdate<WaterfallMapEventElement>(elementType);
                        break;
                    case MapEventType.SnakeOffer:
                        CreateOrUpdate<MapSnakeOfferElement>(elementType);
                        break;
                }
            }
        }

        /// <summary>
        /// Three outcomes: an existing element is refreshed, a qualifying new one is built, and
        /// otherwise any stored priority for the type is cleared so it stops holding a slot.
        /// </summary>
        private void CreateOrUpdate<T>(MapEventType elementType) where T : IAbstractMapEventElement
        {
            if (IsAlreadyCreated(elementType: elementType))
            {
                HandleElementUpdate(elementType: elementType);
            }
            else if (NeedNewCreation(elementType: elementType))
            {
                HandleElementCreation<T>(elementType: elementType);
            }
            else
            {
                m_mapEventsSaveHandler.ResetPriorityIndexIfNeeded(eventType: elementType);
            }
        }

        private bool IsAlreadyCreated(MapEventType elementType) => m_cachedMapElements.ContainsKey(key: elementType);

        private bool NeedNewCreation(MapEventType elementType) =>
            m_mapEventsConditionHandler.CheckEventConditionForCreation(mapEventType: elementType);

        private void HandleElementUpdate(MapEventType elementType) =>
            m_cachedMapElements[key: elementType].UpdateElement();

        /// <summary>
        /// Create, assign the priority, Initialize, first UpdateElement, then cache. If any step
        /// throws, the element is never cached, so a later pass tries again.
        /// </summary>
        private void HandleElementCreation<T>(MapEventType elementType) where T : IAbstractMapEventElement
        {
            T eventElement = m_mapEventsCreationHandler.CreateMapElement<T>(elementType: elementType);
            m_mapEventsSaveHandler.GenerateNextPriorityIndex<T>(elementType: elementType);

            eventElement.Initialize();
            eventElement.UpdateElement();
            m_cachedMapElements.Add(key: elementType, value: eventElement);
        }
    }
}
