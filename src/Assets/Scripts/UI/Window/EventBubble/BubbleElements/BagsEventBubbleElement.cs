/*
 * Shows the bags event icon in a bubble. Construct looks up the active timed bags event, and
 * DisplayBubbleElement picks the sprite for that event's current rewards level.
 */
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.EventBubble.BubbleElements
{
	public class BagsEventBubbleElement : EventBubbleElementBase
	{
		[SerializeField] private Image m_eventImage;
		[SerializeField] private List<Sprite> m_bagsEventBubbleSprites;

		private ITimedGameEvent m_bagsEvent;

		public override void Construct(bool isOneShotLevel, LevelDataModel levelModel)
		{
			m_bagsEvent =
				Singleton<ApplicationContainer>.Instance.GameEventsHub.FindActiveTimedEvent(GameEventType.Bags);
		}

		public override void DisplayBubbleElement()
		{
			// Rewards levels count from 1, so level 2 shows the second sprite. Level 0, or a level
			// past the end of the list, clears the image to no sprite.
			int stage = m_bagsEvent.Progress.RewardsLevel;
			Sprite eventIconSprite = null;
			if (stage > 0 && stage <= m_bagsEventBubbleSprites.Count)
			{
				eventIconSprite = m_bagsEventBubbleSprites[stage - 1];
			}

			m_eventImage.sprite = eventIconSprite;
		}
	}
}
