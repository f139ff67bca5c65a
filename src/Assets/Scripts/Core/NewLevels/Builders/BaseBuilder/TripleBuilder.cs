/*
 * Builds every item for a triple level inside the constructor. It picks a scale from the aspect
 * ratio, makes three items per set that share one ID, adds fakes with ID -1, then orders and
 * scatters everything. Sprites come from the main list, and the spare list refills it when it
 * empties; both lists are the caller's objects and shrink as they are used.
 */
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class TripleBuilder
    {
        private LevelItem.FactoryItem m_factoryItem;
        private List<Sprite> m_sprites;
        private List<Sprite> m_trashSprites;
        private LevelModel m_levelModel;
        private List<LevelItem> m_leveItems;
        private RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;
        private Vector3 m_scale = Vector3.one;

        public TripleBuilder(LevelModel levelModel,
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

            // Must come before the build steps because each item is given m_scale when it is
            // created.
            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_scale = Vector3.one * 0.7f;
            }

            BuildItems();
            BuldFakeItems();
            RandomSortItems();
        }

        public List<LevelItem> GetLevelItems() => m_leveItems;

        /// <summary>
        /// Runs after the sets are built, so fakes draw only from what the sets left, or from the
        /// spares.
        /// </summary>
        private void BuldFakeItems()
        {
            for (int i = 0; i < m_levelModel.FakeCount; i++)
            {
                LevelItem item = m_factoryItem.Create();
                Sprite nextItemSprite = null;
                nextItemSprite = GetSprite();
                item.SetSprite(nextItemSprite, true);
                item.SetID(-1);
                item.SetScale(m_scale);
                m_leveItems.Add(item);
            }
        }
        private void BuildItems()
        {
            for (int i = 0; i < m_levelModel.PairCount; i++)
            {
                // Refills the main list from the spares, but only when it is empty before this
                // set's draw.
                CheckSprites(i);

                int rand = UnityEngine.Random.Range(0, m_sprites.Count);
                Sprite nextItemSprite = null;
                if (m_levelModel.IsColor)
                {

                    // Colour mode gives the three items three different sprites from one group.
                    // Otherwise all three share one sprite, which is then removed so that later
                    // sets differ.
                    var spriteForCollor = GetSpriteForCollor(3);
                    CreateItem(i + 2, spriteForCollor, 3);
                }
                else
                {
                    nextItemSprite = m_sprites[rand];

                    CreateItem(i + 2, nextItemSprite, 3);
                    m_sprites.Remove(nextItemSprite);
                }
            }
        }

        private void CheckSprites(int i)
        {
            if (m_sprites.Count == 0)
            {
                // Takes the remaining triple count plus one from the spare list (in colour mode,
                // three sprites per remaining triple). Example: PairCount 5 and empty at i = 3 takes 3 spares.
                var count = m_levelModel.IsColor ? (m_levelModel.PairCount - i) * 3 : m_levelModel.PairCount - i + 1;

                for (int j = 0; j < count; j++)
                {
                    m_sprites.Add(m_trashSprites[j]);
                }
                // The main list was empty before the copy, so its count equals the number copied,
                // and exactly those spares are removed from the front.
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
        /// Item i takes sprite i, so the list needs at least count entries.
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

            // Stable ordering puts fakes (-1) first and then keeps each set's items together by
            // rising ID. The depth below follows this order: the first item gets z -0.1 and the
            // fourth gets -0.4.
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
                    pos = m_randomPosForItemSerice.RandomTripleItemPos(m_leveItems[i]);
                }
                var rotate = m_randomRotateItemService.RandomRotate();
               
                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, zOffset + zOffset * i));
                m_leveItems[i].SetRotate(rotate);
            }
        }
        private List<Sprite> GetSpriteForCollor(int countSprite)
        {
            List<Sprite> sprites1 = new List<Sprite>();

            int rand = Random.Range(0, m_sprites.Count / 3);

            for (int i = 0; i < countSprite; i++)
            {
                sprites1.Add(m_sprites[rand * 3 + i]);
            }

            m_sprites.RemoveRange(rand * 3, 3);
            return sprites1;
        }

        private Sprite GetSprite()
        {
            Sprite sprite = null;

            int rand = Random.Range(0, m_sprites.Count);
            // Uses a random spare only when the main list is empty; in that case the index drawn
            // above is discarded.
            if (m_sprites.Count == 0 && m_trashSprites != null && m_trashSprites.Count > 0)
            {
                rand = Random.Range(0, m_trashSprites.Count);
                sprite = m_trashSprites[rand];
                m_trashSprites.Remove(m_trashSprites[rand]);
                return sprite;
            }
            sprite = m_sprites[rand];
            // Colour mode ignores the sprite drawn above. It returns the first sprite of a random
            // group and removes that whole group of three.
            if (m_levelModel.IsColor)
            {
                return GetSpriteForCollor(1)[0];
            }
            m_sprites.Remove(m_sprites[rand]);
            return sprite;
        }
    }
}
