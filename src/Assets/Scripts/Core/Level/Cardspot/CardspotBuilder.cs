/*
 * Builds the cards for a card-matching level by drawing random sprites from a pool. Each public
 * Build method copies its inputs into builder state. One of three generators then lays out
 * PairCount+1 cards in which neighbouring cards share exactly one matching pair, and fills the
 * remaining slots with decoy items. The three variants differ only in how the sprite pool is
 * grouped: single sprites, consecutive groups of two, or groups of three. Every pick removes its
 * sprite or its whole group, so no sprite is reused. The finished cards go to the card controller
 * as a stack, optional all-decoy cards are added to it, and the matching pairs are returned to the
 * caller.
 */
using System.Linq;
using UnityEngine;

using Assets.Scripts.System.Application;

using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.Core.Level.Builders;
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.Level;


namespace Assets.Scripts.Core.Level.Cardspot
{
	internal class CardspotBuilder : LevelHOBuilder
	{
		//fields
		bool m_isBlackWhite;
		bool m_isHalf;
		bool m_isBigsmall;

		int m_fakeCount;

		/// <summary>
		/// Scale of the matching pair items, half of Vector3.one; decoys are built with the
		/// inherited default scale instead.
		/// </summary>
		readonly Vector3 m_itemScale = Vector3.one * 0.5f;

		/// <summary>
		/// Instantiated once per card; each Build method sets it before generation runs.
		/// </summary>
		GameObject m_cardPrefab;

		//methods
		public void BuildSimpleItems(
			LevelModel levelModel,
			ICollection<Sprite> spriteList,
			GameObject itemPrefab,
			Transform parent,
			out List<HO_Element[]> instants,
			AdvansedCardController cardController,
			GameObject cardPrefab)
		{
			m_currentModel = levelModel;
			// Copied so that removing used sprites during generation leaves the caller's
			// collection untouched. The pool must hold enough sprites for every pair and decoy,
			// because picking from an empty list indexes element 0 and throws.
			m_sprites = new List<Sprite>(spriteList);
			m_itemPrefab = itemPrefab;
			m_itemsParent = parent;
			m_cardPrefab = cardPrefab;

			m_isBlackWhite = levelModel.IsBlackWhite;
			m_fakeCount = levelModel.FakeCount;

			// Reset on every build. The generators append one two-element array per pair, and its
			// Count also sets the z depth of new pair items in CreateItem.
			m_itemGroups = new List<HO_Element[]>();

			GeneratePair(cardController);

			// Returned as a copy, so later changes to m_itemGroups do not alter the caller's list.
			instants = new List<HO_Element[]>(m_itemGroups);
		}

		/// <summary>
		/// Same setup as BuildSimpleItems, but the sprite pool is read as consecutive triples, and
		/// a pair uses the first two sprites of a triple.
		/// </summary>
		public void BuildColorItems(
			LevelModel levelModel,
			ICollection<Sprite> spriteList,
			GameObject itemPrefab,
			Transform parent,
			out List<HO_Element[]> instants,
			AdvansedCardController cardController,
			GameObject cardPrefab)
		{
			m_currentModel = levelModel;
			m_sprites = new List<Sprite>(spriteList);
			m_itemPrefab = itemPrefab;
			m_itemsParent = parent;
			m_cardPrefab = cardPrefab;

			m_isBlackWhite = levelModel.IsBlackWhite;
			m_fakeCount = levelModel.FakeCount;

			m_itemGroups = new List<HO_Element[]>();

			GenerateColorPair(cardController);

			instants = new List<HO_Element[]>(m_itemGroups);
		}

		/// <summary>
		/// Same setup as BuildSimpleItems, but the sprite pool is read as consecutive groups of
		/// two, one sprite per pair item.
		/// </summary>
		public void BuildHalvesItems(
			LevelModel levelModel,
			ICollection<Sprite> spriteList,
			GameObject itemPrefab,
			Transform parent,
			out List<HO_Element[]> instants,
			AdvansedCardController cardController,
			GameObject cardPrefab)
		{
			m_currentModel = levelModel;
			m_sprites = new List<Sprite>(spriteList);
			m_itemPrefab = itemPrefab;
			m_itemsParent = parent;
			m_cardPrefab = cardPrefab;

			m_isBlackWhite = levelModel.IsBlackWhite;
			m_fakeCount = levelModel.FakeCount;

			m_itemGroups = new List<HO_Element[]>();

			GenerateHalves(cardController);

			instants = new List<HO_Element[]>(m_itemGroups);
		}

