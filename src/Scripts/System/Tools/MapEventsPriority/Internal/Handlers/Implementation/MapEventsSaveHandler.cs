/*
 * Persists a display priority for each map event type in the game state, with one key per type and
 * -1 meaning no slot. PreloadSavedElements reads every key into a cache and sets the running
 * maximum from the highest stored value. GenerateNextPriorityIndex gives an unassigned type max+1
 * and saves it; ResetPriorityIndexIfNeeded writes -1 back. ReturnSortedCollection lists types by
 * ascending priority. Preload must run first, because the other methods index the cache and throw
 * for a missing type. A second preload would throw on duplicate adds.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.DataBase;
using Scripts.System.Tools.MapEventsPriority.Internal.Abstraction;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Abstraction;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Handlers.Implementation
{
    internal sealed class MapEventsSaveHandler : IMapEventsSaveHandler
    {
        /// <summary>
        /// Marks "no priority" and is also the starting maximum, so the first index handed out is
        /// 0.
        /// </summary>
        private const int DefaultSaveValue = -1;
        private const string WheelOfFortuneSaveKey = "map_element_wof";
        private const string FreeCrystalsSaveKey = "map_element_freeCrystals";
        private const string WaterfallSaveKey = "map_element_waterfall_offer";
        private const string ShopSaveKey = "map_element_shop";
        private const string SafeSaveKey = "map_element_safe_offer";
        private const string BeginnerOfferSaveKey = "map_element_beginner_offer";
        private const string PersonalOfferSaveKey = "map_element_personal_offer";
        private const string RoyalOfferSaveKey = "map_element_royal_club";
        private const string NewYearOfferSaveKey = "map_element_new_year";
        private const string HalloweenOfferSaveKey = "map_element_halloween";
        private const string SnakeOfferSaveKey = "map_element_snake_offer";
        
        /// <summary>
        /// In-memory mirror of the stored values, filled only by PreloadSavedElements and updated
        /// by each save.
        /// </summary>
        private readonly Dictionary<MapEventType, int> m_cachedPriorities = new();
        private readonly DataBaseHolder m_dataBaseHolder;

        /// <summary>
        /// Only ever grows. A reset does not lower it, so indices leave gaps: if 0, 1 and 2 were
        /// assigned and 1 is reset, the next type still gets 3.
        /// </summary>
        private int m_currentMaxPriorityIndex;
        
        public MapEventsSaveHandler(DataBaseHolder dataBaseHolder) => m_dataBaseHolder = dataBaseHolder;
        
        public void PreloadSavedElements()
        {
            PreloadNewElement(eventType: MapEventType.Shop, saveKey: ShopSaveKey);
            PreloadNewElement(eventType: MapEventType.FreeCrystalsEvent, saveKey:  FreeCrystalsSaveKey);
            PreloadNewElement(eventType: MapEventType.WheelOfFortuneEvent, saveKey: WheelOfFortuneSaveKey);
            PreloadNewElement(eventType: MapEventType.SafeEvent, saveKey: SafeSaveKey);
            PreloadNewElement(eventType: MapEventType.WaterfallEvent, saveKey: WaterfallSaveKey);
            PreloadNewElement(eventType: MapEventType.SnakeOffer, saveKey: SnakeOfferSaveKey);
            
            PreloadNewElement(eventType: MapEventType.BeginnerOfferEvent, saveKey: BeginnerOfferSaveKey);
            PreloadNewElement(eventType: MapEventType.PersonalOfferEvent, saveKey: PersonalOfferSaveKey);
            PreloadNewElement(eventType: MapEventType.RoyalOffer, saveKey: RoyalOfferSaveKey);
            PreloadNewElement(eventType: MapEventType.NewYearOffer, saveKey: NewYearOfferSaveKey);
            PreloadNewElement(eventType: MapEventType.HalloweenOffer, saveKey: HalloweenOfferSaveKey);
            
            // The last item of the ascending list holds the highest priority. For example, with
            // Shop at 0 and SafeEvent at 2, the maximum becomes 2 and the next type gets 3. When
            // nothing is saved, the list holds every type at -1, so the maximum still becomes -1.
            var sortedKeys = ReturnSortedCollection();
            if (sortedKeys.Count > 0)
            {
                MapEventType lastElement = sortedKeys.Last();
                m_currentMaxPriorityIndex = m_cachedPriorities[key: lastElement];
                return;
            }
            
            m_currentMaxPriorityIndex = DefaultSaveValue;
        }
        
        /// <summary>
        /// If no stored value is non-negative (including an empty cache, where All returns true),
        /// returns every type in the cache's enumeration order, unsorted. Otherwise returns only
        /// types with a value of 0 or more, ordered by that value.
        /// </summary>
        public IReadOnlyCollection<MapEventType> ReturnSortedCollection()
        {
            bool isAllMinus = m_cachedPriorities.All(it => it.Value < 0);
            return isAllMinus
                ? m_cachedPriorities
                    .Keys
                    .ToList()
                : m_cachedPriorities
                    .OrderBy(keySelector: x => x.Value)
                    .Where(predicate: x => x.Value >= 0)
                    .ToDictionary(keySelector: x => x.Key, elementSelector: x => x.Value)
                    .Keys
                    .ToList()
                    .AsReadOnly();
        }

        /// <summary>
        /// The early return keeps an existing slot, so an element recreated from saved data keeps
        /// its place in the order.
        /// </summary>
        public void GenerateNextPriorityIndex<T>(MapEventType elementType) where T : IAbstractMapEventElement
        {
            // Throws KeyNotFoundException if the type was not preloaded.
            if (m_cachedPriorities[key: elementType] >= 0)
                return;
            
            m_currentMaxPriorityIndex++;

            m_cachedPriorities[key: elementType] = m_currentMaxPriorityIndex;
            SaveNewValue(type: elementType, value: m_currentMaxPriorityIndex);
        }

        public void ResetPriorityIndexIfNeeded(MapEventType eventType)
        {
            // Skips the write when the slot is already empty, avoiding a redundant save.
            if (m_cachedPriorities[key: eventType] < 0)
                return;
            
            m_cachedPriorities[key: eventType] = DefaultSaveValue;
            SaveNewValue(type: eventType, value: DefaultSaveValue);
        }

        private void PreloadNewElement(MapEventType eventType, string saveKey)
        {
            // Falls back to -1 when the key has never been stored.
            int savedValue = m_dataBaseHolder.GameState.GetStateIntValue(key: saveKey,
                defaultValue: DefaultSaveValue);
            
            m_cachedPriorities.Add(key: eventType, value: savedValue);
        }

        /// <summary>
        /// Each case must use the same key that PreloadSavedElements reads for that type, or saved
        /// values would not round-trip. A type without a case throws ArgumentOutOfRangeException.
        /// </summary>
        private void SaveNewValue(MapEventType type, int value)
        {
            switch (type)
            {
                case MapEventType.WheelOfFortuneEvent:
                    m_dataBaseHolder.GameState.SetState(key: WheelOfFortuneSaveKey, value: value);
                    break;
                case MapEventType.FreeCrystalsEvent:
                    m_dataBaseHolder.GameState.SetState(key: FreeCrystalsSaveKey, value: value);
                    break;
                case MapEventType.WaterfallEvent:
                    m_dataBaseHolder.GameState.SetState(key: WaterfallSaveKey, value: value);
                    break;
                case MapEventType.Shop:
                    m_dataBaseHolder.GameState.SetState(key: ShopSaveKey, value: value);
                    break;
                case MapEventType.SafeEvent:
                    m_dataBaseHolder.GameState.SetState(key: SafeSaveKey, value: value);
                    break;
                case MapEventType.BeginnerOfferEvent:
                    m_dataBaseHolder.GameState.SetState(key: BeginnerOfferSaveKey, value: value);
                    break;
                case MapEventType.PersonalOfferEvent:
                    m_dataBaseHolder.GameState.SetState(key: PersonalOfferSaveKey, value: value);
                    break;
                case MapEventType.RoyalOffer:
                    m_dataBaseHolder.GameState.SetState(key: RoyalOfferSaveKey, value: value);
                    break;
                case MapEventType.NewYearOffer:
                    m_dataBaseHolder.GameState.SetState(key: NewYearOfferSaveKey, value: value);
                    break;
                case MapEventType.HalloweenOffer:
                    m_dataBaseHolder.GameState.SetState(key: HalloweenOfferSaveKey, value: value);
                    break;
                case MapEventType.SnakeOffer:
                    m_dataBaseHolder.GameState.SetState(key: SnakeOfferSaveKey, value: value);
                    break;
                default:
                    throw new ArgumentOutOfRangeException(paramName: nameof(type), actualValue: type, message: null);
            }
        }
    }
}
