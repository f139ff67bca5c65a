/*
 * Switches decoration objects on and off according to the special events that are currently
 * running. For each active event, the first model with a matching EventType is applied: its
 * disable list is turned off, then its enable list is turned on. Start does this automatically
 * unless m_automaticHandle is cleared. CheckForEventActiveByIndex lets callers instead enable just
 * one entry of the enable list.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.SpecialEvent.Events;
using Assets.Scripts.System.Application;
using UnityEngine;
using UnityEngine.Serialization;

namespace UI.Tools.SpecialEventDecorator
{
    public class SpecialEventDecorationHandler : MonoBehaviour
    {
        [SerializeField] private bool m_automaticHandle = true;
        [SerializeField] private List<SpecialEventDecorationModel> m_models = new List<SpecialEventDecorationModel>();

        private void Start()
        {
            if (m_automaticHandle)
            {
                CheckForEventActive();
            }
        }

        /// <summary>
        /// When several active events have models, each is applied in list order, so a later model
        /// can re-enable or disable objects set by an earlier one.
        /// </summary>
        public void CheckForEventActiveByIndex(int activationIndex)
        {
            foreach (var eventType in ApplicationContainer.Instance.SpecialEventsHolder
                         .GetCurrentEventsList())
            {
                // List.Find returns the first model with this event type, so duplicate entries for
                // one type after the first are never used.
                var decor = m_models.Find(it => it.EventType == eventType.eventType);

                if (decor != null)
                {
                    ActivateModelViewByIndex(decor, activationIndex);
                }
            }
        }
        
        private void CheckForEventActive()
        {
            foreach (var eventType in ApplicationContainer.Instance.SpecialEventsHolder
                         .GetCurrentEventsList())
            {
                var decor = m_models.Find(it => it.EventType == eventType.eventType);

                if (decor != null)
                {
                    ActivateModelView(decor);
                }
            }
        }

        /// <summary>
        /// Disabling runs before enabling, so an object listed in both ends up active.
        /// </summary>
        private void ActivateModelView(SpecialEventDecorationModel model)
        {
            if (model.ElementsToDisable.Count > 0)
            {
                for (int i = 0; i < model.ElementsToDisable.Count; i++)
                {
                    model.ElementsToDisable[i].SetActive(false);
                }
            }

            if (model.ElementsToEnable.Count > 0)
            {
                for (int i = 0; i < model.ElementsToEnable.Count; i++)
                {
                    model.ElementsToEnable[i].SetActive(true);
                }
            }
        }
        
        /// <summary>
        /// Every disable entry is turned off, but only the enable entry at activationIndex is
        /// turned on. With 3 entries, index 1 enables only the second, and index 3 enables nothing.
        /// activationIndex must be non-negative: a negative value passes the count check and makes
        /// the list indexer throw.
        /// </summary>
        private void ActivateModelViewByIndex(SpecialEventDecorationModel model, int activationIndex)
        {
            if (model.ElementsToDisable.Count > 0)
            {
                for (int i = 0; i < model.ElementsToDisable.Count; i++)
                {
                    model.ElementsToDisable[i].SetActive(false);
                }
            }

            if (model.ElementsToEnable.Count > 0 && model.ElementsToEnable.Count > activationIndex)
            {
                model.ElementsToEnable[activationIndex].SetActive(true);
            }
        }
    }
    
    [System.Serializable]
    public class SpecialEventDecorationModel
    {
        public SpecialEventType EventType;

        public List<GameObject> ElementsToEnable = new List<GameObject>();
        public List<GameObject> ElementsToDisable = new List<GameObject>();
    }
}
