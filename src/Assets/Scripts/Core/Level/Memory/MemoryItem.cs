/*
 * A flip card: a click turns it over with a 0.4-second rotation, and when opening finishes it
 * marks itself active and reports through OnItemActive. The blocker is shown on click and hidden
 * at the end of each animation path. Each card subscribes to OnDestroyItemEvent in Initialize so a
 * restart can remove all cards at once, and both destruction paths unsubscribe it.
 */
using Assets.Scripts.System.Application;
using System;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Memory
{
	public class MemoryItem : LevelItem
	{
		public int Key { get { return m_key; } }

		/// <summary>
		/// Stays -1 until Initialize. MemoryLayer gives both cards of a pair the same key.
		/// </summary>
		private int m_key = -1;

		public void Initialize(Sprite sprite, ElementType elementType, int key)
		{
			InitEvent();
			SpriteRenderer.sprite = sprite;
			m_currentType = elementType;
			m_key = key;
		}
		public void Active()
		{
			ApplicationContainer.Instance.AudioController.PlaySound("ho/activate_2");
			Open(() =>
			 {
				 ApplicationContainer.Instance.EventHolder.OnItemActive(this);
				 ApplicationContainer.Instance.EventHolder.OnShowHidBlock(false);
			 }
			);
		}
		public void UnActive()
		{
			ApplicationContainer.Instance.AudioController.PlaySound("ho/activate_4");
			Close(() =>
			{
				ApplicationContainer.Instance.EventHolder.OnShowHidBlock(false);
			});
		}

		public void Open(Action onFinish)
		{
			RotateTo(new Vector3(180, 0, 0), 0.4f, () =>
			{
				// The flag changes only after the rotation ends, so a card mid-flip is not yet
				// counted as open.
				m_isActive = true;
				onFinish?.Invoke();
			});
		}
		public void Close(Action onFinish)
		{
			RotateTo(Vector3.zero, 0.4f, () =>
			{
				m_isActive = false;
				onFinish?.Invoke();
			});
		}
		public void MatchItem()
		{
			// Moves the card to z -5 so its grow-and-shrink animation is drawn in front of the
			// others.
			transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -5f);
			var localScale = new Vector2(transform.localScale.x, transform.localScale.y);
			// Grows by 0.5 on each axis, shrinks to zero, then destroys itself.
			ScaleTo(localScale + new Vector2(.5f, .5f), 0.4f, () =>
			{
				ScaleTo(Vector2.zero, 0.4f, () =>
				{
					ApplicationContainer.Instance.EventHolder.OnShowHidBlock(false);
					DestroyObg();
				});
			});
		}
		private void OnMouseDown()
		{
			ApplicationContainer.Instance.EventHolder.OnShowHidBlock(true);
			if (!m_isActive)
			{
				Active();
			}
			else
			{
				UnActive();
			}
		}

		private void InitEvent()
		{
			ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent += DestroyObg;
		}

		private void UnInitEvents()
		{
			if (ApplicationContainer.Instance != null)
			{
				ApplicationContainer.Instance.EventHolder.OnDestroyItemEvent -= DestroyObg;
			}
		}
		private void DestroyObg()
		{
			UnInitEvents();
			Destroy(gameObject);
		}

		private void OnDestroy()
		{
			if (this != null)
			{
				UnInitEvents();
			}
		}
	}
}