		/// <summary>
		/// Chains PairCount+1 cards so that card i and card i+1 share pair i, and every card ends
		/// with ItemsOnCard items. With PairCount 3 and ItemsOnCard 4, card 0 gets one opening
		/// decoy, pair 0's first item and two decoys. Cards 1 and 2 each get the previous pair's
		/// second item, their own pair's first item and two decoys. Card 3 gets pair 2's second
		/// item and the three leftover opening decoys.
		/// </summary>
		private void GeneratePair(AdvansedCardController cardsController)
		{
			HO_Element[] pair;
			int keyIndex = 0;

			var cards = new List<Card>();
			// One item list per card, indexed 0 to PairCount.
			var levelItems = new List<LevelItem>[m_currentModel.PairCount + 1];
			for (int j = 0; j < m_currentModel.PairCount + 1; j++)
			{
				levelItems[j] = new List<LevelItem>();
			}

			List<HO_Element> fakeList;
			BuildFakeItems(out fakeList, m_currentModel.ItemsOnCard, m_defaultScale);
			// ItemsOnCard must be at least 1 here, or reading the first decoy throws. The first
			// decoy pads card 0, and the rest fill the last card, which otherwise holds only the
			// last pair's second item.
			levelItems[0].Add(fakeList[0]);
			fakeList.RemoveAt(0);
			levelItems[m_currentModel.PairCount].AddRange(fakeList);

			for (var i = 0; i < m_currentModel.PairCount; i++)
			{
				// The pair is added to m_itemGroups only after CreatePair returns, so
				// m_itemGroups.Count during creation equals this pair's index and sets its depth.
				pair = CreatePair(keyIndex);
				keyIndex++;
				m_itemGroups.Add(pair);
				levelItems[i].Add(pair[0]);
				levelItems[i + 1].Add(pair[1]);

				BuildFakeItems(out fakeList, m_currentModel.ItemsOnCard - 2, m_defaultScale);
				// Two slots on card i go to pair i's first item and to the previous pair's second
				// item (the opening decoy on card 0), which leaves ItemsOnCard - 2 slots for
				// decoys.
				levelItems[i].AddRange(fakeList);
			}

			for (int i = 0; i < m_currentModel.PairCount + 1; i++)
			{
				var card = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
				cards.Add(card);
				card.AssignItems(levelItems[i], true);
			}

			cardsController.DestroyAllStacks();
			cardsController.InitializeStack(cards, true, true);

			// Each extra card holds ItemsOnCard decoys only, so it shares no sprite with any other
			// item. Each one also costs ItemsOnCard more sprites from the pool.
			if (m_fakeCount > 0) {
				cards.Clear();
				for (int i = 0; i < m_fakeCount; i++)
				{
					var card = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
					cards.Add(card);
					BuildFakeItems(out fakeList, m_currentModel.ItemsOnCard, m_defaultScale);
					card.AssignItems(new List<LevelItem>(fakeList), true, true);
				}

				cardsController.AddCardsRandom(cards);
			}

			cardsController.InitializeStack(new List<Card>(), true, false);
		}

