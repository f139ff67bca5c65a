/*
 * A shared MonoBehaviour base for bubble elements. Subclasses supply Construct and
 * DisplayBubbleElement, and resizing here sets the size delta of the Inspector-assigned rect
 * transform.
 */
using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;

namespace Assets.Scripts.UI.Window.EventBubble.BubbleElements
{
	public abstract class EventBubbleElementBase : MonoBehaviour, IEventBubbleElement
	{
		[SerializeField] protected RectTransform m_eventElementRectTransform;
		
		public abstract void Construct(bool isOneShotLevel, LevelDataModel levelModel);
		public abstract void DisplayBubbleElement();

		public void SetElementSize(Vector2 size)
		{
			m_eventElementRectTransform.sizeDelta = size;
		}
	}
}
