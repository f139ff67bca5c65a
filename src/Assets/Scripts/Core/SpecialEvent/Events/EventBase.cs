/*
 * Holds one special event's shop discounts, keyed by shop window element, along with its event
 * type and shop background. EventBuilder fills it in and SpecialEventsHolder keeps the results.
 */
using System.Collections.Generic;
using UnityEngine;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.SpecialEvent.Events
{
    public class EventBase : MonoBehaviour
    {
        private Dictionary<ShopWindowElementType, int> m_discounts = new Dictionary<ShopWindowElementType, int>();
        public Sprite shopBackground { get; set; }
        public SpecialEventType eventType { get; set; }

        public Dictionary<ShopWindowElementType, int> GetDictionary()
        {
            return m_discounts;
        }

        public void AddDictionary(ShopWindowElementType key, int value)
        {
            // Dictionary.Add throws on a key that is already present, so each element type can be
            // set only once per event.
            m_discounts.Add(key, value);
        }
    }
}
