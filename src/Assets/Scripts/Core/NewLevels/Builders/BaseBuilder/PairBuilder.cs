/*
 * Creates the picture items for a find-the-pair level, all inside the constructor: real pairs
 * whose two items share an ID, decoy items with ID -1, and positions for them. Sprites come from a
 * pool that shrinks as it is used and is refilled from a trash pool when it runs empty. The layout
 * depends on the model: one shuffled heap, two heaps with first items on one side and second items
 * on the other, or scattered positions. In black-and-white scattered levels, items are split left
 * and right by IsBW. GetLevelItems returns the result once construction is done.
 */
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class PairBuilder
    {
        /// <summary>
        /// Divides the double-heap inset for the y axis, so the vertical inset is two thirds of the
        /// horizontal one.
        /// </summary>
        private const float DIVIDER_PAIR_DOUBLE_HEAP = 1.5f;

        private LevelItem.FactoryItem m_factoryItem;
        private List<Sprite> m_sprites;
        private List<Sprite> m_trashSprites;
        private LevelModel m_levelModel;

        /// <summary>
        /// The final list returned by GetLevelItems. Fakes are added first, and RandomSortItems
        /// adds the pairs after them.
        /// </summary>
        private List<LevelItem> m_leveItems;
        /// <summary>
        /// First and second items of each pair are kept in separate lists so the double heap can
        /// put them in separate piles.
        /// </summary>
        private List<LevelItem> m_listItems1;
        private List<LevelItem> m_listItems2;

        private RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;
        private Material m_materialBW;
        private GlobalConst m_globalConstants;

        /// <summary>
        /// The constructor shrinks this to 0.7 on screens whose aspect ratio is at or below the
        /// iPad threshold, except in halves levels.
        /// </summary>
        private Vector3 m_scale = Vector3.one;

        public PairBuilder(LevelModel levelModel,
            LevelItem.FactoryItem factoryItem,
            List<Sprite> sprites,
            RandomPosForItemService randomPosForItemService,
            RandomRotateItemService randomRotateItemService,
            Material materialBW,
            GlobalConst globalConst,
            List<Sprite> trashSprites)
        {
            m_globalConstants = globalConst;
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_trashSprites = trashSprites;
            m_levelModel = levelModel;
            m_leveItems = new List<LevelItem>();
            m_listItems1 = new List<LevelItem>();
            m_listItems2 = new List<LevelItem>();
            m_randomPosForItemSerice = randomPosForItemService;
            m_randomRotateItemService = randomRotateItemService;
            m_materialBW = materialBW;

            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO
                && levelModel.Type != "halves")
            {
                m_scale = Vector3.one * 0.7f;
            }

            // Order matters here. Fakes take sprites from whatever BuildItems left in the pool,
            // and they must be in m_leveItems before RandomSortItems appends the pairs.
            BuildItems();
            BuldFakeItems();
            RandomSortItems();
        }

        public List<LevelItem> GetLevelItems() => m_leveItems;

        private void BuldFakeItems()
        {
            // Every fake shares ID -1, which is below every pair ID because pair IDs start at 2.
            const int START_FAKE_ID = -1;
            for (int i = 0; i < m_levelModel.FakeCount; i++)
            {
                LevelItem levelItem = m_factoryItem.Create();
                levelItem.SetID(START_FAKE_ID);
                levelItem.SetScale(m_scale);
                Vector2 randomPos = new Vector2();

                // Black-and-white fakes alternate between colour (even i) and the black-and-white
                // material (odd i). This branch sets no position.
                if (m_levelModel.IsBlackWhite)
                { 
                    Sprite Newsprite = GetSprite();
                    if (i % 2 == 0)
                    {
                        levelItem.SetSprite(Newsprite);
                    }
                    else
                    {
                        levelItem.SetSprite(Newsprite, m_materialBW);
                    }
                }
                else
                {
                    Sprite newsprite = null;
                    newsprite = GetSprite();
                    levelItem.SetSprite(newsprite);
                    // Only non-black-and-white fakes get a position here, and they keep their
                    // current z.
                    randomPos = m_randomPosForItemSerice.RandomFakeItemPos(levelItem);
                    levelItem.SetPosition(new Vector3(randomPos.x, randomPos.y, levelItem.transform.localPosition.z));
                }
                m_leveItems.Add(levelItem);
            }
        }

        private void BuildItems()
        {
            for (int i = 0; i < m_levelModel.PairCount; i++)
            {
                CheckSprites(i);
                // The int Range excludes its upper bound, so the index runs from 1 to Count - 2;
                // the first and last sprites are never chosen here.
                int spriteIndex = Random.Range(1, m_sprites.Count - 1);
                LevelItem levelItem1 = m_factoryItem.Create();
                LevelItem levelItem2 = m_factoryItem.Create();

                Sprite firsSprite = m_sprites[spriteIndex];
                Sprite secondSprite = m_sprites[spriteIndex];

                // Halves are stored side by side: an even index pairs with the next sprite and an
                // odd index with the previous one, e.g. 6 with 7, or 5 with 4. Both halves leave
                // the pool.
                if (m_levelModel.Type == "halves")
                {
                    if (spriteIndex % 2 == 0)
                    {
                        secondSprite = m_sprites[spriteIndex + 1];
                    }
                    else
                    {
                        secondSprite = m_sprites[spriteIndex - 1];
                    }
                    m_sprites.Remove(firsSprite);
                    if (firsSprite != secondSprite)
                    {
                        m_sprites.Remove(secondSprite);
                    }
                }
                else if (m_levelModel.IsColor)
                {
                    // Colour levels ignore spriteIndex and take the first two sprites of a random
                    // triple.
                    List<Sprite> firstSpriteColor = GetSpriteForCollor(2);
                    firsSprite = firstSpriteColor[0];
                    secondSprite = firstSpriteColor[1];
                }
                else
                {
                    // Plain levels show the same sprite on both items and remove it once.
                    m_sprites.Remove(firsSprite);
                }

                // Both items of pair i get ID i + 2, so pair 0 gets 2.
                levelItem1.SetID(i + 2);
                levelItem2.SetID(i + 2);

                levelItem1.SetSprite(firsSprite);
                // The second item of every pair gets the black-and-white material whenever one was
                // supplied, whatever the level type.
                if (m_materialBW != null)
                {
                    levelItem2.SetSprite(secondSprite, m_materialBW);
                }
                else
                {
                    levelItem2.SetSprite(secondSprite);
                }
                levelItem1.SetScale(m_scale);
                levelItem2.SetScale(m_scale);
                m_listItems1.Add(levelItem1);
                m_listItems2.Add(levelItem2);
            }
        }

        /// <summary>
        /// When the pool runs dry, it pulls PairCount - i + 1 groups of trash sprites (three per
        /// group in colour levels, two in halves levels, otherwise one). Example: 10 pairs,
        /// empty at i = 7, pulls 4 groups. Those sprites are then dropped from the trash list.
        /// </summary>
        private void CheckSprites(int i)
        {
            if(m_sprites.Count == 0)
            {
                int countItemNeed = m_levelModel.PairCount-i + 1;
                if (m_levelModel.Type == "halves")
                {
                    countItemNeed *= 2;
                }
                else if (m_levelModel.IsColor)
                {
                    countItemNeed *= 3;
                }
                for (int j = 0; j < countItemNeed; j++)
                {
                    m_sprites.Add(m_trashSprites[j]);
                }
                // The pool was empty before the refill, so its count now equals the number of
                // trash sprites copied, and exactly those are removed from the front of the trash
                // list.
                m_trashSprites.RemoveRange(0, m_sprites.Count);
            }
        }

        private void RandomSortItems()
        {
            if (m_levelModel.IsHeap)
            {
                if (m_levelModel.IsDouble)
                {
                    SetDoubleHeapPositions();
                }
                else
                {
                    // In a single heap, every item, fakes included, is stacked at the origin. The
                    // shuffled list SortItems returns is discarded here, so m_leveItems keeps its
                    // order while the items' positions follow the shuffle.
                    m_leveItems.AddRange(m_listItems1);
                    m_leveItems.AddRange(m_listItems2);
                    SortItems(m_leveItems, Vector2.zero);
                }
            }
            else
            {
                // Scattered layout: sorting by ID puts the fakes (-1) first, then each pair's two
                // items next to each other, because OrderBy keeps list order among equal IDs.
                // Fakes already in the list get new positions here as well.
                float stepZ = -0.1f;
                m_leveItems.AddRange(m_listItems1);
                m_leveItems.AddRange(m_listItems2);
                m_leveItems = m_leveItems.OrderBy(it => it.ID).ToList();
                for (int i = 0; i < m_leveItems.Count; i++)
                {
                    Vector2 pos = new Vector2();
                    if (m_levelModel.IsBlackWhite)
                    {
                        if (m_leveItems[i].IsBW)
                        {
                            pos = m_randomPosForItemSerice.RandomPosForBWRight(m_leveItems[i]);
                        }
                        else
                        {
                            pos = m_randomPosForItemSerice.RandomPosForBWLeft(m_leveItems[i]);
                        }
                    }
                    else
                    {
                        pos = m_randomPosForItemSerice.RandomPairItemPos(m_leveItems[i]);
                    }

                    Vector3 rot = m_randomRotateItemService.RandomRotate();
                    // Each item sits 0.1 further along negative z than the one before: index 0 at
                    // -0.1, index 4 at -0.5. The same point is stored as the initial spawn
                    // position.
                    m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, stepZ + stepZ * i));
                    m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, stepZ + stepZ * i));
                    m_leveItems[i].SetRotate(rot);
                }
            }
        }

        private void SetDoubleHeapPositions()
        {
            // Heap centers are inset from the spawn-area corners by three screen offsets on x and
            // two on y. With OffSetScreen 0.5, the x inset is 1.5 and the y inset is 1.0.
            float offsetDoubleHeap = m_randomPosForItemSerice.LevelBorderDataModel.OffSetScreen * 3;
            // Until the double-heap tutorial key exists in the game state, the two heaps sit at
            // fixed points x = -3 and x = 3, both on y = 0. After that, first items go near the
            // minimum corner and second items near the maximum corner. Fakes keep the positions
            // BuldFakeItems gave them.
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(m_globalConstants.TUTORIAL_KEY_DOUBLEHEAP))
            {
                m_leveItems.AddRange(SortItems(m_listItems1, new Vector2(-3, 0.0f)));
                m_leveItems.AddRange(SortItems(m_listItems2, new Vector2(3, 0.0f)));
            }
            else
            {
                m_leveItems.AddRange(SortItems(m_listItems1, 
                    new Vector2(m_randomPosForItemSerice.LevelBorderDataModel.MinXSpawnArea+ offsetDoubleHeap,
                    m_randomPosForItemSerice.LevelBorderDataModel.MinYSpawnArea + offsetDoubleHeap / DIVIDER_PAIR_DOUBLE_HEAP)));
                m_leveItems.AddRange(SortItems(m_listItems2,
                    new Vector2(m_randomPosForItemSerice.LevelBorderDataModel.MaxXSpawnArea - offsetDoubleHeap,
                    m_randomPosForItemSerice.LevelBorderDataModel.MaxYSpawnArea - offsetDoubleHeap / DIVIDER_PAIR_DOUBLE_HEAP)));
            }
        }

        /// <summary>
        /// Shuffles by a random key, then stacks every item on one point with z stepping back 0.1
        /// each time, a random rotation and dragging enabled. The shuffled order is a new list, so
        /// the caller's list keeps its order.
        /// </summary>
        private List<LevelItem> SortItems(List<LevelItem> levelItems, Vector2 pos)
        {
            float stepZ = -0.1f;
            levelItems = levelItems.OrderBy(x => Random.value).ToList();
            for (int i = 0; i < levelItems.Count; i++)
            {
                Vector3 rot = m_randomRotateItemService.RandomRotate();
                levelItems[i].SetPosition(new Vector3(pos.x, pos.y, stepZ + stepZ * i));
                levelItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, stepZ + stepZ * i));
                levelItems[i].SetRotate(rot);
                levelItems[i].IsDrugeble = true;
            }
            return levelItems;
        }

        /// <summary>
        /// Picks a random group of three, returns its first countSprite sprites and removes the
        /// whole group. It needs at least three sprites.
        /// </summary>
        private List<Sprite> GetSpriteForCollor(int countSprite)
        {
            List<Sprite> firstSprite =  new List<Sprite>();

            int index = Random.Range(0, m_sprites.Count / 3);
            for (int i = 0; i < countSprite; i++)
            {
                firstSprite.Add(m_sprites[index * 3 + i]);
            }

            m_sprites.RemoveRange(index * 3, 3);

            return firstSprite;
        }

        /// <summary>
        /// Picks a random sprite for a fake. If the main pool is empty, it takes a random trash
        /// sprite instead when one is available.
        /// </summary>
        private Sprite GetSprite()
        {
            Sprite sprite = null;
            Sprite sprite2 = null;

            int index = Random.Range(0, m_sprites.Count);

            if (m_sprites.Count == 0 && m_trashSprites != null && m_trashSprites.Count > 0)
            {
                index = Random.Range(0, m_trashSprites.Count);
                sprite = m_trashSprites[index];
                m_trashSprites.Remove(m_trashSprites[index]);
                return sprite;
            }

            sprite = m_sprites[index];

            // For halves, the partner half is removed along with the chosen one, so it cannot show
            // up later.
            if (m_levelModel.Type == "halves")
            {
                if (index % 2 == 0)
                {
                    sprite2 = m_sprites[index + 1];
                }
                else
                {
                    sprite2 = m_sprites[index - 1];
                }
                if (sprite2 != null)
                {
                    m_sprites.Remove(sprite2);
                }
            }
            else if (m_levelModel.IsColor)
            {
                // Colour levels ignore the drawn index and return the first sprite of a random
                // triple, removing all three.
                return GetSpriteForCollor(1)[0];
            }

            m_sprites.Remove(sprite);
            return sprite;
        }

    }
}
