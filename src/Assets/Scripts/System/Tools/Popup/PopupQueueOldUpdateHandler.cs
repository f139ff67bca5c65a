/*
 * Builds the popup queue for initial users from the priority list. Items already present in the
 * current queue and items their popup reports as unavailable are skipped. The rest are kept in
 * list order, then sorted by major and then minor priority into a new list.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.Tools.Popup
{
	public class PopupQueueOldUpdateHandler : AbstractPopupQueueUpdateHandler
	{
		public PopupQueueOldUpdateHandler(PopupPriorityAlgorithmType algorithm,
			List<PopupQueueItem> priorityList,
			List<PopupQueueItem> popupQueue, 
			FeatureConfigManager featureConfigManager,
			IPopupShowController popupShowController,
			int shownItemsCount,
			int popupSeriesIndex) : base (algorithm, priorityList, popupQueue,
			featureConfigManager, popupShowController, shownItemsCount, 
			popupSeriesIndex)
		{
		}

		public override List<PopupQueueItem> UpdateQueue()
		{
			List<PopupQueueItem> result = new List<PopupQueueItem>();
			
			Debug.Log("[QueueController] Update for initial users.");
			
			foreach (PopupQueueItem item in m_priorityList.Where(item => !IsItemExists(m_popupQueue, item) &&
				m_popupShowController.IsPopupAvailable(item.Type)))
			{
				// Once the shown count reaches TotalPopupCount, popups whose type was already
				// shown are dropped; unshown ones still pass.
				if (m_shownItemsCount >= m_featureConfigManager.Config.TotalPopupCount
					&& m_popupShowController.IsPopupShown(item.Type))
				{
					continue;
				}
				
				Debug.Log(string.Format("[QueueController] Adding item {0} to queue",
					item.Type));
				result.Add(item);
			}

			result = result.OrderBy(s => s.ActualPriorityMajor).ThenBy(s => s.ActualPriorityMinor).ToList();

			return result;
		}
	}
}
