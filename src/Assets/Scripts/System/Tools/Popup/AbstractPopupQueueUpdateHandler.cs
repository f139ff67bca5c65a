/*
 * Shared base for strategies that rebuild the popup queue. It holds the priority list, the current
 * queue, a show controller and counters from the caller. Its helpers filter the priority list by
 * class and availability, split items into never-shown and long-updating sets, and append items up
 * to a count. Subclasses build UpdateQueue from these helpers.
 */
namespace Assets.Scripts.System.Tools.Popup
{
    using Assets.Scripts.System.Application;

    using global::System;
    using global::System.Collections.Generic;
    using global::System.Linq;

    using UnityEngine;


    public abstract class AbstractPopupQueueUpdateHandler : IPopupQueueUpdateHandler
    {
        protected PopupPriorityAlgorithmType m_algorithmType;
        /// <summary>
        /// The lists are kept by reference, so changes made through these fields are visible to the
        /// caller that passed them in.
        /// </summary>
        protected List<PopupQueueItem> m_priorityList;
        protected List<PopupQueueItem> m_popupQueue;
        protected FeatureConfigManager m_featureConfigManager;
        protected IPopupShowController m_popupShowController;
        protected int m_shownItemsCount, m_popupSeriesIndex;

        protected AbstractPopupQueueUpdateHandler(PopupPriorityAlgorithmType algorithm,
            List<PopupQueueItem> priorityList,
            List<PopupQueueItem> popupQueue,
            FeatureConfigManager featureConfigManager,
            IPopupShowController popupShowController,
            int shownItemsCount,
            int popupSeriesIndex)
        {
            this.m_algorithmType = algorithm;
            this.m_priorityList = priorityList;
            this.m_popupQueue = popupQueue;
            this.m_featureConfigManager = featureConfigManager;
            this.m_popupShowController = popupShowController;
            this.m_shownItemsCount = shownItemsCount;
            this.m_popupSeriesIndex = popupSeriesIndex;
        }

        public abstract List<PopupQueueItem> UpdateQueue();

        /// <summary>
        /// Matches by Type rather than by reference, so a different instance of the same type
        /// counts as present.
        /// </summary>
        protected bool IsItemExists(List<PopupQueueItem> list, PopupQueueItem popupQueueItem)
        {
            return list.Exists(item => item.Type == popupQueueItem.Type);
        }

        protected void AddPopupsFromList(List<PopupQueueItem> itemsList, ref List<PopupQueueItem> resultRef, ref int remainingRef)
        {
            // C# lambdas cannot capture ref parameters, so the values are copied to locals for the
            // LINQ lambdas and written back at the end.
            var remaining = remainingRef;
            var result = resultRef;

            // TakeWhile runs before Where, so skipped duplicates do not use up the count. Example:
            // remaining 2, list [A,B,C] with A already in result: A is skipped, B and C are added,
            // remaining becomes 0. A remaining of 0 adds nothing; a negative one never reaches 0
            // and sets no limit.
            foreach (var popup in itemsList
                .TakeWhile(popup => remaining != 0)
                .Where(popup => !result.Contains(popup)))
            {
                Debug.Log($"[QueueController] Adding popup: {popup.Type}");
                result.Add(popup);
                remaining--;
            }

            resultRef = result;
            remainingRef = remaining;
        }

        protected List<PopupQueueItem> GetNewPopups(List<PopupQueueItem> primaryPopups, List<PopupQueueItem> secondaryPopups = null) {
            Func<PopupQueueItem, bool> predicate = popup =>
            {
                // Regular items count as new until the current shown flag is set; LongUpdating
                // items count as new until they have been shown once. Any other subclass is never
                // new.
                switch (popup.SubClass) {
                    case PopupSubClass.Regular:
                        return !this.m_popupShowController.IsPopupShown(popup.Type);
                    case PopupSubClass.LongUpdating:
                        return !this.m_popupShowController.IsPopupShownOnce(popup.Type);
                    default:
                        return false;
                }
            };

            var result = primaryPopups
                .Where(predicate)
                .ToList();
            
            // Secondary items are appended after the primary ones in their own order; an item
            // found in both lists appears twice.
            if (secondaryPopups != null)
            {
                result.AddRange(secondaryPopups
                    .Where(predicate)
                );
            }

            return result;
        }
        
        protected List<PopupQueueItem> GetLongPopups(List<PopupQueueItem> primaryPopups, List<PopupQueueItem> secondaryPopups = null)
        {
            // These are LongUpdating items that were shown once but whose current shown flag is
            // now clear.
            Func<PopupQueueItem, bool> predicate = popup => popup.SubClass == PopupSubClass.LongUpdating &&
                this.m_popupShowController.IsPopupShownOnce(popup.Type) &&
                !this.m_popupShowController.IsPopupShown(popup.Type);

            var result = primaryPopups
                .Where(predicate)
                .ToList();
            
            if (secondaryPopups != null)
            {
                result.AddRange(secondaryPopups
                    .Where(predicate)
                );
            }
            
            return result;
        }

        protected List<PopupQueueItem> GetAvailablePopupItemsByClass(PopupClass popupClass)
        {
            // Keeps priority-list order. Because && short-circuits, IsPopupAvailable is called
            // only for items of the matching class that are not already queued.
            return this.m_priorityList.Where(item =>
                item.Class == popupClass && !this.IsItemExists(this.m_popupQueue, item) && this.m_popupShowController.IsPopupAvailable(item.Type)
            ).ToList();
        }

        protected List<PopupQueueItem> GetAvailablePopupItemsExcludingClass(PopupClass popupClass)
        {
            return this.m_priorityList.Where(item =>
                item.Class != popupClass && !this.IsItemExists(this.m_popupQueue, item) && this.m_popupShowController.IsPopupAvailable(item.Type)
            ).ToList();
        }
    }
}