		/// <summary>
		/// Same card layout as GeneratePair, but with triple-grouped decoys and pairs.
		/// </summary>
		private void GenerateColorPair(AdvansedCardController cardsController)
		{
			HO_Element[] pair;
			int keyIndex = 0;

			var cards = new List<Card>();
			var levelItems = new List<LevelItem>[m_currentModel.PairCount + 1];
			for (int j = 0; j < m_currentModel.PairCount + 1; j++)
			{
				levelItems[j] = new List<LevelItem>();
			}

			List<HO_Element> fakeList;
			BuildFakeColorItems(out fakeList, m_currentModel.ItemsOnCard, m_defaultScale);
			levelItems[0].Add(fakeList[0]);
			fakeList.RemoveAt(0);
			levelItems[m_currentModel.PairCount].AddRange(fakeList);

			for (var i = 0; i < m_currentModel.PairCount; i++)
			{
				pair = CreatePairColor(keyIndex);
				keyIndex++;
				m_itemGroups.Add(pair);
				levelItems[i].Add(pair[0]);
				levelItems[i + 1].Add(pair[1]);

				BuildFakeColorItems(out fakeList, m_currentModel.ItemsOnCard - 2, m_defaultScale);
				levelItems[i].AddRange(fakeList);
			}

			for (int i = 0; i < m_currentModel.PairCount + 1; i++)
			{
				var card = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
				cards.Add(card);
				card.AssignItems(levelItems[i], true);
			}

			cardsController.DestroyAllStacks();
			cardsController.InitializeStack(cards, true, true);

			if (m_fakeCount > 0)
			{
				cards.Clear();
				for (int i = 0; i < m_fakeCount; i++)
				{
					var card = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
					cards.Add(card);
					BuildFakeColorItems(out fakeList, m_currentModel.ItemsOnCard, m_defaultScale);
					card.AssignItems(new List<LevelItem>(fakeList), true, true);
				}

				cardsController.AddCardsRandom(cards);
			}

			cardsController.InitializeStack(new List<Card>(), true, false);
		}

		/// <summary>
		/// Same card layout as GeneratePair, but with decoys and pairs drawn from groups of two
		/// sprites.
		/// </summary>
		private void GenerateHalves(AdvansedCardController cardsController)
		{
			HO_Element[] pair;
			int keyIndex = 0;

			var cards = new List<Card>();
			var levelItems = new List<LevelItem>[m_currentModel.PairCount + 1];
			for (int j = 0; j < m_currentModel.PairCount + 1; j++)
			{
				levelItems[j] = new List<LevelItem>();
			}

			List<HO_Element> fakeList;
			BuildFakeHalvesItems(out fakeList, m_currentModel.ItemsOnCard, m_defaultScale);
			levelItems[0].Add(fakeList[0]);
			fakeList.RemoveAt(0);
			levelItems[m_currentModel.PairCount].AddRange(fakeList);

			for (var i = 0; i < m_currentModel.PairCount; i++)
			{
				pair = CreateHalves(keyIndex);
				keyIndex++;
				m_itemGroups.Add(pair);
				levelItems[i].Add(pair[0]);
				levelItems[i + 1].Add(pair[1]);

				BuildFakeHalvesItems(out fakeList, m_currentModel.ItemsOnCard - 2, m_defaultScale);
				levelItems[i].AddRange(fakeList);
			}

			for (int i = 0; i < m_currentModel.PairCount + 1; i++)
			{
				var card = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
				cards.Add(card);
				card.AssignItems(levelItems[i], true);
			}

			cardsController.DestroyAllStacks();
			cardsController.InitializeStack(cards, true, true);

			if (m_fakeCount > 0)
			{
				cards.Clear();
				for (int i = 0; i < m_fakeCount; i++)
				{
					var card = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
					cards.Add(card);
					BuildFakeHalvesItems(out fakeList, m_currentModel.ItemsOnCard, m_defaultScale);
					card.AssignItems(new List<LevelItem>(fakeList), true, true);
				}

				cardsController.AddCardsRandom(cards);
			}

			cardsController.InitializeStack(new List<Card>(), true, false);

		}

