/*
 * Serializable inspector entry that pairs one special event type with the scene objects that
 * decorate it. EventsDecorController toggles those objects while that event is current.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.SpecialEvent.Events;
using UnityEngine;

namespace Assets.Scripts.Core.SpecialEvent.EventsDecor
{
    [global::System.Serializable]
    public class EventsDecorModel
    {
        [SerializeField] private SpecialEventType m_eventType;
        public SpecialEventType EventType => m_eventType;

        [SerializeField] private List<GameObject> m_eventDecorObjects = new List<GameObject>();
        public List<GameObject> EventDecorObjects => m_eventDecorObjects;
    }
}
