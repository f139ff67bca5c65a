/*
 * Fills the event bubble from the loose-priority hub. Initialize places the bubble at the one-shot
 * or regular anchor. Execute asks the hub for a fresh priority list for the level, then either
 * hides the content when nothing is available or spawns element prefabs and writes a localized
 * sentence naming the events. A single entry is shown large in the single holder with the plus
 * image hidden; otherwise the first two entries go into the two smaller holders and the plus image
 * is shown. Dispose does nothing.
 */
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.Services.LoosePriority.Data.Types;
using Assets.Scripts.Services.LoosePriority.Hub;
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.EventBubble.BubbleElements;
using I2.Loc;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.EventBubble
{
	public class EventBubbleController
	{
		private readonly EventBubbleViewModel m_viewModel;
		private readonly LoosePriorityHub m_loosePriorityHub;

		/// <summary>
		/// Set by Initialize and passed to every spawned element's Construct.
		/// </summary>
		private bool m_isLevelOneShot;
		private LevelDataModel m_currentModel;

		public EventBubbleController(EventBubbleViewModel viewModel, LoosePriorityHub loosePriorityHub)
		{
			m_viewModel = viewModel;
			m_loosePriorityHub = loosePriorityHub;
		}

		public void Initialize(bool isOneShotLevel)
		{
			m_isLevelOneShot = isOneShotLevel;
			
			// Copies the anchored position from one of two marker rects, chosen by the one-shot
			// flag.
			m_viewModel.EventBubbleRect.anchoredPosition = m_isLevelOneShot
				? m_viewModel.OneShotEventBubblePosition.anchoredPosition
				: m_viewModel.RegularEventBubblePosition.anchoredPosition;
		}

		/// <summary>
		/// Call after Initialize. Nothing here destroys instances spawned earlier, so each call
		/// adds new elements to the holders.
		/// </summary>
		public void Execute(LevelDataModel levelModel)
		{
			m_currentModel = levelModel;
			// The list is rebuilt from the level's CurrentModel before any query, so the
			// availability and count checks below reflect this level.
			m_loosePriorityHub.GenerateNewPriorityList(m_currentModel.CurrentModel);

			if (!m_loosePriorityHub.HasAnyAvailableElements())
			{
				m_viewModel.EventBubbleContent.SetActive(false);
				return;
			}
			
			m_viewModel.EventBubbleContent.SetActive(true);
			DisplayElements();
			SetUpLabelText();
		}

		public void Dispose()
		{
		}

		private void DisplayElements()
		{
			if (m_loosePriorityHub.AvailableElementsCount() == 1)
			{
				GameObject prefab = GetElementPrefab(m_loosePriorityHub.CurrentPriorityList.First());
				m_viewModel.PlusImageObject.SetActive(false);
				
				DisplaySingleElement(prefab, m_viewModel.SINGLE_ELEMENT_SIZE);
				return;
			}
		
			// DisplayDoubleElement spawns only for indices 0 and 1, so any entries past the second
			// are skipped.
			for (int i = 0; i < m_loosePriorityHub.CurrentPriorityList.Count; i++)
			{
				GameObject prefab = GetElementPrefab(m_loosePriorityHub.CurrentPriorityList[i]);
				DisplayDoubleElement(i, prefab, m_viewModel.DOUBLE_ELEMENT_SIZE);
			}
			
			m_viewModel.PlusImageObject.SetActive(true);
		}
		
		private void DisplaySingleElement(GameObject element, Vector2 size)
		{
			SpawnBubbleElement(element, m_viewModel.SingleElementHolder.transform, size);
		}
		
		private void DisplayDoubleElement(int itemIndex, GameObject element, Vector2 size)
		{
			switch (itemIndex)
			{
				case 0:
					SpawnBubbleElement(element, m_viewModel.DoubleElementHolderFirst.transform, size);
					break;
				
				case 1: SpawnBubbleElement(element, m_viewModel.DoubleElementHolderSecond.transform, size);
					break;
			}
		}

		/// <summary>
		/// Follows the element contract's order: Construct with the stored flag and level, then
		/// size, then display. The prefab root must carry a component that implements
		/// IEventBubbleElement.
		/// </summary>
		private void SpawnBubbleElement(GameObject prefab, Transform parent, Vector2 size)
		{
			var element = Object.Instantiate(prefab, parent).GetComponent<IEventBubbleElement>();
			element.Construct(m_isLevelOneShot, m_currentModel);
			element.SetElementSize(size);
			element.DisplayBubbleElement();
		}

		/// <summary>
		/// Event types without a bubble prefab here, PotionTimeEvent among them, map to null.
		/// </summary>
		private GameObject GetElementPrefab(LoosePriorityType type)
		{
			switch (type)
			{
				case LoosePriorityType.BagsEvent:
					return m_viewModel.BagsElementPrefab;
				
				case LoosePriorityType.FlowersEvent:
					return m_viewModel.FlowersElementPrefab;
				
				case LoosePriorityType.BattlePassEvent:
					return m_viewModel.BattlePassElementPrefab;
				
				case LoosePriorityType.TreasurePathEvent:
					return m_viewModel.TreasurePathElementPrefab;
				
				case LoosePriorityType.CupsEvent:
					return m_viewModel.CupsEventElementPrefab;
				
				default:
					return null;
			}
		}

		private void SetUpLabelText()
		{
			m_viewModel.LoseText.text = AddCorrectEventNames();
		}

		/// <summary>
		/// Example: for the list Bags then Flowers, the double template gets the bags name as {0}
		/// and the flowers name as {1}. With three or more entries the template is empty, so the
		/// label is cleared.
		/// </summary>
		private string AddCorrectEventNames()
		{
			string m_messageText = GetCorrectMessageText();
			if (m_loosePriorityHub.CurrentPriorityList.Count == 1)
			{
				string firstEventName = GetLocalizedEventName(m_loosePriorityHub.CurrentPriorityList[0]);
				return string.Format(m_messageText, firstEventName);
			}

			if (m_loosePriorityHub.CurrentPriorityList.Count == 2)
			{
				string firstEventName = GetLocalizedEventName(m_loosePriorityHub.CurrentPriorityList[0]);
				string secondEventName = GetLocalizedEventName(m_loosePriorityHub.CurrentPriorityList[1]);
				return string.Format(m_messageText, firstEventName, secondEventName);
			}

			return m_messageText;
		}

		/// <summary>
		/// Picks the template by list size. The single template is formatted with one event name
		/// and the double template with two.
		/// </summary>
		private string GetCorrectMessageText()
		{
			switch (m_loosePriorityHub.CurrentPriorityList.Count)
			{
				case 1: 
					return LocalizationManager.GetTranslation("common/event_loose_single_label");

				case 2: 
					return LocalizationManager.GetTranslation("common/event_loose_double_label");
				
				default: 
					return string.Empty;
			}
		}

		/// <summary>
		/// Unlike GetElementPrefab, this also covers PotionTimeEvent. Any other type yields an
		/// empty name.
		/// </summary>
		private string GetLocalizedEventName(LoosePriorityType type)
		{
			switch (type)
			{
				case LoosePriorityType.BagsEvent:
					return LocalizationManager.GetTranslation("common/goodie_bag_name_label");
				
				case LoosePriorityType.FlowersEvent:
					return LocalizationManager.GetTranslation("common/flower_power_name_label");
				
				case LoosePriorityType.BattlePassEvent:
					return LocalizationManager.GetTranslation("common/bp_name_label");
				
				case LoosePriorityType.PotionTimeEvent:
					return LocalizationManager.GetTranslation("common/potion_brew_name_label");
				
				case LoosePriorityType.TreasurePathEvent:
					return LocalizationManager.GetTranslation("common/treasure_path_name_label");
				
				case LoosePriorityType.CupsEvent:
					return LocalizationManager.GetTranslation("common/cups_name_label");
				
				default:
					return string.Empty;
			}
		}
	}
}
