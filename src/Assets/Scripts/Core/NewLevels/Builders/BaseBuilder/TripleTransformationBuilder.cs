/*
 * Builds the items for a transformation level and places them at random. Build first picks a
 * smaller scale for narrow screens, then creates fake items, then either triples or a mix of
 * triples and pairs depending on the level type. Finally it gives every item a random position,
 * rotation and depth. Sprites are drawn without repeats by removing them from the lists in the
 * supplied dictionary, so that dictionary is used up as the build goes.
 */
using System;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using UnityEngine;


namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    internal class TripleTransformationBuilder
    {
        private LevelItemTransform.FactoryItemTransform m_factoryItem;
        private Dictionary<string, List<Sprite>> m_sprites;
        private LevelModel m_levelModel;

        private List<LevelItem> m_leveItems;

        // Костылим 
        private List<LevelItem> m_listItems1;
        private List<LevelItem> m_listItems2;

        private RandomPosForItemService m_randomPosForItemSerice;
        private RandomRotateItemService m_randomRotateItemService;
        private LevelItem.FactoryItem m_falseFactoryItem;

        private Vector3 m_scale = Vector3.one;

        /// <summary>
        /// Type names that matched items can use. They are kept in step with the sprite dictionary,
        /// since both lose a type at the same moment when its sprites run low.
        /// </summary>
        private List<string> m_typs;


        /// <summary>
        /// The sprite lists are held by reference, so removals during Build change the caller's
        /// dictionary too.
        /// </summary>
        public TripleTransformationBuilder(LevelModel levelModel,
        LevelItemTransform.FactoryItemTransform factoryItem,
        Dictionary<string, List<Sprite>> sprites,
        RandomPosForItemService randomPosForItemService,
        RandomRotateItemService randomRotateItemService,
        LevelItem.FactoryItem falseFactoryItem)
        {
            var typs = new List<string>();
            typs.Add("Circle");
            typs.Add("Long");
            typs.Add("Qudre");
            m_typs = typs;

            m_levelModel = levelModel;
            m_factoryItem = factoryItem;
            m_sprites = sprites;
            m_randomPosForItemSerice = randomPosForItemService;
            m_randomRotateItemService = randomRotateItemService;
            m_falseFactoryItem = falseFactoryItem;
            m_leveItems = new List<LevelItem>();
        }

        /// <summary>
        /// Returns the live list, which stays empty until Build has run.
        /// </summary>
        public List<LevelItem> GetLevelItems()
        {
            return m_leveItems;
        }

        public void Build()
        {
            // The scale must be chosen before any item is created, because every item receives
            // m_scale when it is built.
            if (Singleton<ApplicationContainer>.Instance.AspectRatio <=
            Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_scale = Vector3.one * 0.7f;
            }

            BuildfalseItem();

            // Any other type string produces only fake items.
            if (m_levelModel.Type == "transformationTripples")
            {
                BuildItem();
            }

            else if (m_levelModel.Type == "transformationTripplesPairs")
            {
                BuildTriplePairItem();
            }


            RandomSortItems();
        }

        /// <summary>
        /// Fakes get ID -1, which RandomSortItems uses to choose their placement. Each fake takes a
        /// different random sprite because that sprite is removed after use, so FakeCount must not
        /// exceed the number of fake sprites.
        /// </summary>
        private void BuildfalseItem()
        {
            var currentSprites = m_sprites["Faick"];

            for (int i = 0; i < m_levelModel.FakeCount; i++)
            {

                int spriteIndex = UnityEngine.Random.Range(0, currentSprites.Count);
                var newItem = m_falseFactoryItem.Create();
                newItem.SetID(-1);
                newItem.SetScale(m_scale);
                newItem.SetSprite(currentSprites[spriteIndex], true);
                currentSprites.Remove(currentSprites[spriteIndex]);

                m_leveItems.Add(newItem);
            }
        }

        private void BuildItem()
        {
            for (int i = 0; i < m_levelModel.PairCount; i++)
            {
                // Integer Random.Range excludes its upper bound, so with four dictionary keys the
                // index is 0 to 2 and selects from m_typs.
                int typeIndex = UnityEngine.Random.Range(0, m_sprites.Keys.Count - 1);
                var currentType = m_typs[typeIndex];
                var currentSprites = m_sprites[currentType];

                int spriteIndex = UnityEngine.Random.Range(0, currentSprites.Count);
                var item1 = m_factoryItem.Create();
                // All three items of a group share the ID i + 2, so the first group is 2 and the
                // second 3, while -1 is kept for fakes.
                item1.SetID(i + 2);
                item1.SetScale(m_scale);
                item1.SetSprite(currentSprites[spriteIndex], true);

                var item2 = m_factoryItem.Create();
                item2.SetID(i + 2);
                item2.SetScale(m_scale);
                item2.SetSprite(currentSprites[spriteIndex], true);

                var item3 = m_factoryItem.Create();
                item3.SetID(i + 2);
                item3.SetScale(m_scale);
                item3.SetSprite(currentSprites[spriteIndex], true);

                currentSprites.Remove(currentSprites[spriteIndex]);

                spriteIndex = UnityEngine.Random.Range(0, currentSprites.Count);
                // Only the first item of the triple gets this second sprite. Both sprites used are
                // then removed from the type's list.
                item1.SetSpriteB(currentSprites[spriteIndex]);

                currentSprites.Remove(currentSprites[spriteIndex]);
                // Once two or fewer sprites remain, the type is dropped from both the dictionary
                // and m_typs, so later iterations can't pick it.
                if (currentSprites.Count <= 2)
                {
                    m_sprites.Remove(currentType);
                    m_typs.Remove(currentType);
                }

                item1.TransformInstnce();
                item2.TransformInstnce();
                item3.TransformInstnce();
                m_leveItems.Add(item1);
                m_leveItems.Add(item2);
                m_leveItems.Add(item3);
            }
        }

        /// <summary>
        /// Works like BuildItem, but a third item is added only for even i. With PairCount 3,
        /// groups 0 and 2 are triples and group 1 is a pair, giving 8 items. The third item is
        /// added to the list before the first two of its group.
        /// </summary>
        private void BuildTriplePairItem()
        {
            for (int i = 0; i < m_levelModel.PairCount; i++)
            {
                int typeIndex = UnityEngine.Random.Range(0, m_sprites.Keys.Count - 1);
                string currentType = m_typs[typeIndex];
                var currentSprites = m_sprites[currentType];
                int spriteIndex = UnityEngine.Random.Range(0, currentSprites.Count);

                var item1 = m_factoryItem.Create();
                item1.SetID(i + 2);
                item1.SetScale(m_scale);
                item1.SetSprite(currentSprites[spriteIndex], true);

                var item2 = m_factoryItem.Create();
                item2.SetID(i + 2);
                item2.SetScale(m_scale);
                item2.SetSprite(currentSprites[spriteIndex], true);


                if (i % 2 == 0)
                {
                    var item3 = m_factoryItem.Create();
                    item3.SetID(i + 2);
                    item3.SetScale(m_scale);
                    item3.SetSprite(currentSprites[spriteIndex], true);

                    item3.TransformInstnce();
                    m_leveItems.Add(item3);
                }

                currentSprites.Remove(currentSprites[spriteIndex]);

                spriteIndex = UnityEngine.Random.Range(0, currentSprites.Count);
                item1.SetSpriteB(currentSprites[spriteIndex]);

                // второй
                currentSprites.Remove(currentSprites[spriteIndex]);
                if (currentSprites.Count <= 2)
                {
                    m_sprites.Remove(currentType);
                    m_typs.Remove(currentType);
                }

                item1.TransformInstnce();
                item2.TransformInstnce();
                m_leveItems.Add(item1);
                m_leveItems.Add(item2);
            }
        }

        private void RandomSortItems()
        {
            // Depth is z + z * i, which is -0.1 * (i + 1): item 0 sits at -0.1 and item 3 at -0.4,
            // so each item gets its own layer in list order.
            float z = -0.1f;

            for (int i = 0; i < m_leveItems.Count; i++)
            {
                Vector2 pos = default(Vector2);
                if (m_leveItems[i].ID == -1)
                {
                    pos = m_randomPosForItemSerice.RandomFakeItemPos(m_leveItems[i]);
                }

                else
                {
                    pos = m_randomPosForItemSerice.RandomPairItemPos(m_leveItems[i]);
                }

                var rot = m_randomRotateItemService.RandomRotate();
                m_leveItems[i].SetPosition(new Vector3(pos.x, pos.y, z + z * i));
                // The same position is also stored as the item's initial spawn position.
                m_leveItems[i].SetInitialSpawnPosition(new Vector3(pos.x, pos.y, z + z * i));
                m_leveItems[i].SetRotate(rot);
            }
        }

    }
}
