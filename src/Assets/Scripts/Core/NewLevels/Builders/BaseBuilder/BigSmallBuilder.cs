/*
 * Builds a big/small matching level. The constructor does all the work: it creates the pairs, then
 * the fakes, then places everything, and GetLevelItems only returns the result. Each drawn sprite
 * yields two big and two small items sharing one ID, split between two lists that are either
 * scattered by ID or stacked into one or two heaps. Fakes take the sprites the pairs left and fall
 * back to m_trashSprites once those run out. Both sprite lists are consumed in place, so the
 * caller's lists shrink.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Application;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class BigSmallBuilder
    {
        private LevelItem.FactoryItem m_factoryItem;
        private List<Sprite> m_sprites;
        private List<Sprite> m_trashSprites;
        private LevelModel m_levelModel;
        private List<LevelItem> m_leveItems;
        /// <summary>
        /// These two lists split each sprite's four items by size, alternating per sprite, and the
        /// double heap puts each list in its own corner.
        /// </summary>
        private List<LevelItem> m_listItems1;
        private List<LevelItem> m_listItems2;
        private RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;
        private Material m_materialBW;
        
        public BigSmallBuilder(
                        LevelModel levelModel,
                        LevelItem.FactoryItem factoryItem,
                        List<Sprite> sprites,
                        RandomPosForItemService randomPosForItemService,
                        RandomRotateItemService randomRotateItemService,
                        Material materialBW,
                        List<Sprite> trashSprites)
        {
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

            // BuildItems must draw its sprites first so that GetSprite hands fakes only leftovers,
            // and RandomSortItems needs both lists filled.
            BuildItems();
            BuldFakeItems();
            RandomSortItems();
        }

        public List<LevelItem> GetLevelItems() => m_leveItems;

        private void BuldFakeItems()
        {
            // On black-and-white levels fakes alternate, even i plain and odd i with m_materialBW;
            // this follows IsBlackWhite, while the pairs follow whether m_materialBW is null.
            for (int i = 0; i < m_levelModel.FakeCount; i++)
            {
                var item = m_factoryItem.Create();
                item.SetID(-1);
                var pos = Vector2.zero;

                if (m_levelModel.IsBlackWhite)
                {
                    Sprite s = GetSprite();
                    if (i % 2 == 0)
                    {
                        item.SetSprite(s, true);
                    }
                    else
                    {
                        item.SetSprite(s, m_materialBW, true);
                    }
                }
                else
                {
                    Sprite sprite = null;
                    sprite = GetSprite();
                    item.SetSprite(sprite, true);
                }

                item.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF);
                pos = m_randomPosForItemSerice.RandomFakeItemPos(item);

                // The z keeps whatever local z the item had when the factory created it.
                item.SetPosition(new Vector3(pos.x, pos.y, item.transform.localPosition.z));
                m_leveItems.Add(item);
            }
        }

        private void BuildItems()
        {
            // PairCount / 2 is integer division: PairCount 5 gives two sprites, that is eight
            // items with IDs 2 and 3.
            for (int i = 0; i < m_levelModel.PairCount / 2; i++)
            {
                int index = UnityEngine.Random.Range(0, m_sprites.Count);

                LevelItem itemBig1 = m_factoryItem.Create();
                LevelItem itemBig2 = m_factoryItem.Create();
                LevelItem itemSmall1 = m_factoryItem.Create();
                LevelItem itemSmall2 = m_factoryItem.Create();

                var sprite = m_sprites[index];
                // Removing the drawn sprite stops it being drawn again here or later by GetSprite.
                m_sprites.Remove(sprite);

                itemBig1.SetID(i + 2);
                itemBig2.SetID(i + 2);
                itemSmall1.SetID(i + 2);
                itemSmall2.SetID(i + 2);

                // With m_materialBW, even i puts it on the two small items and odd i on the two
                // big ones, so each sprite has one plain size and one with that material.
                if (m_materialBW != null)
                {
                    if (i % 2 == 0)
                    {
                        itemSmall1.SetSprite(sprite, m_materialBW, true);
                        itemSmall2.SetSprite(sprite, m_materialBW, true);

                        itemBig1.SetSprite(sprite, true);
                        itemBig2.SetSprite(sprite, true);
                    }
                    else
                    {
                        itemBig1.SetSprite(sprite, m_materialBW, true);
                        itemBig2.SetSprite(sprite, m_materialBW, true);

                        itemSmall1.SetSprite(sprite, true);
                        itemSmall2.SetSprite(sprite, true);
                    }
                }
                else
                {
                    itemSmall1.SetSprite(sprite, true);
                    itemSmall2.SetSprite(sprite, true);
                    itemBig1.SetSprite(sprite, true);
                    itemBig2.SetSprite(sprite, true);
                }

                itemBig1.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF);
                itemSmall1.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF);
                itemBig2.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF);
                itemSmall2.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF);

                // Type 1 marks the big items and 2 the small ones; the scatter sorts on it within
                // an ID.
                itemBig1.SetType(1);
                itemBig2.SetType(1);
                itemSmall1.SetType(2);
                itemSmall2.SetType(2);

                // This split mirrors the material choice above, so when m_materialBW is set, list
                // 1 holds the plain items and list 2 those with m_materialBW.
                if (i % 2 == 0)
                {
                    m_listItems1.Add(itemBig1);
                    m_listItems1.Add(itemBig2);

                    m_listItems2.Add(itemSmall1);
                    m_listItems2.Add(itemSmall2);
                }
                else
                {
                    m_listItems1.Add(itemSmall1);
                    m_listItems1.Add(itemSmall2);

                    m_listItems2.Add(itemBig1);
                    m_listItems2.Add(itemBig2);
                }
            }
        }

        private void RandomSortItems()
        {
            // Heap levels return before the scatter below, so heaped items keep their stacked
            // position.
            if (m_levelModel.IsHeap == true)
            {
                // A double heap stacks the two lists apart and leaves the fakes where
                // BuldFakeItems put them, while a single heap stacks every item, fakes included,
                // at the origin.
                if(m_levelModel.IsDouble == true)
                {
                    SetDoubleHeapPosition(); 
                    return;
                }
                m_leveItems.AddRange(m_listItems1);
                m_leveItems.AddRange(m_listItems2);
                // The returned order is dropped here; SortItems moves the items in place, and
                // m_leveItems keeps its fakes-then-lists order.
                SortItems(m_leveItems, new Vector2(0, 0));
                return;
            }

            float offcet = -0.1f;

            m_leveItems.AddRange(m_listItems1);
            m_leveItems.AddRange(m_listItems2);

            // Ordering by ID and then Type puts the fakes (-1) first and each sprite's two big
            // items before its two small ones.
            m_leveItems = m_leveItems.OrderBy((it)=> it.ID).ThenBy((it)=>it.Type).ToList();

            for (int i = 0; i < m_leveItems.Count; i++)
            {
                Vector2 pos = Vector2.zero;
                // On black-and-white levels, IsBW items go to RandomPosForBWRight and the rest to
                // RandomPosForBWLeft; every item in the list, fakes included, is placed in this
                // loop.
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
                var rotate = m_randomRotateItemService.RandomRotate();
                // Z steps by -0.1 per index, so index 0 sits at -0.1 and index 9 at -1.0.
                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, offcet + offcet * i));
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, offcet + offcet * i));
                m_leveItems[i].SetRotate(rotate);
            }

        }

        private void SetDoubleHeapPosition()
        {
            // Each heap is pulled inward from its corner by twice OffSetScreen, with list 1 near
            // the minimum corner and list 2 near the maximum.
            float offsetSpawnPoint = m_randomPosForItemSerice.LevelBorderDataModel.OffSetScreen * 2;

            m_leveItems.AddRange(
                SortItems(
                    m_listItems1,
                    new Vector2(
                        m_randomPosForItemSerice.LevelBorderDataModel.MinXSpawnArea + offsetSpawnPoint,
                        m_randomPosForItemSerice.LevelBorderDataModel.MinYSpawnArea + offsetSpawnPoint
                        )
                    )
                );
            m_leveItems.AddRange(
                SortItems(
                    m_listItems2,
                    new Vector2(
                        m_randomPosForItemSerice.LevelBorderDataModel.MaxXSpawnArea - offsetSpawnPoint,
                        m_randomPosForItemSerice.LevelBorderDataModel.MaxYSpawnArea - offsetSpawnPoint
                        )
                    )
                );
        }

        private List<LevelItem> SortItems(List<LevelItem> levelItems, Vector2 pos)
        {
            float offcet = -0.1f;

            // Ordering by a fresh Random.value per item shuffles the stack order; reassigning the
            // parameter only changes the local, so the caller's list keeps its order and only the
            // returned list reflects the shuffle.
            List<LevelItem> resultItem = levelItems.OrderBy(x => UnityEngine.Random.value).ToList();
            levelItems = resultItem;

            for (int i = 0; i < levelItems.Count; i++)
            {
                var rotate = m_randomRotateItemService.RandomRotate();
                // All items share one x and y and differ only in z, from -0.1 downward, which
                // stacks them into a heap; IsDrugeble is set on each.
                levelItems[i].SetPosition(new Vector3(pos.x, pos.y, offcet + offcet * i));
                levelItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, offcet + offcet * i));
                levelItems[i].SetRotate(rotate);
                levelItems[i].IsDrugeble = true;
            }
            return resultItem;
        }

        private Sprite GetSprite()
        {
            Sprite result = null;
            var index = UnityEngine.Random.Range(0, m_sprites.Count);

            // Once m_sprites is empty, a sprite is drawn from m_trashSprites and removed there
            // instead; if both are empty, m_sprites[0] throws.
            if(m_sprites.Count == 0 && m_trashSprites != null && m_trashSprites.Count > 0)
            {
                index = UnityEngine.Random.Range(0, m_trashSprites.Count);
                var sprite = m_trashSprites[index];
                m_trashSprites.Remove(m_trashSprites[index]);
                return sprite;
            }
            
            var resultSprite = m_sprites[index];

            // Halves levels treat indexes 0 and 1, 2 and 3 and so on as partners, and drawing one
            // removes both: index 4 removes 4 and 5, and index 5 removes 5 and 4, but only the
            // drawn sprite is returned.
            if (m_levelModel.Type == "halves")
            {
                if (index % 2 == 0)
                {
                    result = m_sprites[index + 1];
                }
                else 
                {
                    result = m_sprites[index - 1];
                }
                
                if (result != null)
                {
                    m_sprites.Remove(result);
                }
            }
            m_sprites.Remove(resultSprite);
            
            return resultSprite;
        }
    }
}
