/*
 * Builds a big/small transformation level: decoys plus groups of two big and two small items that
 * share one ID, then places them all. Build sets the aspect-ratio scale, creates decoys from the
 * "Faick" sprites, creates the groups from the per-type sprite lists, and lays everything out.
 * Sprite lists are consumed as they are used, and a type is dropped from m_typs and m_sprites
 * together once its list is down to one sprite or fewer. Items are sized with the global big and
 * small scale coefficients.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.GameLogicTools;
using Assets.Scripts.Core.NewLevels.Items;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;

namespace Assets.Scripts.Core.NewLevels.Builders.BaseBuilder
{
    public class TransformationBigSmolBuilder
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
        /// Shape type keys, picked by a random index in BuildItem. This list must stay in step with
        /// the non-"Faick" keys of m_sprites.
        /// </summary>
        private List<string> m_typs = new List<string> { "Circle", "Long", "Qudre" };

        private Vector3 m_scale = Vector3.one;

        public TransformationBigSmolBuilder(LevelModel levelModel,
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
            if (Singleton<ApplicationContainer>.Instance.AspectRatio <= Singleton<ApplicationContainer>.Instance.GlobalConst.IPAD_ASPECT_RATIO)
            {
                m_scale = Vector3.one * 0.7f;
            }
            BuildfalseItem();
            BuildItem();
            RandomSortItems();
        }

        /// <summary>
        /// Decoys get ID -1 and the small-item scale. Each takes a random sprite from the "Faick"
        /// list and removes it, so no decoy image repeats.
        /// </summary>
        private void BuildfalseItem()
        {
            var listSprites = m_sprites["Faick"];
            for (int i = 0; i < m_levelModel.FakeCount; ++i)
            {
                var rand = UnityEngine.Random.Range(0, listSprites.Count);
                var item = m_falseFactoryItem.Create();
                item.SetID(-1);
                item.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF);
                item.SetSprite(listSprites[rand], true);
                listSprites.Remove(listSprites[rand]);
                m_leveItems.Add(item);
            }
        }

        /// <summary>
        /// Runs PairCount / 2 times with integer division. Each pass makes four items with ID i + 2
        /// and one shared sprite: two at the big scale and two at the small scale. PairCount 5
        /// gives two passes, IDs 2 and 3, and eight items.
        /// </summary>
        private void BuildItem()
        {
            for (int i = 0; i < m_levelModel.PairCount/2; ++i)
            {
                // Keys.Count includes "Faick", so Keys.Count - 1 is the number of shape types
                // left. Because the upper bound is exclusive, the result indexes m_typs.
                var randTyp = UnityEngine.Random.Range(0, m_sprites.Keys.Count - 1);
                var typ = m_typs[randTyp];
                var spritesForType = m_sprites[typ];
                var randSprite = UnityEngine.Random.Range(0, spritesForType.Count);
                var TransformABigBig = m_factoryItem.Create();
                var TransformABigSmol = m_factoryItem.Create();
                var TransformASmolBig = m_factoryItem.Create();

                TransformABigBig.SetID(i + 2);
                TransformABigSmol.SetID(i + 2);
                TransformABigBig.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF);
                TransformABigSmol.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF);
                TransformABigBig.SetSprite(spritesForType[randSprite], true);
                TransformABigSmol.SetSprite(spritesForType[randSprite], true);

                var TransformBBigBig = m_factoryItem.Create();
                TransformBBigBig.SetID(i + 2);
                TransformASmolBig.SetID(i + 2);
                TransformBBigBig.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF);
                TransformASmolBig.SetScale(Vector3.one * ApplicationContainer.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF);
                TransformBBigBig.SetSprite(spritesForType[randSprite], true);
                TransformASmolBig.SetSprite(spritesForType[randSprite], true);
                

                //Set B items
                spritesForType.Remove(spritesForType[randSprite]);
                // The group's sprite was just removed, so this draw picks a different sprite of
                // the same type. Only TransformABigBig receives it as SpriteB, and it is then
                // removed as well.
                randSprite = UnityEngine.Random.Range(0, spritesForType.Count);
                TransformABigBig.SetSpriteB(spritesForType[randSprite]);
                spritesForType.Remove(spritesForType[randSprite]);

                //-----Remove----------------------------
                if (spritesForType.Count <= 1)
                {
                    // Retires the type from both collections at once, so the index range above
                    // matches m_typs.
                    m_sprites.Remove(typ);
                    m_typs.Remove(typ);
                }
                // Type 1 marks the big items and type 2 the small ones. RandomSortItems uses Type
                // as the second sort key.
                TransformABigBig.SetType(1);
                TransformBBigBig.SetType(1);
                TransformABigSmol.SetType(2);
                TransformASmolBig.SetType(2);

                TransformABigBig.TransformInstnce(false);
                TransformBBigBig.TransformInstnce(false);
                TransformABigSmol.TransformInstnce(false);
                TransformASmolBig.TransformInstnce(false);
                // Big items go to m_listItems1 and small ones to m_listItems2.
                m_listItems1.Add(TransformABigBig);
                m_listItems2.Add(TransformABigSmol);
                m_listItems1.Add(TransformBBigBig);
                m_listItems2.Add(TransformASmolBig);
            }
        }

        /// <summary>
        /// Appends the groups after the decoys and sorts by ID, then by Type. Decoys (ID -1) come
        /// first, and each ID lists its big items before its small ones. For ID 2 the order is
        /// TransformABigBig, TransformBBigBig, TransformABigSmol, TransformASmolBig. Depth is -0.1
        /// × (i + 1), so each item sits at a more negative z than the one before.
        /// </summary>
        private void RandomSortItems()
        {
            float levelZ = -0.1f;
            m_leveItems.AddRange(m_listItems1);
            m_leveItems.AddRange(m_listItems2);

            m_leveItems = m_leveItems.OrderBy(it => it.ID).ThenBy(it => it.Type).ToList();

            for (int i = 0; i < m_leveItems.Count; ++i)
            {
                var pos = new Vector2();

                // Decoys and group items get positions from separate service methods. The same
                // point is used as both the current and the initial spawn position.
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
    }
}
