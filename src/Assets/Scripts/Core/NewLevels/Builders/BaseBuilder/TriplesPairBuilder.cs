/*
 * Builds items for a level that alternates triples and pairs, all inside the constructor. Sets
 * with an even index get three items and odd ones get two, with each set sharing an ID from 2
 * upward. Fakes with ID -1 follow, and then everything is ordered by ID and scattered with a
 * random rotation. The main sprite list is used up as it goes and refilled from the caller's spare
 * list when empty; fakes can draw on the spares too.
 */
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class TriplesPairBuilder
    {
        private LevelItem.FactoryItem m_factoryItem;
        private List<Sprite> m_sprites;
        private List<Sprite> m_trashSprites;
        private LevelModel m_levelModel;
        private List<LevelItem> m_leveItems;
        private RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;
        private Vector3 m_scale = Vector3.one;

        public TriplesPairBuilder(LevelModel levelModel,
                           LevelItem.FactoryItem factoryItem,
                           List<Sprite> sprites,
                           RandomPosForItemService randomPosForItemService,
                           RandomRotateItemService randomRotateItemService, List<Sprite> trashSprites)
        {
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_trashSprites = trashSprites;
            m_levelModel = levelModel;
            m_leveItems = new List<LevelItem>();
            m_randomPosForItemSerice = randomPosForItemService;
            m_randomRotateItemService = randomRotateItemService;

            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_scale = Vector3.one * 0.7f;
            }

            BuildItems();
            BuldFakeItems();
            RandomSortItems();
        }

        public List<LevelItem> GetLevelItems() => m_leveItems;

        private void BuldFakeItems()
        {
            for (int i = 0; i < m_levelModel.FakeCount; i++)
            {
                LevelItem item = m_factoryItem.Create();
                item.SetID(-1);
                Sprite nextItemSprite = GetSprite();
                item.SetSprite(nextItemSprite, true);
                item.SetScale(m_scale);

                m_leveItems.Add(item);
            }
        }

        private void BuildItems()
        {
            int k = 0;
            for (int i = 0; i < m_levelModel.PairCount; i++)
            {
                CheckSprites(i);

                int rand = UnityEngine.Random.Range(0, m_sprites.Count);
                Sprite nextItemSprite = null;
                // Example: i = 0 gives 3 items and i = 1 gives 2, so PairCount 4 yields 3 + 2 + 3
                // + 2 = 10 items.
                int count = (i + 1) % 2 == 0 ? 2 : 3;

                if (m_levelModel.IsColor)
                {
                    // In colour mode each item of the set shows a different sprite from one
                    // three-sprite group. A two-item set still removes the whole group.
                    var spriteForCollor = GetSpriteForCollor(count);
                    CreateItem(i + 2, spriteForCollor, count);
                }
                else
                {
                    nextItemSprite = m_sprites[rand];

                    CreateItem(i + 2, nextItemSprite, count);
                    // Removed so that no later set or fake reuses it.
                    m_sprites.Remove(nextItemSprite);
                }

                k++;
            }
        }

        private Sprite GetSprite()
        {
            Sprite sprite = null;

            int rand = Random.Range(0, m_sprites.Count);
            // The spare list serves fakes only once the main list is empty; in that case the index
            // drawn above goes unused.
            if (m_sprites.Count == 0 && m_trashSprites != null && m_trashSprites.Count > 0)
            {
                rand = Random.Range(0, m_trashSprites.Count);
                sprite = m_trashSprites[rand];
                m_trashSprites.Remove(m_trashSprites[rand]);
                return sprite;
            }
            sprite = m_sprites[rand];
            // Colour mode discards the sprite drawn above. It takes the first sprite of a random
            // group and removes that group.
            if (m_levelModel.IsColor)
            {
                return GetSpriteForCollor(1)[0];
            }
            m_sprites.Remove(m_sprites[rand]);
            return sprite;
        }

        private void CheckSprites(int i)
        {
            if (m_sprites.Count == 0)
            {
                // Copies one more spare than the sets still to build. Example: PairCount 4, empty
                // at i = 2 takes 3. In colour mode it copies a three-sprite group per remaining set.
                var count = m_levelModel.IsColor ? (m_levelModel.PairCount - i) * 3 : m_levelModel.PairCount - i + 1;

                for (int j = 0; j < count; j++)
                {
                    m_sprites.Add(m_trashSprites[j]);
                }
                // The main list started empty, so its count is the number copied, and exactly
                // those spares leave the front of the spare list.
                m_trashSprites.RemoveRange(0, m_sprites.Count);
            }
        }

        private void CreateItem(int id, Sprite sprite, int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                LevelItem item = m_factoryItem.Create();
                item.SetID(id);
                item.SetSprite(sprite, true);
                
                item.SetScale(m_scale);
                m_leveItems.Add(item);
            }
        }
        /// <summary>
        /// Item i takes sprite i, so a two-item set reads only the first two sprites of its group.
        /// </summary>
        private void CreateItem(int id, List<Sprite> sprite, int count = 1)
        {
            for (int i = 0; i < count; i++)
            {
                LevelItem item = m_factoryItem.Create();
                item.SetID(id);
                item.SetScale(m_scale);
                item.SetSprite(sprite[i], true);
                m_leveItems.Add(item);
            }
        }

        private void RandomSortItems()
        {
            float zOffset = -0.1f;

            // Stable ordering puts fakes first and keeps each set's items together, which fixes
            // the depth order below.
            m_leveItems = m_leveItems.OrderBy(it => it.ID).ToList();

            for (int i = 0; i < m_leveItems.Count; i++)
            {
                Vector2 pos = default;
                if (m_leveItems[i].ID == -1)
                {
                    pos = m_randomPosForItemSerice.RandomFakeItemPos(m_leveItems[i]);
                }
                else
                {
                    // Triples and pairs both use the pair position rule.
                    pos = m_randomPosForItemSerice.RandomPairItemPos(m_leveItems[i]);
                }

                var rotate = m_randomRotateItemService.RandomRotate();

                // Depth is -0.1 times (i + 1): -0.1 for the first item and -0.5 for the fifth.
                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                m_leveItems[i].SetRotate(rotate);
            }
        }
        private List<Sprite> GetSpriteForCollor(int countSprite)
        {
            List<Sprite> sprites1 = new List<Sprite>();

            // Groups are three sprites in a row, and the group index is below Count / 3. Example:
            // 6 sprites give group 0 or 1, and group 1 starts at index 3.
            int rand = Random.Range(0, m_sprites.Count / 3);

            for (int i = 0; i < countSprite; i++)
            {
                sprites1.Add(m_sprites[rand * 3 + i]);
            }

            m_sprites.RemoveRange(rand * 3, 3);
            return sprites1;
        }
    }
}
