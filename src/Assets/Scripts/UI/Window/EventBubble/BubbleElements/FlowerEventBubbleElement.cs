/*
 * Shows the flowers event icon in a bubble. Construct looks up the active timed flowers event, and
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
	public class FlowerEventBubbleElement : EventBubbleElementBase
	{
		[SerializeField] private Image m_eventImage;
		[SerializeField] private List<Sprite> m_flowersEventBubbleSprites;

		private ITimedGameEvent m_flowersGameEvent;

		public override void Construct(bool isOneShotLevel, LevelDataModel levelModel)
		{
			m_flowersGameEvent =
				Singleton<ApplicationContainer>.Instance.GameEventsHub.FindActiveTimedEvent(GameEventType.Flowers);
		}

		public override void DisplayBubbleElement()
		{
			// Rewards levels count from 1, so level 3 shows the third sprite. Level 0, or a level
			// beyond the sprite count, sets the image to no sprite.
			int stage = m_flowersGameEvent.Progress.RewardsLevel;
			Sprite eventIconSprite = null;
			if (stage > 0 && stage <= m_flowersEventBubbleSprites.Count)
			{
				eventIconSprite = m_flowersEventBubbleSprites[stage - 1];
			}

			m_eventImage.sprite = eventIconSprite;
		}
	}
}
