/*
 * Picks the popups for one series when the controller runs the Initial algorithm. It holds back
 * one slot for the highest-priority available event. It fills the other slots from new, primary
 * and long lists, in an order that depends on how many series have already been shown. The event
 * item is appended last, and because the controller shows its queue from the front, the event
 * popup appears last.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.Tools.Popup
{
    public class PopupQueueInitialUpdateHandler : AbstractPopupQueueUpdateHandler
    {
        public PopupQueueInitialUpdateHandler(
            PopupPriorityAlgorithmType algorithm,
            List<PopupQueueItem> priorityList, 
            List<PopupQueueItem> popupQueue, 
            FeatureConfigManager featureConfigManager,
            IPopupShowController popupShowController,
            int shownItemsCount, 
            int popupSeriesIndex) 
            : base(algorithm, priorityList, popupQueue, featureConfigManager, popupShowController, shownItemsCount, popupSeriesIndex)
        {
        }

        public override List<PopupQueueItem> UpdateQueue()
        {
            Debug.Log("[QueueController] Update for initial users.");

            var queueItems = new List<PopupQueueItem>();
            
            // Non-event items that are available now, sorted the same way as the priority list: by
            // major and then minor priority, ascending.
            var availablePopupItems = GetAvailablePopupItemsExcludingClass(PopupClass.Event)
                .OrderBy(s => s.ActualPriorityMajor)
                .ThenBy(s => s.ActualPriorityMinor)
                .ToList();
            
            var availableEventItems = GetAvailablePopupItemsByClass(PopupClass.Event)
                .OrderBy(s => s.ActualPriorityMajor)
                .ThenBy(s => s.ActualPriorityMinor)
                .ToList();
            // At most one event item takes part in a series, and it is the highest-priority one.
            var eventItem = availableEventItems.Count > 0 ? availableEventItems.First() : null;
            
            // Both subsets are drawn from the non-event items, so events never enter the
            // slot-filling below.
            var newPopups = GetNewPopups(availablePopupItems)
                .OrderBy(s => s.ActualPriorityMajor)
                .ThenBy(s => s.ActualPriorityMinor)
                .ToList();
            var longPopups = GetLongPopups(availablePopupItems)
                .OrderBy(s => s.ActualPriorityMajor)
                .ThenBy(s => s.ActualPriorityMinor)
                .ToList();
            
            Debug.Log($"[QueueController] new popups: {newPopups.Count}");
            Debug.Log($"[QueueController] long popups: {longPopups.Count}");
            
            // One slot is held back for the event item. For example, MaxPopupCount 3 with an event
            // available leaves 2 slots for the lists below, and the event becomes the third item.
            var remainingToShow = eventItem == null ? m_featureConfigManager.Config.MaxPopupCount : m_featureConfigManager.Config.MaxPopupCount - 1;
            Debug.Log($"[QueueController] remaining: {remainingToShow}");
            
            // Series 0 and 1 fall back on the full available list after the new popups; from
            // series 2 on, only new and long popups are offered. A negative index matches no case,
            // so only the event is added.
            switch (m_popupSeriesIndex)
            {
                case 0:
                    // The count is passed by ref so each later call sees only the slots the
                    // earlier calls left.
                    AddPopupsFromList(newPopups, ref queueItems, ref remainingToShow);
                    Debug.Log($"[QueueController] Series: {m_popupSeriesIndex}. Remaining after new: {remainingToShow}");
                    AddPopupsFromList(availablePopupItems, ref queueItems, ref remainingToShow);
                    Debug.Log($"[QueueController] Series: {m_popupSeriesIndex}. Remaining after primary: {remainingToShow}");
                    break;
                case 1:
                    AddPopupsFromList(newPopups, ref queueItems, ref remainingToShow);
                    Debug.Log($"[QueueController] Series: {m_popupSeriesIndex}. Remaining after new: {remainingToShow}");
                    AddPopupsFromList(availablePopupItems, ref queueItems, ref remainingToShow);
                    Debug.Log($"[QueueController] Series: {m_popupSeriesIndex}. Remaining after primary: {remainingToShow}");
                    AddPopupsFromList(longPopups, ref queueItems, ref remainingToShow);
                    Debug.Log($"[QueueController] Series: {m_popupSeriesIndex}. Remaining after long: {remainingToShow}");
                    break;
                case var seriesIndex when seriesIndex > 1:
                    AddPopupsFromList(newPopups, ref queueItems, ref remainingToShow);
                    Debug.Log($"[QueueController] Series: {m_popupSeriesIndex}. Remaining after new: {remainingToShow}");
                    AddPopupsFromList(longPopups, ref queueItems, ref remainingToShow);
                    Debug.Log($"[QueueController] Series: {m_popupSeriesIndex}. Remaining after long: {remainingToShow}");
                    break;
            }
            
            // Added after the slot-filling and outside the count, so the event item is always last
            // in the returned list.
            if (eventItem != null)
                queueItems.Add(eventItem);
            
            var queueString = $"[QueueController] Adding to queue for algorithm: {m_algorithmType}: \n";
            queueString = queueItems.Aggregate(queueString, (current, item) 
                => current + $">>> type: {item.Type}, class: {item.Class}, status: {item.PriorityStatus}, priority: {item.ActualPriorityMajor}.{item.ActualPriorityMinor}\n");
            Debug.Log(queueString);
            
            return queueItems;
        }
    }
}
