/*
 * Serializable inspector list of decor entries, which EventsDecorController searches by event
 * type.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.SpecialEvent.EventsDecor
{
    [global::System.Serializable]
    public class EventsDecorViewModel
    {
        [SerializeField] private List<EventsDecorModel> m_eventModels = new List<EventsDecorModel>();
        public List<EventsDecorModel> EventModels => m_eventModels;
    }
}
