/*
 * Holds one layer's cards, set in the inspector. Initialize pairs them at random, giving both
 * cards of a pair one sprite from the supplied getter and the pair index as key, and appends them
 * to the caller's list. SetActiveLayer(false) disables the colliders, and true runs a preview that
 * opens every card, waits 2 seconds, closes them, re-enables their colliders, then calls back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.System.Application;
using Object = UnityEngine.Object;

namespace Assets.Scripts.Core.Level.Memory
{
	public class MemoryLayer : MonoBehaviour
	{
		public List<MemoryItem> Items { get { return m_items; } }

		[SerializeField]
		private List<MemoryItem> m_items;

		private Func<Sprite> m_getSprite;
		private List<int> m_usedIndexItem = new List<int>();

		private readonly bool SEQUENTIALLY = true;

		public void Initialize(Func<Sprite> getSprite, List<MemoryItem> items)
		{
			m_getSprite = getSprite;
			InitEvent();
			SetSprite(items);
		}
		public void OnDestroy()
		{
			UnInitEvent();
			Destroy(gameObject);
		}

		private void SetSprite(List<MemoryItem> items)
		{
			// Six cards make keys 0, 1 and 2, each used twice; with an odd count, the last card is
			// left uninitialized.
			for (int i = 0; i < m_items.Count / 2; i++)
			{
				var sprite = m_getSprite.Invoke();
				for (int j = 0; j < 2; j++)
				{
					var index = GetIndex();
					m_items[index].Initialize(sprite, ElementType.MemoryItem, i);
					items.Add(m_items[index]);
				}
			}

		}
		/// <summary>
		/// Draws random indices until one is unused, then records it, so each card is assigned
		/// once; with no items, it returns -1.
		/// </summary>
		private int GetIndex()
		{
			int index = -1;
			if (m_items.Count > 0)
			{
				do
				{
					index = UnityEngine.Random.Range(0, m_items.Count);
				}
				while (m_usedIndexItem.Contains(index));
				m_usedIndexItem.Add(index);
			}
			return index;
		}
		private void InitEvent()
		{

		}
		private void UnInitEvent()
		{

		}
		public void SetActiveLayer(bool value, Action onFinish = null)
		{
			if (value)
			{
				StartCoroutine(ActiveLayer(onFinish));
				return;
			}
			foreach (var item in m_items)
			{
				item.Collider.enabled = value;
			}
		}
		IEnumerator ActiveLayer(Action onFinish)
		{
			foreach (var item in m_items)
			{
				item.Open(null);
				if (SEQUENTIALLY)
				{
					yield return new WaitForSeconds(0.05f);
				}
			}
			// The 2-second wait is how long the player can see all cards before they close.
			yield return new WaitForSeconds(2);

			foreach (var item in m_items)
			{
				item.Close(() =>
				{
					item.Collider.enabled = true;
				});
				if (SEQUENTIALLY)
				{
					yield return new WaitForSeconds(0.05f);
				}
			}
			onFinish?.Invoke();
		}
	}
}
