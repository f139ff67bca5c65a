/*
 * Builds the items for a train level: matching pairs whose second item starts hidden, plus decoys,
 * then places every item at a random position and angle. Build runs the pair pass first, then the
 * decoy pass, then the layout pass. The two creation passes share m_sprites and remove what they
 * use, so a sprite taken by a pair is no longer available to a decoy. The level Type string and
 * the IsColor flag choose how sprites are drawn: as adjacent halves, as groups of three, or one at
 * a time. Callers read the finished list through GetLevelItems after Build.
 */
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    class TrainBuilder
    {
        /// <summary>
        /// Uniform scale for every item. The constructor shrinks it to 0.7 when the aspect ratio is
        /// at or below IPAD_ASPECT_RATIO.
        /// </summary>
        private Vector3 m_scale = Vector3.one;
        /// <summary>
        /// Pair ID counter. It starts at 2, so pair IDs sort after the decoy ID of -1.
        /// </summary>
        private int m_startID = 2;
        private LevelItem.FactoryItem m_factoryItem;
        private List<Sprite> m_sprites;
        private LevelModel m_levelModel;
        private List<LevelItem> m_leveItems;
        private RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;
        private GlobalConst m_globalConstants;
        private bool m_isTutorActive;
        private Material m_materialBW;

        public TrainBuilder(LevelModel levelModel,
            LevelItem.FactoryItem factoryItem,
            List<Sprite> sprites,
            RandomPosForItemService randomPosForItemService,
            RandomRotateItemService randomRotateItemService,
            GlobalConst globalConst,
            Material materialBW)
        {
            m_globalConstants = globalConst;
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_levelModel = levelModel;
            m_leveItems = new List<LevelItem>();
            m_randomPosForItemSerice = randomPosForItemService;
            m_randomRotateItemService = randomRotateItemService;
            m_materialBW = materialBW;
            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_scale = Vector3.one * 0.7f;
            }
        }

        public void Build()
        {

            BuildTrueItem();
            BuildFakeItems();

            RandomSortItems();
        }


        /// <summary>
        /// Returns the live field. Build replaces it with a sorted copy, so a reference taken
        /// before Build does not see the placed items.
        /// </summary>
        public List<LevelItem> GetLevelItems()
        {
            return m_leveItems;
        }

        /// <summary>
        /// Creates FakeCount decoys from whatever sprites the pair pass left.
        /// </summary>
        private void BuildFakeItems()
        {
            for (int i = 0; i < m_levelModel.FakeCount; ++i)
            {
                int rand = 0;


                rand = Random.Range(0, m_sprites.Count);


                var item = m_factoryItem.Create();

                // ID -1 marks a decoy. RandomSortItems uses it to choose the decoy position method
                // and to sort decoys first.
                item.SetID(-1);
                item.SetScale(m_scale);
                var pos = new Vector2(0, 0);

                Sprite sprite = null;
                Sprite spriteB = null;

                sprite = m_sprites[rand];

                // Half sprites sit in adjacent slots (0,1), (2,3) and so on. An even index takes
                // the next slot as its partner and an odd index takes the previous one: rand 4
                // pairs with 5, and rand 5 pairs with 4. Both are removed, so neither can be drawn
                // again.
                if (m_levelModel.Type == "trainHalf")
                {
                    if (rand % 2 == 0)
                    {
                        spriteB = m_sprites[(rand + 1)];

                    }
                    else
                    {
                        spriteB = m_sprites[(rand - 1)];
                    }
                    m_sprites.Remove(sprite);
                    if (spriteB != null)
                    {
                        m_sprites.Remove(spriteB);
                    }

                }
                else if (m_levelModel.IsColor)

                {
                    // Color levels take the first sprite of a random group of three, and
                    // GetSpriteForCollor removes that whole group.
                    sprite = GetSpriteForCollor(2)[0];
                }

                else
                {
                    // Plain levels drop the chosen sprite so later decoys cannot repeat it.
                    m_sprites.Remove(sprite);
                }

                item.SetSprite(sprite, true);
                m_leveItems.Add(item);
            }
        }

        /// <summary>
        /// Creates PairCount pairs: a visible item and a hidden partner that share one ID. Each
        /// pair draws its sprites from m_sprites and removes them.
        /// </summary>
        private void BuildTrueItem()
        {
            for (int i = 0; i < m_levelModel.PairCount; ++i)
            {
                int rand = 0;

                rand = Random.Range(0, m_sprites.Count);



                var item = m_factoryItem.Create();
                var item2 = m_factoryItem.Create();
                // Adds the loop index to the running value, not to a fixed base. Starting from 2,
                // the first four pairs get IDs 2, 3, 5 and 8.
                m_startID += i;
                item.SetID(m_startID);
                item2.SetID(m_startID);

                item.SetScale(m_scale);
                item2.SetScale(m_scale);
                Sprite sprite = m_sprites[rand];
                Sprite spriteB = m_sprites[rand];

                if (m_levelModel.Type == "trainHalf")
                {
                    if (rand % 2 == 0)
                    {
                        spriteB = m_sprites[(rand + 1)];
                    }
                    else
                    {
                        spriteB = m_sprites[(rand - 1)];
                    }
                    m_sprites.Remove(sprite);
                    // Skips a second Remove when both halves are the same sprite object.
                    if (sprite != spriteB)
                    {
                        m_sprites.Remove(spriteB);
                    }
                }
                else if (m_levelModel.IsColor)
                {
                    // The first sprite of the group goes to the visible item and the second goes
                    // to its hidden partner.
                    var list = GetSpriteForCollor(2);
                    sprite = list[0];
                    spriteB = list[1];
                }
                else
                {
                    // In plain levels both items show the same sprite, which is removed once.
                    m_sprites.Remove(sprite);
                }

                item.SetSprite(sprite,true);
                // The partner uses the black-and-white material when one was supplied; otherwise
                // it uses the overload that takes no material.
                if (m_materialBW != null)
                {
                    item2.SetSprite(spriteB, m_materialBW, false);
                }
                else
                {
                    item2.SetSprite(spriteB, false);
                }

                m_leveItems.Add(item);

                // The partner is created inactive, but it is still listed and positioned. Outside
                // trainHalf it is also rotated.
                item2.gameObject.SetActive(false);
                m_leveItems.Add(item2);
            }
        }

        /// <summary>
        /// Places every item. Sorting by ID puts decoys (ID -1) first, and the stable OrderBy keeps
        /// each pair's two items next to each other. Depth is -0.1 × (i + 1): index 0 gets -0.1 and
        /// index 3 gets -0.4, so each later item sits at a more negative z.
        /// </summary>
        private void RandomSortItems()
        {
            float levelZ = -0.1f;
            m_leveItems = m_leveItems.OrderBy(it => it.ID).ToList();
            for (int i = 0; i < m_leveItems.Count; ++i)
            {
                var angle = m_randomRotateItemService.RandomRotate();

                if (m_leveItems[i].ID == -1)
                {
                    // Decoys and pair items get positions from separate service methods. The same
                    // point is used as both the current and the initial spawn position.
                    Vector2 pos = m_randomPosForItemSerice.RandomFakeItemPos(m_leveItems[i]);

                    m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, levelZ + levelZ * i));
                    m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, levelZ + levelZ * i));
                }
                else
                {
                    Vector2 pos = m_randomPosForItemSerice.RandomPairItemPos(m_leveItems[i]);
                    m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, levelZ + levelZ * i));
                    m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, levelZ + levelZ * i));
                }
                // In trainHalf levels only active items are rotated, so hidden partners keep their
                // created rotation. Other level types rotate every item.
                if (m_levelModel.Type != "trainHalf" || m_leveItems[i].gameObject.activeSelf == true)
                {
                    m_leveItems[i].SetRotate(angle);
                }
                
            }
        }

        /// <summary>
        /// Treats m_sprites as consecutive groups of three, returns the first countSprite sprites
        /// of one random group, and then removes the whole group. With 9 sprites, rand is 0, 1 or
        /// 2; rand 1 returns slots 3 and 4 and removes slots 3 to 5. Sprites past the last full
        /// group are never chosen.
        /// </summary>
        private List<Sprite> GetSpriteForCollor(int countSprite)
        {
            var resList = new List<Sprite>();
            int rand = Random.Range(0, m_sprites.Count / 3);

            for (int i = 0; i < countSprite; ++i)
            {
                resList.Add(m_sprites[rand * 3 + i]);

            }

            m_sprites.RemoveRange(rand * 3, 3);

            return resList;
        }
    }
}
