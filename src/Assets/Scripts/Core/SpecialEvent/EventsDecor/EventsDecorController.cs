/*
 * Switches the decor GameObjects of the currently active special events on or off. For each event
 * that SpecialEventsHolder returns, it looks up the EventsDecorModel with the same event type in
 * the view model. It then sets every object in that model's list active or inactive, and skips
 * events that have no matching model.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.SpecialEvent.Events;
using UnityEngine;

namespace Assets.Scripts.Core.SpecialEvent.EventsDecor
{
    public class EventsDecorController
    {
        private readonly EventsDecorViewModel m_viewModel;
        private readonly SpecialEventsHolder m_specialEventsHolder;

        public EventsDecorController(EventsDecorViewModel viewModel, 
            SpecialEventsHolder specialEventsHolder)
        {
            m_viewModel = viewModel;
            m_specialEventsHolder = specialEventsHolder;
        }

        public void EnableDecorView()
        {
            // The holder returns an empty list while its active flag is off, so in that state
            // nothing is toggled, even if events were built.
            if (HasAnyActiveEvents() == false)
                return;
            
            CheckCurrentEvents(true);
        }

        public void DisableDecorView()
        {
            if (HasAnyActiveEvents() == false)
                return;
            
            CheckCurrentEvents(false);
        }

        private bool HasAnyActiveEvents()
        {
            return m_specialEventsHolder.GetCurrentEventsList().Count > 0;
        }

        private void CheckCurrentEvents(bool status)
        {
            foreach (var currentEvent in m_specialEventsHolder.GetCurrentEventsList())
            {
                var currentType = currentEvent.eventType;
                // List.Find returns the first match, so if several models share an event type,
                // only the first one's objects are switched.
                var foundModel = m_viewModel.EventModels.Find(it => it.EventType == currentType);

                if (foundModel != null)
                {
                    SwitchDecorationStatus(foundModel.EventDecorObjects, status);
                }
            }
        }

        private void SwitchDecorationStatus(List<GameObject> currentDecorObjects, bool decorationStatus)
        {
            foreach (var decorObject in currentDecorObjects)
            {
                decorObject.SetActive(decorationStatus);
            }
        }
    }
}
