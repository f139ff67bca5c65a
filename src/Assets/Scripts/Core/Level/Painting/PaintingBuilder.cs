/*
 * Builds a painting level. After the shared hidden-object setup, it draws random sprites to create
 * items and groups them into objectives. Each objective is an array of sprite–colour pairs, and no
 * colour repeats within one objective. GenerateObjectives calls CreateItem one item after another,
 * passing the previous item so each new one is placed relative to it. Every created element is
 * appended to m_instants, which Build also returns as the out list. Level type "paintingTripples"
 * switches to three-item objectives that all share one sprite.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;
using Random = UnityEngine.Random;

// ReSharper disable once CheckNamespace

namespace Assets.Scripts.Core.Level.Painting
{
	internal class PaintingBuilder : LevelHOBuilder
	{
		/// <summary>
		/// Palette for objectives; colour indices into it wrap modulo its length.
		/// </summary>
		public readonly Color32[] COLORS = {
			new(236, 0, 28, 255),
			new(236, 222, 0, 255),
			new(0, 236, 22, 255),
			new(0, 236, 236, 255),
			new(0, 74, 236, 255),
		};

		/// <summary>
		/// Defaults to true, so each item in an objective gets its own sprite; it is cleared only
		/// for tripple levels, where all items of an objective reuse one sprite.
		/// </summary>
		private bool m_differentTools=true;
		private List<PaintingElement> m_instants;
		private bool m_tipple;

		public bool DifferentTools => m_differentTools;
		public bool Tripples => m_tipple;

		public void Build(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform parent,
			out List<PaintingElement> instants, out List<KeyValuePair<Sprite, Color>[]> objectives, global::System.Func<Sprite> getCristal,
			GameObject commonPrefab, GameObject leavesPrefab, Sprite bombSprite,
			ref List<LeavesHO> leavesList, ref List<CellLeaves> leavesPositions, List<LevelController.AreaRect> areas)
		{
			Build(levelModel, spriteList, itemPrefab, parent, getCristal, commonPrefab, leavesPrefab, bombSprite,
				ref leavesList, ref leavesPositions, areas);
			if (levelModel.Type == "paintingTripples")
			{
				m_differentTools = false;
				m_tipple = true;
			}
				
			
			var tempSpriteList = new List<Sprite>(spriteList);
			m_getCristal = getCristal;
			m_itemPrefab = itemPrefab;
			m_itemsParent = parent;

			instants = new List<PaintingElement>();
			// Must be assigned before GenerateObjectives runs, because CreateItem both appends to
			// and counts m_instants.
			m_instants = instants;
			objectives = new List<KeyValuePair<Sprite, Color>[]>();

			var scale = Vector3.one;
			var type = levelModel.Siluet;

			// Passes a copy so drawn sprites can be removed without touching the caller's
			// collection; each objective removes one sprite, or two or three when tools differ, so
			// the list must hold that many per objective.
			GenerateObjectives(levelModel.PairCount, new List<Sprite>(spriteList), objectives);
			// Objectives end up in the reverse of their creation order.
			objectives.Reverse();
			BuildAdditionalObjects(m_instants.Count);
		}

		private void GenerateObjectives(int count, List<Sprite> tempSpriteList,
			List<KeyValuePair<Sprite, Color>[]> objectives)
		{
			// prev is never reset between objectives, so only the very first item uses
			// GetRandomPosition and every later one is placed relative to the item before it.
			PaintingElement prev = null;
			Sprite sprite = null;
			var firstColorIndex = 0;
			var addition = 0;
			KeyValuePair<Sprite, Color>[] colorKV = null;
			for (var i = 0; i < count; i++)
			{
				if (m_tipple)
				{
					colorKV=new KeyValuePair<Sprite, Color>[3];
				} else
				{
					colorKV=new KeyValuePair<Sprite, Color>[2];
				}
				
				sprite = tempSpriteList[Random.Range(0, tempSpriteList.Count)];
				tempSpriteList.Remove(sprite);
				prev = CreateItem(sprite, prev, Vector3.one);
				firstColorIndex = Random.Range(0, COLORS.Length);
				colorKV[0] = new KeyValuePair<Sprite, Color>(sprite, COLORS[firstColorIndex]);
				if (m_differentTools)
				{
					sprite = tempSpriteList[Random.Range(0, tempSpriteList.Count)];
					tempSpriteList.Remove(sprite);
				}

				prev = CreateItem(sprite, prev, Vector3.one);
				// Range(1, 4) with five colours gives an offset of 1 to 3, so the second colour
				// never equals the first: e.g. first index 3 plus offset 3 wraps to 6 % 5 = 1.
				addition = Random.Range(1, COLORS.Length - 1);
				colorKV[1] = new KeyValuePair<Sprite, Color>(sprite, COLORS[(firstColorIndex + addition) % COLORS.Length]);

				if (m_tipple)
				{
					if (m_differentTools)
					{
						sprite = tempSpriteList[Random.Range(0, tempSpriteList.Count)];
						tempSpriteList.Remove(sprite);
					}
					prev = CreateItem(sprite, prev, Vector3.one);

					firstColorIndex = Random.Range(0, COLORS.Length);
					// Steps forward at least once and stops at the first colour unlike both
					// earlier ones; with two of five colours taken, at most three steps are
					// needed.
					do
					{
						firstColorIndex++;
					} while (COLORS[firstColorIndex % COLORS.Length] == colorKV[0].Value || COLORS[firstColorIndex % COLORS.Length] == colorKV[1].Value);
					colorKV[2] = new KeyValuePair<Sprite, Color>(sprite, COLORS[firstColorIndex%COLORS.Length]);
				}
				
				objectives.Add(colorKV);
			}
		}

		internal PaintingElement CreateItem(Sprite sprite, LevelItem prev, Vector3 scale, bool randomizePosition = true,
			bool randomizeRatation = true)
		{
			var go = Object.Instantiate(m_itemPrefab, m_itemsParent);
			var element = go.GetComponent<PaintingElement>();
			element.Initialize(sprite);
			element.transform.localScale = scale;

			var rotZ = 0f;
			if (randomizeRatation)
			{
				// The integer overload yields whole degrees from 0 to 359.
				rotZ = Random.Range(0, 360);
			}

			float posX = 0;
			float posY = 0;
			if (randomizePosition)
			{
				if (prev != null)
				{
					var pair = GeneratePairPosition(prev);
					posX = pair.x;
					posY = pair.y;
				}
				else
				{
					GetRandomPosition(out posX, out posY);
				}
			}

			// Depth is offset by StepZ times the number of items already created, so items get
			// depths in creation order.
			element.transform.localPosition = new Vector3(posX, posY,
				element.transform.localPosition.z + StepZ * m_instants.Count);
			element.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));

			m_instants.Add(element);

			return element;
		}
	}
}
