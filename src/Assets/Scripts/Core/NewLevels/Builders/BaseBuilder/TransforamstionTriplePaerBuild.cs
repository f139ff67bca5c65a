/*
 * Builds a level of transforming items grouped by shape type, plus decoys, and then places them.
 * Build applies the aspect-ratio scale, creates decoys from the "Faick" sprite list, creates the
 * shape items, and lays everything out. Shape sprites come from per-type lists in m_sprites, keyed
 * by the names in m_typs. Each used sprite is removed, and a type is dropped from both collections
 * once its list is down to one sprite or fewer. Items of one group share an ID, so the layout pass
 * keeps them together.
 */
using System;
using UnityEngine;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.GameLogicTools;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    class TransforamstionTriplePaerBuild
    {
        private LevelItemTransform.FactoryItemTransform m_factoryItem;
        private Dictionary<string, List<Sprite>> m_sprites;
        private LevelModel m_levelModel;
        private List<LevelItem> m_leveItems;
        private List<LevelItem> m_listItems1;
        private List<LevelItem> m_listItems2;
        private RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;
        private LevelItem.FactoryItem m_falseFactoryItem;
        /// <summary>
        /// Shape type keys, picked by a random index in BuildItem. This list must hold the same
        /// type entries as m_sprites, which also holds the "Faick" key.
        /// </summary>
        private List<string> m_typs = new List<string> { "Circle", "Long", "Qudre" };

        private Vector3 m_scale = Vector3.one;

        public TransforamstionTriplePaerBuild(LevelModel levelModel,
           LevelItemTransform.FactoryItemTransform factoryItem,
           Dictionary<string, List<Sprite>> sprites,
           RandomPosForItemService randomPosForItemService,
           RandomRotateItemService randomRotateItemService,
           LevelItem.FactoryItem falseFactoryItem)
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
        }

        public List<LevelItem> GetLevelItems()
        {
            return m_leveItems;
        }

        public void Build()
        {
            // Scale is set here rather than in the constructor, so it reflects the aspect ratio at
            // the moment Build is called.
            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_scale = Vector3.one * 0.7f;
            }

            BuildfalseItem();
            BuildItem();


            RandomSortItems();
        }

        /// <summary>
        /// Each decoy gets ID -1 and takes a random sprite from the "Faick" list, which is then
        /// removed so no decoy image repeats. This changes the list held in the dictionary passed
        /// to the constructor.
        /// </summary>
        private void BuildfalseItem()
        {
            var listSprites = m_sprites["Faick"];
            for (int i = 0; i < m_levelModel.FakeCount; ++i)
            {
                var rand = UnityEngine.Random.Range(0, listSprites.Count);
                var item = m_falseFactoryItem.Create();
                item.SetID(-1);
                item.SetScale(m_scale);
                item.SetSprite(listSprites[rand], true);
                listSprites.Remove(listSprites[rand]);
                m_leveItems.Add(item);
            }
        }

        /// <summary>
        /// For each of PairCount groups, picks a type and a sprite and creates A1, B1 and a big
        /// item, all with that sprite and ID i + 2. It then gives A1 a second sprite of the same
        /// type as its SpriteB. Two sprites are removed per group, and PairCount 3 gives IDs 2, 3
        /// and 4.
        /// </summary>
        private void BuildItem()
        {
            for (int i = 0; i < m_levelModel.PairCount; ++i)
            {
                // m_sprites also holds the "Faick" key, so Keys.Count - 1 equals the number of
                // shape types left. The int overload of Random.Range excludes its upper bound, so
                // the result is a valid index into m_typs: with all three types present it is 0, 1
                // or 2.
                var randTyp = UnityEngine.Random.Range(0, m_sprites.Keys.Count - 1);
                var typ = m_typs[randTyp];
                var spritesForType = m_sprites[typ];
                var randSprite = UnityEngine.Random.Range(0, spritesForType.Count);
                var TransformA1 = m_factoryItem.Create();
                TransformA1.SetID(i+2);              
                
                TransformA1.SetScale(m_scale);
                TransformA1.SetSprite(spritesForType[randSprite], true);
                var TransformB1 = m_factoryItem.Create();
                TransformB1.SetID(i+2);
                TransformB1.SetScale(m_scale);
                TransformB1.SetSprite(spritesForType[randSprite], true);
               
                LevelItemTransform TransformBig = null;
                if (1 + i % 2 != 0) 
                {
                    TransformBig = m_factoryItem.Create();
                    TransformBig.SetID(i+2);
                    TransformBig.SetScale(m_scale);
                    TransformBig.SetSprite(spritesForType[randSprite], true);
                   
                }
                spritesForType.Remove(spritesForType[randSprite]);
                randSprite = UnityEngine.Random.Range(0, spritesForType.Count);
                TransformA1.SetSpriteB(spritesForType[randSprite]);
                spritesForType.Remove(spritesForType[randSprite]);

                //-----Remove----------------------------
                if (spritesForType.Count <= 1)
                {
                    // Removing the type from both collections keeps m_typs and the dictionary keys
                    // in step, so the index range above stays aligned. A type is retired once it
                    // cannot supply two fresh sprites for another group.
                    m_sprites.Remove(typ);
                    m_typs.Remove(typ);
                }
                TransformA1.TransformInstnce(false);
                TransformB1.TransformInstnce(false);
                // A1 and the big item go to m_listItems1 and B1 goes to m_listItems2.
                // RandomSortItems appends both after the decoys.
                m_listItems1.Add(TransformA1);
                m_listItems2.Add(TransformB1);

                if (TransformBig != null)
                {
                    m_listItems1.Add(TransformBig);
                }


            }
        }

        /// <summary>
        /// Appends both lists after the decoys and sorts by ID. The sort is stable, so decoys (ID
        /// -1) come first, and within one ID the m_listItems1 items come before B1. Depth is -0.1 ×
        /// (i + 1), so the first item gets -0.1 and the fifth gets -0.5. Each item uses the same
        /// point as its current and initial spawn position, and gets a random angle.
        /// </summary>
        private void RandomSortItems()
        {
            float levelZ = -0.1f;
            m_leveItems.AddRange(m_listItems1);
            m_leveItems.AddRange(m_listItems2);

            m_leveItems = m_leveItems.OrderBy(it => it.ID).ToList();

            for (int i = 0; i < m_leveItems.Count; ++i)
            {
                var pos = new Vector2();


                if (m_leveItems[i].ID == -1)
                {
                     pos = m_randomPosForItemSerice.RandomFakeItemPos(m_leveItems[i]);
                }
                else
                {
                     pos = m_randomPosForItemSerice.RandomPairItemPos(m_leveItems[i]);
                }

                var angle = m_randomRotateItemService.RandomRotate();

                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, levelZ + levelZ * i));
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, levelZ + levelZ * i));
                m_leveItems[i].SetRotate(angle);
            }
        }


        /// <summary>
        /// Shuffles the given items by a random key and stacks them all at pos with depth -0.1 × (i
        /// + 1). It rotates each one at random, marks each as draggable, and returns the shuffled
        /// copy; the argument list keeps its order.
        /// </summary>
        private List<LevelItem> SortItems(List<LevelItem> levelItems, Vector2 pos)
        {
            float levelZ = -0.1f;
            levelItems = levelItems.OrderBy(x => UnityEngine.Random.value).ToList();
            for (int i = 0; i < levelItems.Count; ++i)
            {
                var angle = m_randomRotateItemService.RandomRotate();
                levelItems[i].SetPosition(new Vector3(pos.x, pos.y,  levelZ + levelZ * i));
                levelItems[i].SetPosition(new Vector3(pos.x, pos.y,  levelZ+ levelZ * i));
                levelItems[i].SetRotate(angle);
                levelItems[i].IsDrugeble = true;
            }
            return levelItems;
        }
    }
}