		/// <summary>
		/// Creates count decoys, each from a random sprite that is then removed from the pool, so
		/// no sprite appears twice in the level. When count is 0 or less, the list stays empty.
		/// </summary>
		private void BuildFakeItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
		{
			fakeList = new List<HO_Element>();
			HO_Element trashItem;
			Sprite tagetSprite = null;
			var isBW = false;

			for (int i = 0; i < count; i++)
			{
				tagetSprite = m_sprites[Random.Range(0, m_sprites.Count)];
				m_sprites.Remove(tagetSprite);
				trashItem = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
				trashItem.Initialize(tagetSprite, ElementType.HoElement);
				trashItem.transform.localScale = scale;
				trashItem.name = string.Format("Trash ({0})", i);
				var rot = 0f;

				// isBW starts false and flips after each item, so with the black-and-white flag
				// only the 2nd, 4th and later even-numbered decoys get the grey material.
				if (m_isBlackWhite && isBW)
				{
					trashItem.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
				}

				// The same alternation sets the size: the 2nd, 4th and later even-numbered decoys
				// are scaled by 1.2 and the others by 0.8.
				if (m_isBigsmall)
				{
					if (isBW)
					{
						trashItem.transform.localScale = scale * 1.2f;
					}
					else
					{
						trashItem.transform.localScale = scale * 0.8f;
					}
				}

				if (isRotate)
				{
					// The integer overload of Random.Range excludes its maximum, so the angle is a
					// whole number from 0 to 359.
					rot = Random.Range(0, 360);
				}

				trashItem.transform.localPosition = Vector3.zero;
				trashItem.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rot));

				fakeList.Add(trashItem);

