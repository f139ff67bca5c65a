/*
 * Builds the items of an associative-series level from a level model and a set of sprite
 * categories. Build takes the category keyed -88 out as the pool for fakes, then runs BuildItems,
 * BuildFalsItems and RandomSortItems in that order on one shared item list. The list stays empty
 * until Build has run, and GetLevelItems returns whatever list m_leveItems holds at that point.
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
    class AssociativeSeriesBuilder
    {
        private LevelItem.FactoryItem m_factoryItem;
        private List<KeyValuePair<int,List<Sprite>>> m_sprites;
        private LevelModel m_levelModel;
        private List<LevelItem> m_leveItems;
        private Vector3 m_scale = Vector3.one;
        RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;

        List<Sprite> m_falseSprites;

        public AssociativeSeriesBuilder(LevelModel levelModel, LevelItem.FactoryItem factoryItem, List<KeyValuePair<int,List<Sprite>>> sprites, RandomPosForItemService randomPosForItemService, RandomRotateItemService randomRotateItemService)
        {
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_levelModel = levelModel;
            m_leveItems = new List<LevelItem>();
            m_randomPosForItemSerice = randomPosForItemService;
            m_randomRotateItemService = randomRotateItemService;
        }

        public List<LevelItem> GetLevelItems() => m_leveItems;

        public void Build()
        {
            // Screens at or below this aspect ratio get items at 70% size; CreatItem reads
            // m_scale, so this has to happen before BuildItems.
            if(ApplicationContainer.Instance.AspectRatio <= ApplicationContainer.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_scale = Vector3.one * 0.7f;
            }
            // Removing this entry keeps it out of the pair categories; if no entry has key -88,
            // Find yields the default pair and m_falseSprites ends up null.
            KeyValuePair<int, List<Sprite>> environment = m_sprites.Find((it) => it.Key == -88);
            m_sprites.Remove(environment);
            m_falseSprites = environment.Value;
            
            BuildItems();
            BuildFalsItems();
            RandomSortItems();
        }

        private void BuildItems()
        {
            // IDs start at 2 and rise once per sprite across all categories, so no two sprites
            // share an ID, while fakes use -1.
            int id = 2;
            for (int i = 0; i < m_levelModel.PairCount; i++)
            {
                // Each picked category is removed after its loop, so none repeats; if PairCount
                // exceeds the categories available, indexing the emptied list throws.
                KeyValuePair<int, List<Sprite>> categor = m_sprites[UnityEngine.Random.Range(0, m_sprites.Count)];

                for (int j = 0; j < categor.Value.Count; j++)
                {
                    // Key is the index of the correct sprite: Key 1 with three sprites at i = 0
                    // gives IDs 2, 3 and 4 with only 3 true, and each gets an active and an
                    // inactive item, six in all, nine on triple levels.
                    bool isTrue = j == categor.Key;

                    CreatItem(id, categor.Value[j], isTrue, i, true);
                    CreatItem(id, categor.Value[j], isTrue, i, false);

                    if (m_levelModel.Type == "associativeSeriesTriple")
                    {
                        CreatItem(id, categor.Value[j], isTrue, i, true);
                    }
                    id++;
                }
                m_sprites.Remove(categor);
            }
        }

        private void CreatItem(int ID, Sprite texture, bool isTrue, int group, bool isActive)
        {
            LevelItem item = m_factoryItem.Create();
            item.SetID(ID);
            item.SetScale(m_scale);

            item.SetGroup(group);
            item.SetIsTrue(isTrue);

            if (isActive == false)
            {
                item.SetSprite(texture, false);
            }
            else
            {
                item.SetSprite(texture, true);
            }
            item.gameObject.SetActive(isActive);

            m_leveItems.Add(item);
        }

        private void RandomSortItems()
        {

            float offcet = -0.1f;

            // Sorting by ID puts the fakes (-1) first, and items sharing an ID keep their creation
            // order.
            m_leveItems = m_leveItems.OrderBy((it) => it.ID).ToList();

            for (int i = 0; i < m_leveItems.Count; i++)
            {
                var pos = m_randomPosForItemSerice.RandomPairItemPos(m_leveItems[i]);
                var rotate = m_randomRotateItemService.RandomRotate();
                // Z is -0.1 × (i + 1), so item 0 sits at -0.1 and item 3 at -0.4, each later item
                // one step lower.
                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, offcet + offcet * i));
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, offcet + offcet * i));
                m_leveItems[i].SetRotate(rotate);
            }
        }

        private void BuildFalsItems()
        {
            for (int i = 0; i < m_levelModel.FakeCount; i++)
            {
                var sprite = m_falseSprites[UnityEngine.Random.Range(0, m_falseSprites.Count)];

                CreatItem(-1, sprite, false, -1, true);

                // Removing the drawn sprite means fakes never repeat; a FakeCount larger than the
                // pool makes the indexing throw.
                m_falseSprites.Remove(sprite);
            }
        }
    }
}
