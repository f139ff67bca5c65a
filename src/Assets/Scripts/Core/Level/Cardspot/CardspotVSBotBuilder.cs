/*
 * Builds the card decks for a vs-bot card-matching round: it creates HO_Element items from
 * sprites, places them on Card objects and hands those cards to an AdvansedCardController as
 * stacks. Each public Build method stores the level model, its own copy of the sprites and the
 * prefabs in fields, then runs one generator. The simple generator fills cards from fixed index
 * tables; the colour and halves generators chain cards so neighbours share one keyed pair, then
 * pad cards with decoys. Every generator and decoy helper takes sprites out of the shared
 * m_sprites list, so the sprite list must be large enough for the whole level. m_itemGroups also
 * sets item depth.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;
using Assets.Scripts.Core.Level.Builders;

namespace Assets.Scripts.Core.Level.Cardspot
{
    /// <summary>
    /// Level builder for the vs-bot card mode; all state is set by one Build call and then read by
    /// the generator that call runs.
    /// </summary>
    internal class CardspotVSBotBuilder : LevelHOBuilder
    {
        /// <summary>
        /// Half-size scale used for the two items of every matching pair.
        /// </summary>
        private readonly Vector3 m_itemScale = Vector3.one * 0.5f;
        bool m_isBlackWhite;
        private bool m_isHalf;
        private bool m_isBigsmall;
        /// <summary>
        /// Number of extra decoy-only cards that the colour and halves generators shuffle into the
        /// deck; zero adds none.
        /// </summary>
        private int m_fakeCount = 0;

        /// <summary>
        /// Card prefab cloned for every card placed under the controller.
        /// </summary>
        GameObject m_cardPrefab;

        /// <summary>
        /// Holds the list handed back as botObjectives; no generator here adds pairs to it.
        /// </summary>
        protected List<HO_Element[]> m_instantsBot;
        protected List<HO_Element[]> m_instantsMiddle;

        /// <summary>
        /// Simple mode: there are no keyed pairs here, because GeneratePair builds cards from the
        /// preset tables and marks their items as unavailable to the player.
        /// </summary>
        public void BuildSimpleItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab,
            Transform parent, AdvansedCardController cardController, GameObject cardPrefab)
        {
            m_currentModel = levelModel;
            // This copies the sprite list because the generators remove sprites from m_sprites as they
            // use them. The caller's collection is left untouched.
            m_sprites = new List<Sprite>(spriteList);
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_cardPrefab = cardPrefab;

            // A fresh list keeps CreateItem's depth count at zero for this build.
            m_itemGroups = new List<HO_Element[]>();

            m_isBlackWhite = levelModel.IsBlackWhite;

            m_fakeCount = levelModel.FakeCount;

            GeneratePair(cardController);
        }

        /// <summary>
        /// Colour mode: every pair is two different sprites from one group of three, and the pairs
        /// are returned through playerObjectives.
        /// </summary>
        public void BuildColorItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab,
            Transform parent, out List<HO_Element[]> playerObjectives, out List<HO_Element[]> botObjectives, AdvansedCardController cardController, GameObject cardPrefab)
        {
            m_currentModel = levelModel;
            m_sprites = new List<Sprite>(spriteList);
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_cardPrefab = cardPrefab;

            m_isBlackWhite = levelModel.IsBlackWhite;

            m_fakeCount = levelModel.FakeCount;

            playerObjectives = new List<HO_Element[]>();
            // m_itemGroups is the same list the caller gets as playerObjectives, so the pairs added during
            // generation show up there. CreateItem also reads m_itemGroups.Count for Z depth.
            m_itemGroups = playerObjectives;
            botObjectives = new List<HO_Element[]>();
            // botObjectives is a new empty list kept in m_instantsBot.
            m_instantsBot = botObjectives;
            GenerateColorPair(cardController);
        }

        /// <summary>
        /// Halves mode: the same flow as colour mode, but sprites are read in groups of two and
        /// each pair is the two halves of a group.
        /// </summary>
        public void BuildHalvesItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab,
            Transform parent, out List<HO_Element[]> playerObjectives, out List<HO_Element[]> botObjectives, AdvansedCardController cardController, GameObject cardPrefab)
        {
            m_currentModel = levelModel;
            m_sprites = new List<Sprite>(spriteList);
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_cardPrefab = cardPrefab;

            m_isBlackWhite = levelModel.IsBlackWhite;

            m_fakeCount = levelModel.FakeCount;

            playerObjectives = new List<HO_Element[]>();
            m_itemGroups = playerObjectives;
            botObjectives = new List<HO_Element[]>();
            m_instantsBot = botObjectives;
            GenerateHalves(cardController);
        }

        /// <summary>
        /// Makes PairCount*2+11 cards from one shuffled preset table, so any two cards built from
        /// different rows share exactly one sprite. It places them in three stacks: the player
        /// cards, a single first card and the non-calculated cards.
        /// </summary>
        private void GeneratePair(AdvansedCardController cardsController)
        {
            // Preset entries run from 1 to 31 (six items) or 1 to 57 (eight items), so tmp must
            // hold at least 58 sprites for eight-item cards; slot 0 is never read.
            var tmp = ApplicationContainer.Instance.Utility.ListOperation.RandomSelect(m_sprites, 60);
            List<List<LevelItem>> actorItems = new List<List<LevelItem>>();
            int[][] _card;
            // ItemsOnCard must be 6 or 8 to fit the row width; any value other than 6 uses the
            // eight-wide table, and a value above 8 would index past a row.
            if (m_currentModel.ItemsOnCard == 6)
            {
                _card = ApplicationContainer.Instance.Utility.ListOperation.ShuffleList(m_cardSixPreset).ToArray();
            }
            else
            {
                _card = ApplicationContainer.Instance.Utility.ListOperation.ShuffleList(m_cardEightPreset).ToArray();
            }


            int i, j, index;
            HO_Element cardItem;
            // Builds one card more than the two stacks need; the last one becomes firstCard.
            // Example: PairCount 3 gives 17 item lists, 0 to 16.
            for (i = 0; i < m_currentModel.PairCount * 2 + 10 + 1; i++)
            {
                actorItems.Add(new List<LevelItem>());
                for (j = 0; j < m_currentModel.ItemsOnCard; j++)
                {
                    // Rows wrap with the modulo once the card count passes the table's row count
                    // (31 or 57). For six-item cards PairCount 11 needs 33 rows, so rows 0 and 1
                    // are used twice and those cards are identical.
                    index = _card[i % _card.Length][j];

                    // The key is the preset index, so items that show the same sprite on different
                    // cards share the same KeyPair.
                    cardItem = CreateItem(tmp[index], index, Vector3.one, true, false);
                    cardItem.IsAvailableForPlayer = false;
                    actorItems[i].Add(cardItem);
                }
                // Shuffling changes the order of each card's items while keeping the set of
                // sprites the preset row chose.
                actorItems[i] = ApplicationContainer.Instance.Utility.ListOperation.ShuffleList(actorItems[i]);
            }

            List<Card> playerCards = new List<Card>();
            List<Card> nonCalculateCards = new List<Card>();

            // firstCard takes the last list, index PairCount*2+10, which neither loop below
            // reaches.
            var firstCard = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
            firstCard.AssignItems(actorItems[actorItems.Count - 1], true);


            // Lists 0 to PairCount+4 go to the player stack. With PairCount 3 that is lists 0 to
            // 7, eight cards.
            for (i = 0; i < m_currentModel.PairCount + 5; i++)
            {
                Card newCard = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
                playerCards.Add(newCard);
                newCard.AssignItems(actorItems[i], true);
            }
            // i carries over from the previous loop, so this takes the next PairCount+5 lists.
            // With PairCount 3 that is lists 8 to 15.
            for (; i < m_currentModel.PairCount * 2 + 10; i++)
            {
                Card newCard = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
                nonCalculateCards.Add(newCard);
                newCard.AssignItems(actorItems[i], true);
            }

            // Old stacks are destroyed first, so the three stacks below are created in this order:
            // player, single first card, non-calculated.
            cardsController.DestroyAllStacks();
            cardsController.InitializeStack(playerCards, true, true);
            cardsController.InitializeStack(new List<Card> { firstCard }, true, false);
            cardsController.InitializeStack(nonCalculateCards, true, true);
        }

        /// <summary>
        /// Builds PairCount+1 cards in a chain: card i holds the first item of pair i and card i+1
        /// holds its second, so neighbouring cards share exactly one keyed pair. Decoys fill each
        /// card up to ItemsOnCard.
        /// </summary>
        private void GenerateColorPair(AdvansedCardController cardsController)
        {
            HO_Element[] item;
            List<Card> playerCards = new List<Card>();
            // Cards outnumber pairs by one because each pair spans two neighbouring cards.
            List<LevelItem>[] actorItems = new List<LevelItem>[m_currentModel.PairCount + 1];
            for (int i = 0; i < m_currentModel.PairCount + 1; i++)
            {
                actorItems[i] = new List<LevelItem>();
            }

            // The first decoy batch is split: one decoy goes to card 0 and ItemsOnCard-1 go to the
            // last card. That last card then gets only one pair item, so it also ends with
            // ItemsOnCard items.
            BuildFakeColorItems(out var tmp, m_currentModel.ItemsOnCard, m_defaultScale);
            actorItems[0].Add(tmp[0]);
            tmp.RemoveAt(0);
            actorItems[m_currentModel.PairCount].AddRange(tmp);
            for (int i = 0; i < m_currentModel.PairCount; i++)
            {
                // This is called before m_itemGroups.Add, so pair i is placed at Z depth StepZ * i.
                item = CreatePairColor(i);

                m_itemGroups.Add(item);


                actorItems[i].Add(item[0]);
                actorItems[i + 1].Add(item[1]);
                // Card i already has the second item of pair i-1, or the lone decoy when i is 0,
                // plus the first item of pair i, so ItemsOnCard-2 decoys complete it. Example:
                // PairCount 2 and ItemsOnCard 6 gives card0 = decoy, P0a and 4 decoys; card1 =
                // P0b, P1a and 4 decoys; card2 = 5 decoys and P1b.
                BuildFakeColorItems(out tmp, m_currentModel.ItemsOnCard - 2, m_defaultScale);

                // Sprite use: ItemsOnCard + PairCount*(ItemsOnCard-1) groups of three. Example: 6
                // items and 3 pairs need 21 groups, 63 sprites, plus 18 more for each fake card.
                actorItems[i].AddRange(tmp);

            }


            for (int i = 0; i < m_currentModel.PairCount + 1; i++)
            {
                Card newCard = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
                playerCards.Add(newCard);
                newCard.AssignItems(actorItems[i], true);
            }
            cardsController.DestroyAllStacks();
            cardsController.InitializeStack(playerCards, true, true);
            // Fake cards hold only decoys, so no card in the chain has a match on them; they are
            // created after the main stack exists and added to it at random positions.
            if (m_fakeCount > 0)
            {
                playerCards.Clear();
                for (int i = 0; i < m_fakeCount; i++)
                {
                    Card newCard = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
                    playerCards.Add(newCard);
                    BuildFakeColorItems(out tmp, m_currentModel.ItemsOnCard, m_defaultScale);
                    // The third AssignItems argument is true only for these decoy-only cards.
                    newCard.AssignItems(new List<LevelItem>(tmp), true, true);
                }

                cardsController.AddCardsRandom(playerCards, 0, true);
            }


            // Ends with a new empty stack after the populated one.
            cardsController.InitializeStack(new List<Card>());
        }

        /// <summary>
        /// The same chain layout as GenerateColorPair. Each pair is the two halves from one group
        /// of two sprites, and decoys come from BuildFakeHalvesItems.
        /// </summary>
        private void GenerateHalves(AdvansedCardController cardsController)
        {
            HO_Element[] item;
            List<Card> playerCards = new List<Card>();
            List<LevelItem>[] actorItems = new List<LevelItem>[m_currentModel.PairCount + 1];
            for (int i = 0; i < m_currentModel.PairCount + 1; i++)
            {
                actorItems[i] = new List<LevelItem>();
            }

            // Sprite use is counted in groups of two: ItemsOnCard + PairCount*(ItemsOnCard-1)
            // groups. Example: 6 items and 3 pairs need 21 groups, 42 sprites.
            BuildFakeHalvesItems(out var tmp, m_currentModel.ItemsOnCard, m_defaultScale);
            actorItems[0].Add(tmp[0]);
            tmp.RemoveAt(0);
            actorItems[m_currentModel.PairCount].AddRange(tmp);
            for (int i = 0; i < m_currentModel.PairCount; i++)
            {
                // Called before m_itemGroups.Add, so pair i gets base depth StepZ * i.
                item = CreateHalves(i);

                m_itemGroups.Add(item);


                actorItems[i].Add(item[0]);
                actorItems[i + 1].Add(item[1]);
                BuildFakeHalvesItems(out tmp, m_currentModel.ItemsOnCard - 2, m_defaultScale);

                actorItems[i].AddRange(tmp);

            }


            for (int i = 0; i < m_currentModel.PairCount + 1; i++)
            {
                Card newCard = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
                playerCards.Add(newCard);
                newCard.AssignItems(actorItems[i], true);
            }
            cardsController.DestroyAllStacks();
            cardsController.InitializeStack(playerCards, true, true);
            if (m_fakeCount > 0)
            {
                playerCards.Clear();
                for (int i = 0; i < m_fakeCount; i++)
                {
                    Card newCard = GameObject.Instantiate(m_cardPrefab, cardsController.transform).GetComponent<Card>();
                    playerCards.Add(newCard);
                    // Each fake card consumes ItemsOnCard more groups of two.
                    BuildFakeHalvesItems(out tmp, m_currentModel.ItemsOnCard, m_defaultScale);
                    newCard.AssignItems(new List<LevelItem>(tmp), true, true);
                }

                cardsController.AddCardsRandom(playerCards, 0, true);
            }


            // Ends with a new empty stack, the same as GenerateColorPair.
            cardsController.InitializeStack(new List<Card>());
        }

        /// <summary>
        /// Each call consumes count sprites from m_sprites, so decoys never repeat a picture and m_sprites must
        /// hold at least count sprites.
        /// </summary>
        private void BuildFakeItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            // BWFlag starts false and flips after every item, so items 0, 2, 4 stay plain and
            // items 1, 3, 5 get the alternate treatment.
            HO_Element item;
            Sprite sprite=null;
            bool BWFlag = false;
            fakeList = new List<HO_Element>();
            for (int i = 0; i < count; i++)
            {
                // Picks a random remaining sprite; removing it right after is what keeps decoys
                // unique.
                sprite = m_sprites[Random.Range(0, m_sprites.Count)];
                m_sprites.Remove(sprite);
                item = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                item.Initialize(sprite, ElementType.HoElement);
                item.transform.localScale = scale;
                item.name = string.Format("Trash ({0})", i);

                float rotZ = 0;
                // The grey shader goes only on odd-index items, and only when the level is black
                // and white.
                if (m_isBlackWhite & BWFlag)
                {
                    item.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
                }

                // With m_isBigsmall set, odd items are scaled to 1.2 and even items to 0.8 of
                // scale, so sizes alternate.
                if (m_isBigsmall)
                {
                    if (BWFlag)
                    {
                        item.transform.localScale = scale * 1.2f;
                    }
                    else
                    {
                        item.transform.localScale = scale * 0.8f;
                    }
                }

                // Integer Random.Range excludes 360, giving a whole-degree angle from 0 to 359;
                // with isRotate false the item stays upright.
                if (isRotate)
                {
                    rotZ = Random.Range(0, 360);
                }
                item.transform.localPosition = Vector3.zero;
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));

                fakeList.Add(item);

                BWFlag = !BWFlag;

            }
        }

        /// <summary>
        /// m_sprites is read as consecutive groups of three related sprites. Only the first sprite of a
        /// group becomes a decoy. The whole group is removed so no later match or decoy comes from
        /// the same group.
        /// </summary>
        private void BuildFakeColorItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            HO_Element item;
            Sprite sprite = null;
            fakeList = new List<HO_Element>();
            int spritePair = 0;
            for (int i = 0; i < count; i++)
            {
                // Random.Range with ints excludes the upper bound, so spritePair always addresses
                // a complete group when m_sprites.Count is a multiple of 3.
                spritePair = Random.Range(0, m_sprites.Count / 3);
                // The group's first sprite is the decoy image; the other two are discarded with
                // it.
                sprite = m_sprites[spritePair * 3];
                // Removing all three keeps the list aligned in groups, so later index*3 reads
                // still hit a group start.
                m_sprites.RemoveRange(spritePair * 3, 3);
                item = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                item.Initialize(sprite, ElementType.HoElement, BoxType.none, false, false, m_itemsAreaShape);
                item.transform.localScale = scale;
                item.name = string.Format("Trash ({0})", i);

                float rotZ = 0;

                if (isRotate)
                {
                    rotZ = Random.Range(0, 360);
                }
                item.transform.localPosition = Vector3.zero;
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));

                fakeList.Add(item);

            }
        }

        /// <summary>
        /// Halves version of the decoy builder: groups are two sprites, and the first half of a
        /// random group becomes the decoy.
        /// </summary>
        private void BuildFakeHalvesItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            HO_Element item;
            Sprite sprite = null;
            fakeList = new List<HO_Element>();
            int spritePair = 0;
            for (int i = 0; i < count; i++)
            {
                // Integer division drops a trailing unpaired sprite, so the random index always
                // addresses a full pair.
                spritePair = Random.Range(0, m_sprites.Count / 2);
                // Only the even slot is shown; removing both halves keeps the list aligned in
                // pairs for CreateHalves and later decoys.
                sprite = m_sprites[spritePair * 2];
                m_sprites.RemoveRange(spritePair * 2, 2);
                item = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                item.Initialize(sprite, ElementType.HoElement, BoxType.none, false, false, m_itemsAreaShape);
                item.transform.localScale = scale;
                item.name = string.Format("Trash ({0})", i);

                float rotZ = 0;

                if (isRotate)
                {
                    rotZ = Random.Range(0, 360);
                }
                item.transform.localPosition = Vector3.zero;
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotZ));

                fakeList.Add(item);

            }
        }

        /// <summary>
        /// Makes a matching pair from one sprite: both items show the same picture and share
        /// KeyPair keyindex.
        /// </summary>
        private HO_Element[] CreatePair(int keyindex)
        {
            HO_Element item1 = null;
            HO_Element item2 = null;
            int index = 0;
            // Any remaining sprite may be chosen, because the pair uses a single sprite.
            index = Random.Range(0, m_sprites.Count);

            // Only item1 can be greyed, so in a black-and-white level the match is a grey copy
            // against a coloured one.
            item1 = CreateItem(m_sprites[index], item1, ElementType.HoElement, m_itemScale, 0f, false, m_currentModel.IsBlackWhite);
            // item2 sits half a step deeper than item1, so the two never share a depth.
            item2 = CreateItem(m_sprites[index], item2, ElementType.HoElement, m_itemScale, 0f + StepZ / 2, false, false);
            // Removal comes after both items are built because both read m_sprites[index].
            m_sprites.RemoveAt(index);
            item1.IsBlocked = true;
            item1.KeyPair = keyindex;
            item1.name = string.Format("Item ({0}-0)", keyindex);

            item2.IsBlocked = true;
            item2.KeyPair = keyindex;
            item2.name = string.Format("Item ({0}-1)", keyindex);

            if (m_isBlackWhite)
            {
                item1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
            }

            return new HO_Element[2] { item1, item2 };
        }

        /// <summary>
        /// Colour pair: item1 uses a group's first sprite and item2 its second; the third sprite is
        /// dropped, and both items share KeyPair keyindex.
        /// </summary>
        private HO_Element[] CreatePairColor(int keyindex)
        {
            HO_Element item1 = null;
            HO_Element item2 = null;
            int index = 0;
            // Picks a group number, not a sprite index. Example: 12 sprites give groups 0 to 3,
            // and group 2 covers sprites 6, 7 and 8.
            index = Random.Range(0, m_sprites.Count/3);

            item1 = CreateItem(m_sprites[index*3], item1, ElementType.HoElement, m_itemScale, 0f, false, m_currentModel.IsBlackWhite);
            item2 = CreateItem(m_sprites[index*3+1], item2, ElementType.HoElement, m_itemScale, 0f + StepZ / 2, false, false);
            // The whole group is removed so the group's unused third sprite can never appear later
            // as a decoy.
            m_sprites.RemoveRange(index * 3, 3);
            item1.IsBlocked = true;
            item1.KeyPair = keyindex;
            item1.name = string.Format("Item ({0}-0)", keyindex);

            item2.IsBlocked = true;
            item2.KeyPair = keyindex;
            item2.name = string.Format("Item ({0}-1)", keyindex);

            if (m_isBlackWhite)
            {
                item1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
            }

            return new HO_Element[2] { item1, item2 };
        }

        /// <summary>
        /// Halves pair: the two items show neighbouring sprites and share KeyPair keyindex; item1
        /// is greyed in black-and-white levels.
        /// </summary>
        private HO_Element[] CreateHalves(int keyindex)
        {
            HO_Element item1 = null;
            HO_Element item2 = null;
            int index = 0;
            // The two items are the two halves stored next to each other in m_sprites. The index must
            // address an even slot so the halves stay paired.
            index = Random.Range(0, m_sprites.Count/2);

            // Example: index 3 uses sprites 6 and 7, and the call below removes both.
            item1 = CreateItem(m_sprites[index * 2], item1, ElementType.HoElement, m_itemScale, 0f, false, m_currentModel.IsBlackWhite);
            item2 = CreateItem(m_sprites[index * 2 + 1], item2, ElementType.HoElement, m_itemScale, 0f + StepZ / 2, false, false);
            m_sprites.RemoveRange(index * 2, 2);
            item1.IsBlocked = true;
            item1.KeyPair = keyindex;
            item1.name = string.Format("Item ({0}-0)", keyindex);

            item2.IsBlocked = true;
            item2.KeyPair = keyindex;
            item2.name = string.Format("Item ({0}-1)", keyindex);

            if (m_isBlackWhite)
            {
                item1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
            }

            return new HO_Element[2] { item1, item2 };
        }

        /// <summary>
        /// Depth comes from startZ plus one StepZ for each pair already stored in m_itemGroups. The
        /// prevItem argument is not read here.
        /// </summary>
        public HO_Element CreateItem(Sprite sprite, LevelItem prevItem, ElementType type, Vector3 scale, float startZ, bool randomizeRatation, bool BWFlag)
        {
            HO_Element item1 = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
            item1.Initialize(sprite, type);
            item1.transform.localScale = scale;

            // With randomizeRatation false the angle stays 0; otherwise it is a whole number of
            // degrees from 0 to 359.
            float degress = 0;
            if (randomizeRatation)
            {
                degress = Random.Range(0, 360);
            }

            if (BWFlag)
            {
                item1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
            }

            // Depth grows with the number of pairs already in m_itemGroups. Items created for the same pair
            // therefore sit at the same base depth.
            item1.transform.localPosition = new Vector3(0, 0, startZ + StepZ * m_itemGroups.Count);
            item1.transform.rotation = Quaternion.Euler(new Vector3(0, 0, degress));

            return item1;
        }
        /// <summary>
        /// Card item for the preset path: it sits at the parent's origin with no depth offset, and
        /// its KeyPair is set to the caller's key.
        /// </summary>
        public HO_Element CreateItem(Sprite sprite, int key, Vector3 scale, bool randomizeRatation, bool BWFlag)
        {
            HO_Element item1 = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
            item1.Initialize(sprite, ElementType.HoElement);
            item1.transform.localScale = scale;

            float degress = 0;
            if (randomizeRatation)
            {
                degress = Random.Range(0, 360);
            }

            if (BWFlag)
            {
                item1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
            }

            item1.transform.localPosition = Vector3.zero;
            item1.transform.rotation = Quaternion.Euler(new Vector3(0, 0, degress));
            // GeneratePair passes the preset sprite index, so equal keys mean equal pictures
            // across cards.
            item1.KeyPair = key;

            return item1;
        }

        /// <summary>
        /// Six-item card table: 31 rows of indexes 1 to 31, laid out so any two rows share exactly
        /// one index. Row order is shuffled per level by GeneratePair.
        /// </summary>
        int[][] m_cardSixPreset = new int[][]
        {
            new int[] {1,2,3,4,5,6 },
            new int[] {1,7,8,9,10,11 },
            new int[] {1,12,13,14,15,16 },
            new int[] {1,17,18,19,20,21 },
            new int[] {1,22,23,24,25,26 },
            new int[] {1,27,28,29,30,31 },

            new int[] {2,7,12,17,22,27 },
            new int[] {2,8,13,18,23,28 },
            new int[] {2,9,14,19,24,29 },
            new int[] {2,10,15,20,25,30 },
            new int[] {2,11,16,21,26,31 },

            new int[] {3,7,13,19,25,31 },
            new int[] {3,8,14,20,26,27 },
            new int[] {3,9,15,21,22,28 },
            new int[] {3,10,16,17,23,29 },
            new int[] {3,11,12,18,24,30 },

            new int[] {4,7,14,21,23,30 },
            new int[] {4,8,15,17,24,31 },
            new int[] {4,9,16,18,25,27 },
            new int[] {4,10,12,19,26,28 },
            new int[] {4,11,13,20,22,29 },

            new int[] {5,7,15,18,26,29 },
            new int[] {5,8,16,19,22,30 },
            new int[] {5,9,12,20,23,31 },
            new int[] {5,10,13,21,24,27 },
            new int[] {5,11,14,17,25,28 },

            new int[] {6,7,16,20,24,28 },
            new int[] {6,8,12,21,25,29 },
            new int[] {6,9,13,17,26,30 },
            new int[] {6,10,14,18,22,31 },
            new int[] {6,11,15,19,23,27 },

        };

        /// <summary>
        /// Eight-item card table: 57 rows of indexes 1 to 57, with the same rule that any two rows
        /// share exactly one index.
        /// </summary>
        int[][] m_cardEightPreset = new int[][]
        {
            new int[] {1,2,3,4,5,6,7,8 },
            new int[] {1,9,10,11,12,13,14,15 },
            new int[] {1,16,17,18,19,20,21,22 },
            new int[] {1,23,24,25,26,27,28,29 },
            new int[] {1,30,31,32,33,34,35,36 },
            new int[] {1,37,38,39,40,41,42,43 },
            new int[] {1,44,45,46,47,48,49,50 },
            new int[] {1,51,52,53,54,55,56,57 },

            new int[] {2,9,16,23,30,37,44,51 },
            new int[] {2,10,17,24,31,38,45,52 },
            new int[] {2,11,18,25,32,39,46,53 },
            new int[] {2,12,19,26,33,40,47,54 },
            new int[] {2,13,20,27,34,41,48,55 },
            new int[] {2,14,21,28,35,42,49,56 },
            new int[] {2,15,22,29,36,43,50,57 },

            new int[] {3,9,17,25,33,41,49,57 },
            new int[] {3,10,18,26,34,42,50,51 },
            new int[] {3,11,19,27,35,43,44,52 },
            new int[] {3,12,20,28,36,37,45,53 },
            new int[] {3,13,21,29,30,38,46,54 },
            new int[] {3,14,22,23,31,39,47,55 },
            new int[] {3,15,16,24,32,40,48,56 },

            new int[] {4,9,18,27,36,38,47,56 },
            new int[] {4,10,19,28,30,39,48,57 },
            new int[] {4,11,20,29,31,40,49,51 },
            new int[] {4,12,21,23,32,41,50,52 },
            new int[] {4,13,22,24,33,42,44,53 },
            new int[] {4,14,16,25,34,43,45,54 },
            new int[] {4,15,17,26,35,37,46,55 },

            new int[] {5,9,19,29,32,42,45,55 },
            new int[] {5,10,20,23,33,43,46,56 },
            new int[] {5,11,21,24,34,37,47,57 },
            new int[] {5,12,22,25,35,38,48,51 },
            new int[] {5,13,16,26,36,39,49,52 },
            new int[] {5,14,17,27,30,40,50,53 },
            new int[] {5,15,18,28,31,41,44,54 },

            new int[] {6,9,20,24,35,39,50,54 },
            new int[] {6,10,21,25,36,40,44,55 },
            new int[] {6,11,22,26,30,41,45,56 },
            new int[] {6,12,16,27,31,42,46,57 },
            new int[] {6,13,17,28,32,43,47,51 },
            new int[] {6,14,18,29,33,37,48,52 },
            new int[] {6,15,19,23,34,38,49,53 },

            new int[] {7,9,21,26,31,43,48,53 },
            new int[] {7,10,22,27,32,37,49,54 },
            new int[] {7,11,16,28,33,38,50,55 },
            new int[] {7,12,17,29,34,39,44,56 },
            new int[] {7,13,18,23,35,40,45,57 },
            new int[] {7,14,19,24,36,41,46,51 },
            new int[] {7,15,20,25,30,42,47,52 },

            new int[] {8,9,22,28,34,40,46,52 },
            new int[] {8,10,16,29,35,41,47,53 },
            new int[] {8,11,17,23,36,42,48,54 },
            new int[] {8,12,18,24,30,43,49,55 },
            new int[] {8,13,19,25,31,37,50,56 },
            new int[] {8,14,20,26,32,38,44,57 },
            new int[] {8,15,21,27,33,39,45,51 },


        };
    }
}