				isBW = !isBW;
			}
		}

		/// <summary>
		/// Treats the pool as consecutive triples, consumes a whole triple per decoy and shows only
		/// its first sprite. With 9 sprites, Count/3 is 3; picking group 2 shows sprite 6 and
		/// removes sprites 6 to 8. Because only whole, aligned triples are removed, the remaining
		/// list stays aligned and later picks still land on the start of a group.
		/// </summary>
		private void BuildFakeColorItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
		{
			fakeList = new List<HO_Element>();
			HO_Element trashItem;
			Sprite tagetSprite = null;

			var spriteIndex = 0;

			for (var i = 0; i < count; i++)
			{
				spriteIndex = Random.Range(0, m_sprites.Count/3);
				tagetSprite = m_sprites[spriteIndex * 3];

				m_sprites.RemoveRange(spriteIndex * 3, 3);
				trashItem = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
				trashItem.Initialize(tagetSprite, ElementType.HoElement, BoxType.none, false, false, m_itemsAreaShape);
				trashItem.transform.localScale = scale;
				trashItem.name = $"Trash ({i})";
				var rot = 0f;

				if (isRotate)
				{
					rot = Random.Range(0, 360);
				}

				trashItem.transform.localPosition = Vector3.zero;
				trashItem.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rot));

				fakeList.Add(trashItem);
			}
		}

		/// <summary>
		/// Same as BuildFakeColorItems with groups of two. With 6 sprites, picking group 1 shows
		/// sprite 2 and removes sprites 2 and 3.
		/// </summary>
		private void BuildFakeHalvesItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
		{
			fakeList = new List<HO_Element>();
			HO_Element trashItem;
			Sprite tagetSprite = null;

			var spriteIndex = 0;

			for (var i = 0; i < count; i++)
			{
				spriteIndex = Random.Range(0, m_sprites.Count / 2);
				tagetSprite = m_sprites[spriteIndex * 2];

				m_sprites.RemoveRange(spriteIndex * 2, 2);
				trashItem = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
				trashItem.Initialize(tagetSprite, ElementType.HoElement, BoxType.none, false, false, m_itemsAreaShape);
				trashItem.transform.localScale = scale;
				trashItem.name = $"Trash ({i})";
				var rot = 0f;

				if (isRotate)
				{
					rot = Random.Range(0, 360);
				}

				trashItem.transform.localPosition = Vector3.zero;
				trashItem.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rot));

				fakeList.Add(trashItem);
			}

		}

		/// <summary>
		/// Both items use the same sprite. With the black-and-white flag, only the first item gets
		/// the grey material, so the match is between a grey copy and a coloured copy. Both items
		/// are marked IsBlocked and share KeyPair. For keyindex 2, CreateItem places them at z =
		/// 2*StepZ and 2*StepZ + StepZ/2.
		/// </summary>
		private HO_Element[] CreatePair(int keyindex)
		{
			HO_Element element1 = null;
			HO_Element element2 = null;
			var d = 0;

			d = Random.Range(0, m_sprites.Count);

			element1 = CreateItem(m_sprites[d], element1, ElementType.HoElement, m_itemScale, 0, false, m_currentModel.IsBlackWhite);
			element2 = CreateItem(m_sprites[d], element2, ElementType.HoElement, m_itemScale, 0 + StepZ / 2.0f, false, false);
			// Removed only after both items are created, because both of them read index d.
			m_sprites.RemoveAt(d);

			element1.IsBlocked = true;
			element1.KeyPair = keyindex;
			element1.name = $"Item ({keyindex}-0)";
			element2.IsBlocked = true;
			element2.KeyPair = keyindex;
			element2.name = $"Item ({keyindex}-1)";

			if (m_isBlackWhite)
			{
				element1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
			}

			return new HO_Element[] { element1, element2 };
		}

		/// <summary>
		/// Picks one aligned triple and shows its first two sprites on the pair's two items. The
		/// third sprite leaves the pool with them.
		/// </summary>
		private HO_Element[] CreatePairColor(int keyindex)
		{
			HO_Element element1 = null;
			HO_Element element2 = null;
			var d = 0;

			d = Random.Range(0, m_sprites.Count / 3);

			element1 = CreateItem(m_sprites[d * 3], element1, ElementType.HoElement, m_itemScale, 0, false, m_currentModel.IsBlackWhite);
			element2 = CreateItem(m_sprites[d * 3 + 1], element2, ElementType.HoElement, m_itemScale, 0 + StepZ / 2.0f, false, false);
			m_sprites.RemoveRange(d*3, 3);

			element1.IsBlocked = true;
			element1.KeyPair = keyindex;
			element1.name = $"Item ({keyindex}-0)";
			element2.IsBlocked = true;
			element2.KeyPair = keyindex;
			element2.name = $"Item ({keyindex}-1)";

			if (m_isBlackWhite)
			{
				element1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
			}

			return new HO_Element[] { element1, element2 };
		}

		/// <summary>
		/// Picks one aligned group of two and shows one sprite on each item. For example, group 3
		/// uses sprites 6 and 7 and then removes both.
		/// </summary>
		private HO_Element[] CreateHalves(int keyindex)
		{
			HO_Element element1 = null;
			HO_Element element2 = null;
			var d = 0;

			d = Random.Range(0, m_sprites.Count / 2);

			element1 = CreateItem(m_sprites[d*2], element1, ElementType.HoElement, m_itemScale, 0, false, m_currentModel.IsBlackWhite);
			element2 = CreateItem(m_sprites[d*2 + 1], element2, ElementType.HoElement, m_itemScale, 0 + StepZ / 2.0f, false, false);
			m_sprites.RemoveRange(d*2, 2);

			element1.IsBlocked = true;
			element1.KeyPair = keyindex;
			element1.name = $"Item ({keyindex}-0)";
			element2.IsBlocked = true;
			element2.KeyPair = keyindex;
			element2.name = $"Item ({keyindex}-1)";

			if (m_isBlackWhite)
			{
				element1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
			}

			return new HO_Element[] { element1, element2 };
		}

		/// <summary>
		/// Instantiates one item under the items parent with the given sprite and scale. Its z is
		/// startZ plus StepZ for each pair already in m_itemGroups, so each pair sits at its own
		/// depth. Rotation stays zero unless randomizeRatation is set, which none of the calls here
		/// do.
		/// </summary>
		public HO_Element CreateItem(Sprite sprite, LevelItem prevItem, ElementType type,
			Vector3 scale, float startZ, bool randomizeRatation, bool BWFlag)
		{
			var instItem = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
			instItem.Initialize(sprite, type);
			instItem.transform.localScale = scale;
			var rot = 0f;

			if (randomizeRatation)
			{
				rot = Random.Range(0, 360);
			}
			instItem.transform.localPosition = new Vector3(0, 0, startZ + StepZ * m_itemGroups.Count);
			instItem.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rot));

			return instItem;
		}
	}
}
