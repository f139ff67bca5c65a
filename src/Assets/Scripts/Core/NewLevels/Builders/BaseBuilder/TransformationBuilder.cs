/*
 * Builds the items for a transformation level from sprite lists grouped by type. Build picks a
 * scale from the aspect ratio and then runs three steps. BuildItem makes two items per pair that
 * share one ID and keeps them in two parallel lists. BuildfalseItem puts ID -1 items straight into
 * the result list. RandomSortItems then merges and places everything. The sprite lists are the
 * caller's own objects and shrink as sprites are used, and a type that runs low is dropped from
 * both the dictionary and m_typs.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class TransformationBuilder
    {
        private LevelItemTransform.FactoryItemTransform m_factoryItem;
        private Dictionary<string, List<Sprite>> m_sprites;
        private LevelModel m_levelModel;
        private List<LevelItem> m_leveItems;

        /// <summary>
        /// First item of each pair. Its partner sits at the same index of m_listItems2, which holds
        /// the items that can get m_materialBW.
        /// </summary>
        private List<LevelItem> m_listItems1;
        private List<LevelItem> m_listItems2;

        private RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;
        private LevelItem.FactoryItem m_falseFactoryItem;
        private Material m_materialBW;
        /// <summary>
        /// Keys that BuildItem draws from. A key is removed here and from the dictionary together,
        /// so the two stay in step.
        /// </summary>
        private List<string> m_typs = new List<string>() { "Circle", "Long", "Qudre" };
        private Vector3 m_scale = Vector3.one;
        public TransformationBuilder(LevelModel levelModel, LevelItemTransform.FactoryItemTransform factoryItem, Dictionary<string, List<Sprite>> sprites,
                                     RandomPosForItemService randomPosForItemService,
                                     RandomRotateItemService randomRotateItemService, LevelItem.FactoryItem falseFactoryItem, Material materialBW)
        {
            m_levelModel = levelModel; 
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_randomPosForItemSerice = randomPosForItemService;
            m_randomRotateItemService = randomRotateItemService;
            m_falseFactoryItem = falseFactoryItem;
            m_leveItems = new List<LevelItem>();
            m_listItems1 = new List<LevelItem>();
            m_listItems2 = new List<LevelItem>();
            m_materialBW = materialBW;
        }
        /// <summary>
        /// Only meaningful after Build. RandomSortItems can replace the list object, so fetch it
        /// after building.
        /// </summary>
        public List<LevelItem> GetLevelItems() => m_leveItems;
        public void Build()
        {
            // At or below the iPad aspect ratio every item is scaled to 0.7. This has to run
            // before the builders because each item is given m_scale when it is created.
            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_scale = Vector3.one * 0.7f;
            }

            BuildItem();
            // Fakes go into m_leveItems before RandomSortItems adds the pairs. This is why the
            // double-heap layout scatters only the fakes.
            BuildfalseItem();
            RandomSortItems();
        }


        private void BuildfalseItem()
        {
            // Needs a "Faick" entry. The list is the dictionary's own object, so the removals
            // below shrink it for the caller too.
            List<Sprite> sprites = m_sprites["Faick"];
            for (int i = 0; i < m_levelModel.FakeCount; i++)
            {
                int rand = Random.Range(0, sprites.Count);
                LevelItem item = m_falseFactoryItem.Create();

                Sprite nextItemSprite = null;
                item.SetID(-1);
                item.SetScale(m_scale);

                // Every other fake (i = 0, 2, 4 and so on) gets the black-and-white material when
                // one was given.
                if (m_materialBW != null && i % 2 == 0)
                {
                    item.SetSprite(sprites[rand],m_materialBW, true);
                }
                else
                {
                    item.SetSprite(sprites[rand], true);
                }

                // In halves mode sprites sit in adjacent pairs (0,1), (2,3) and so on, and the
                // partner is removed too so neither half turns up again. Example: rand 4 pairs
                // with 5, and rand 5 pairs with 4.
                if (m_levelModel.Type == "transformationHalves")
                {
                    if (rand % 2 == 0)
                    {
                        nextItemSprite = sprites[rand + 1];
                    }
                    else
                    {
                        nextItemSprite = sprites[rand - 1];
                    }
                }
               
                sprites.Remove(sprites[rand]);

                if (nextItemSprite != null)
                {
                    sprites.Remove(nextItemSprite); 
                }

                m_leveItems.Add(item);
            }
        }

        private void BuildItem()
        {
            // Each pass makes one pair and draws sprites twice. The first draw is shown by both
            // items, or split between them in halves or colour mode; the second draw gives the
            // first item its SetSpriteB sprite.
            for (int i = 0; i < m_levelModel.PairCount; i++)
            {
                // The int overload of Random.Range excludes the maximum, so four keys give an
                // index of 0, 1 or 2. That index is applied to m_typs, not to the dictionary.
                int rand1 = UnityEngine.Random.Range(0, m_sprites.Keys.Count - 1);
                string key = m_typs[rand1];
                List<Sprite> sprites = m_sprites[key];

                int rand = UnityEngine.Random.Range(0, sprites.Count);
                Sprite sprite = sprites[rand];
                // By default both items of a pair show the same sprite.
                Sprite nextItemSprite = sprites[rand];

                if (m_levelModel.Type == "transformationHalves")
                {
                    if (rand % 2 == 0)
                    {
                        nextItemSprite = sprites[rand + 1];
                    }
                    else
                    {
                        nextItemSprite = sprites[rand - 1];
                    }
                }
                else if (m_levelModel.IsColor)
                {
                    // Takes two sprites from one three-sprite group. GetSpriteForCollor already
                    // removes the whole group, which is why colour mode skips the removal below.
                    List<Sprite> spriteForCollor = GetSpriteForCollor(2, sprites);
                    sprite = spriteForCollor[0];
                    nextItemSprite = spriteForCollor[1];
                }

                LevelItemTransform item = m_factoryItem.Create();
                // Both items get ID i + 2, so IDs start at 2 and never equal the fakes' -1. The
                // shared ID is what links the pair.
                item.SetID(i + 2);
                item.SetScale(m_scale);

                item.SetSprite(sprite, true);

                LevelItemTransform item2 = m_factoryItem.Create();
                item2.SetID(i + 2);
                item2.SetScale(m_scale);

                // Only the second item of a pair gets the black-and-white material.
                if (m_materialBW != null)
                {
                    item2.SetSprite(nextItemSprite,m_materialBW, true);
                }
                else
                {
                    item2.SetSprite(nextItemSprite, true);
                }

                if (!m_levelModel.IsColor)
                {
                    sprites.Remove(sprite);
                    // In plain mode sprite and partner are the same object, so one Remove is
                    // enough. A second call would drop another copy if the list held duplicates.
                    if (sprite != nextItemSprite)
                    {
                        sprites.Remove(nextItemSprite);
                    }
                }

                // Second draw from the same list under the same rules. Only its first sprite is
                // set on the item; the partner is drawn just so it can be removed and not reused.
                rand = UnityEngine.Random.Range(0, sprites.Count);
                sprite = sprites[rand];
                nextItemSprite = sprites[rand];

                if (m_levelModel.Type == "transformationHalves")
                {
                    if (rand % 2 == 0)
                    {
                        nextItemSprite = sprites[rand + 1];
                    }
                    else
                    {
                        nextItemSprite = sprites[rand - 1];
                    }
                }
                else if (m_levelModel.IsColor)
                {
                    List<Sprite> spriteForCollor = GetSpriteForCollor(2, sprites);
                    sprite = spriteForCollor[0];
                    nextItemSprite = spriteForCollor[1];
                }

                item.SetSpriteB(sprite);
                if (!m_levelModel.IsColor)
                {
                    sprites.Remove(sprite);
                    if (sprite != nextItemSprite)
                    {
                        sprites.Remove(nextItemSprite);
                    }
                }

                // Sets how many sprites must be left for the type to stay in use: 3 for colour, 2
                // for halves, 1 otherwise. Example: a halves list with 2 left is dropped, so later
                // pairs use another key.
                var min = m_levelModel.IsColor ? 3 : m_levelModel.Type == "transformationHalves" ? 2 : 1;

                if (sprites.Count <= min)
                {
                    // Removes the key from both the caller's dictionary and m_typs, so later draws
                    // only land on types that still have sprites.
                    m_sprites.Remove(key);
                    m_typs.Remove(key);
                } 
                

                item.TransformInstnce(false);
                item2.TransformInstnce(false);

                m_listItems1.Add(item);
                m_listItems2.Add(item2);
            }
        }
        private void RandomSortItems()
        {
            // Heap levels stack the items in piles instead of scattering them. Both heap branches
            // return early and skip the ID ordering below.
            if (m_levelModel.IsHeap)
            {
                if (m_levelModel.IsDouble)
                {
                    SetDoubleHeapPositions();
                    return;
                }
                else
                {
                    m_leveItems.AddRange(m_listItems1);
                    m_leveItems.AddRange(m_listItems2);

                    // The shuffled list that SortItems returns is ignored here. m_leveItems keeps
                    // its order, while the depths follow the shuffle.
                    SortItems(m_leveItems, new Vector2(0.0f, 0.0f));
                    return;
                }
            }

            m_leveItems.AddRange(m_listItems1);
            m_leveItems.AddRange(m_listItems2);

            // OrderBy is stable, so fakes (-1) come first and each pair's first item stays ahead
            // of its second. It builds a new list that replaces the field's object.
            m_leveItems = m_leveItems.OrderBy(it => it.ID).ToList();

            float zOffset = -0.1f;
            for (int i = 0; i < m_leveItems.Count; i++)
            {
                Vector2 pos = default;

                // On black-and-white levels, IsBW items go to the right area and the rest to the
                // left. On other levels fakes and pair items use separate position rules.
                if (m_levelModel.IsBlackWhite)
                {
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
                }
                else
                {
                    if (m_leveItems[i].ID == -1)
                    {
                        pos = m_randomPosForItemSerice.RandomFakeItemPos(m_leveItems[i]);
                    }
                    else
                    {
                        pos = m_randomPosForItemSerice.RandomPairItemPos(m_leveItems[i]);
                    }
                }
                
               
                var rotate = m_randomRotateItemService.RandomRotate();

                // Depth steps by -0.1 per index, so i = 0 gets -0.1 and i = 3 gets -0.4, and no
                // two items share a z. The same point is stored as the initial spawn position.
                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                m_leveItems[i].SetRotate(rotate);
            }
        }

        private void SetDoubleHeapPositions()
        {
            // The margin is twice the screen offset and is applied to both pile corners below.
            float offSet = m_randomPosForItemSerice.LevelBorderDataModel.OffSetScreen * 2;
            float zOffset = -0.1f;
            // At this point m_leveItems holds only the fakes, so only they are scattered and made
            // draggable here.
            for (int i = 0; i < m_leveItems.Count; i++)
            {
                Vector2 pos = m_randomPosForItemSerice.RandomFakeItemPos(m_leveItems[i]);
                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                m_leveItems[i].SetRotate(m_randomRotateItemService.RandomRotate());
                m_leveItems[i].IsDrugeble = true;
            }
            // First items pile near the lower-left corner and second items near the upper-right.
            // SortItems shuffles each pile, and the results are appended after the fakes; each
            // pile's z starts again at -0.1.
            m_leveItems.AddRange(SortItems(m_listItems1,
                new Vector2(m_randomPosForItemSerice.LevelBorderDataModel.MinX + offSet,
                m_randomPosForItemSerice.LevelBorderDataModel.MinYSpawnArea + offSet)));

            m_leveItems.AddRange(SortItems(m_listItems2,
                  new Vector2(m_randomPosForItemSerice.LevelBorderDataModel.MaxX - offSet,
                  m_randomPosForItemSerice.LevelBorderDataModel.MaxY - offSet)));
        }

        private List<LevelItem> SortItems(List<LevelItem> levelItems, Vector2 pos)
        {
            float zOffset = -0.1f;

            // Shuffles by sorting on a fresh random key for each item. Reassigning the parameter
            // below does not reorder the caller's list; only the returned list is shuffled.
            var items = levelItems.OrderBy(x => Random.value).ToList();

            levelItems = items;
            for (int i = 0; i < levelItems.Count; i++)
            {
                var rotate = m_randomRotateItemService.RandomRotate();
                // Every item shares the pile point and differs only in depth, in -0.1 steps in
                // shuffled order.
                levelItems[i].SetPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                levelItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                levelItems[i].SetRotate(rotate);
                levelItems[i].IsDrugeble = true;
            }

            return items;
        }

        private List<Sprite> GetSpriteForCollor(int countSprite, List<Sprite> sprites)
        {
            List<Sprite> sprites1 = new List<Sprite>();

            // Reads the sprites as consecutive groups of three, draws a group index and returns
            // the first countSprite sprites of that group. Example: 9 sprites give a group from 0
            // to 2, and group 1 with countSprite 2 returns indexes 3 and 4.
            int rand = Random.Range(0, sprites.Count / 3);

            for (int i = 0; i < countSprite; i++)
            {
                sprites1.Add(sprites[rand * 3 + i]);
            }

            // The whole group is removed even when fewer sprites were returned, so its third
            // sprite is never used.
            sprites.RemoveRange(rand * 3, 3);
            return sprites1;
        }
    }
}
