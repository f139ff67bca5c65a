/*
 * Builds the ordered popup queue for the paying and not-paying algorithms. UpdateQueue maps the
 * algorithm to a primary and a secondary popup class. UpdateQueueByClass then sorts each class's
 * available items by major and then minor priority and picks a plan from the series index. It
 * fills a new result list from base-class helpers, all drawing on one shared remaining budget, and
 * appends the first event popup last.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.Tools.Popup
{
	public class PopupQueueMainUpdateHandler : AbstractPopupQueueUpdateHandler
	{
		public PopupQueueMainUpdateHandler(PopupPriorityAlgorithmType algorithm,
			List<PopupQueueItem> priorityList,
			List<PopupQueueItem> popupQueue, 
			FeatureConfigManager featureConfigManager,
			IPopupShowController popupShowController,
			int shownItemsCount,
			int popupSeriesIndex) : base (algorithm, priorityList, popupQueue,
			featureConfigManager, popupShowController,
			shownItemsCount,
			popupSeriesIndex)
		{
		}

		public override List<PopupQueueItem> UpdateQueue()
		{
			List<PopupQueueItem> result;
			
			// NotPaying puts advertisement popups first and purchasing second, and Paying swaps
			// them; None or any unlisted value throws, so a real algorithm must be set before
			// updating.
			switch(m_algorithmType)
			{
				case PopupPriorityAlgorithmType.NotPaying:
					result = UpdateQueueByClass(PopupClass.Advertisement, PopupClass.Purchasing);
					break;
				case PopupPriorityAlgorithmType.Paying:
					result = UpdateQueueByClass(PopupClass.Purchasing, PopupClass.Advertisement);
					break;
				case PopupPriorityAlgorithmType.None:
				default:
					throw new NotSupportedException(string.Format("Unsupported algorithm: {0}", m_algorithmType));
			}

			return result;
		}

		private List<PopupQueueItem> UpdateQueueByClass(PopupClass primaryClass, PopupClass secondaryClass)
		{
			Debug.Log(string.Format("[QueueController] Update for main users. primary: {0}, secondary: {1}", 
				primaryClass, secondaryClass));
			
			List<PopupQueueItem> result = new List<PopupQueueItem>();
			
			//primary
			List<PopupQueueItem> primaryPopups = GetAvailablePopupItemsByClass(primaryClass)
				.OrderBy(s => s.ActualPriorityMajor).ThenBy(s => s.ActualPriorityMinor).ToList();
			
			//secondary
			List<PopupQueueItem> secondaryPopups = GetAvailablePopupItemsByClass( secondaryClass)
				.OrderBy(s => s.ActualPriorityMajor).ThenBy(s => s.ActualPriorityMinor).ToList();

			//event
			List<PopupQueueItem> eventPopups = GetAvailablePopupItemsByClass(PopupClass.Event)
				.OrderBy(s => s.ActualPriorityMajor).ThenBy(s => s.ActualPriorityMinor).ToList();

			//other
			List<PopupQueueItem> otherPopups = GetAvailablePopupItemsByClass(PopupClass.Other)
				.OrderBy(s => s.ActualPriorityMajor).ThenBy(s => s.ActualPriorityMinor).ToList();
			
			Debug.Log(string.Format("[QueueController] primary count: {0}, secondary: {1}, event: {2}", 
				primaryPopups.Count, secondaryPopups.Count, eventPopups.Count));
			
			// Only the highest-priority event popup is used; one slot of MaxPopupCount is held
			// back for it, and it is appended after every other list.
			PopupQueueItem eventPopup = eventPopups.Count > 0 ? eventPopups.First() : null;
			
			List<PopupQueueItem> newPopups = GetNewPopups(primaryPopups, secondaryPopups)
				.OrderBy(s => s.ActualPriorityMajor).ThenBy(s => s.ActualPriorityMinor).ToList();

			List<PopupQueueItem> longPopups = GetLongPopups(primaryPopups, secondaryPopups)
				.OrderBy(s => s.ActualPriorityMajor).ThenBy(s => s.ActualPriorityMinor).ToList();

			Debug.Log(string.Format("[QueueController] new popups: {0}", newPopups.Count));
			Debug.Log(string.Format("[QueueController] long popups: {0}", longPopups.Count));
			
			// Example: MaxPopupCount 5 with an event popup gives remaining 4, and without one it
			// stays 5. The variable is passed by ref to each AddPopupsFromList call, so later
			// lists work with what earlier ones left.
			int remaining = eventPopup == null ? m_featureConfigManager.Config.MaxPopupCount :
				m_featureConfigManager.Config.MaxPopupCount - 1;
			Debug.Log(string.Format("[QueueController] remaining: {0}", remaining));

			switch(m_popupSeriesIndex)
			{
				// Series 0 takes new popups, then primary; secondary popups are tried only when
				// neither of those added anything.
				case 0:
					AddPopupsFromList(newPopups, ref result, ref remaining);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after new: {1}",
						m_popupSeriesIndex, remaining));
					
					AddPopupsFromList(primaryPopups, ref result, ref remaining);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after primary: {1}",
						m_popupSeriesIndex, remaining));

					//arrange other items
					if (result.Count == 0)
					{
						AddPopupsFromList(secondaryPopups, ref result, ref remaining);
						Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after secondary: {1}",
							m_popupSeriesIndex, remaining));
					}

					break;
				case 1:
					// Series 1 reserves up to two secondary slots, or one when an event popup
					// exists, before the other lists draw on remaining. Example: MaxPopupCount 5,
					// no event, three secondary items gives secondaryCount 2 and remaining 3.
					int secondaryCount = Math.Min(secondaryPopups.Count, eventPopup == null ? 2 : 1);
					remaining -= secondaryCount;
					
					AddPopupsFromList(newPopups, ref result, ref remaining);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after new: {1}",
						m_popupSeriesIndex, remaining));
					
					AddPopupsFromList(primaryPopups, ref result, ref remaining);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after primary: {1}",
						m_popupSeriesIndex, remaining));
					
					//add long popups
					AddPopupsFromList(longPopups, ref result, ref remaining);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after long: {1}",
						m_popupSeriesIndex, remaining));
					
					// If fewer than two secondary slots were reserved and budget is left, one slot
					// moves from remaining to the secondary allowance, so with an event popup a
					// reserved 1 can become 2.
					if (secondaryCount < 2 && remaining > 0)
					{
						remaining--;
						secondaryCount++;
					}
					
					// Secondary popups draw on their own secondaryCount budget rather than
					// remaining.
					AddPopupsFromList(secondaryPopups, ref result, ref secondaryCount);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after secondary: {1}, secondary remain: {2}",
						m_popupSeriesIndex, remaining, secondaryCount));
					break;
				default:
					// A negative series index adds nothing, leaving at most the event popup; an
					// index of 2 or more takes new, long, then other popups.
					if (m_popupSeriesIndex < 0)
					{
						break;
					}

					AddPopupsFromList(newPopups, ref result, ref remaining);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after new: {1}",
						m_popupSeriesIndex, remaining));
					
					AddPopupsFromList(longPopups, ref result, ref remaining);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after long: {1}",
						m_popupSeriesIndex, remaining));
					
					AddPopupsFromList(otherPopups, ref result, ref remaining);
					Debug.Log(string.Format("[QueueController] Series: {0}. Remaining after other: {1}",
						m_popupSeriesIndex, remaining));
					break;
			}
		
			// Added after all budgeted lists, so any event popup is last in the returned order.
			if (eventPopup != null)
			{
				result.Add(eventPopup);
			}
			
			string message = string.Format("[QueueController] Adding to queue for algorithm: {0}: \n", m_algorithmType);
			message = result.Aggregate(message, (current, item) => current + (string.Format(">>> type: {0}, class: {1}, status: {2}, priority: {3}.{4}\n",
				          item.Type, item.Class, item.PriorityStatus, item.ActualPriorityMajor, item.ActualPriorityMinor)));
			Debug.Log(message);

			return result;
		}
	}
}
