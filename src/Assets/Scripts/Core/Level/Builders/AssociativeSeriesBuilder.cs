/*
 * Builds an associative-series level. It picks distinct series from a pool so that no chosen
 * series repeats a first-four sprite of another, moves each series' out-of-line sprite into the
 * last slot, and spawns two items for every sprite. The two copies share a key equal to the
 * sprite's index in its series and are spawned one after the other, each placed relative to the
 * item before it. All items go into the list returned as instants, and then BuildAdditionalObjects
 * runs with their count.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.Associations;
using Assets.Scripts.Core.Level.AssociativeSeries;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Application;

using UnityEngine;

namespace Assets.Scripts.Core.Level.Builders
{
    class AssociativeSeriesBuilder : LevelHOBuilder
    {
        List<Associations_Element> m_instants;
        /// <summary>
        /// Objectives returned by Build are indices into this pool, not the series themselves.
        /// </summary>
        List<AssociativeSeriesObjective> m_seriesPool;

        List<int> m_usedSeriesIndexes = new List<int>();
        /// <summary>
        /// Hash codes of the first four sprites of every chosen series, rebuilt on each
        /// SelectObjectives call.
        /// </summary>
        List<int> m_usedItems;

        internal void Build(
            LevelModel levelModel,
            List<AssociativeSeriesObjective> seriesPool,
            GameObject itemPrefab,
            Transform parent,
            out List<Associations_Element> instants,
            out List<int> objectives,
            Func<Sprite> getCristal,
            GameObject commonPrefab,
            GameObject leavesPrefab,
            Sprite bombSprite,
            ref List<LeavesHO> leavesList,
            ref List<CellLeaves> leavesPositions,
            List<LevelController.AreaRect> areas
        )
        {
            m_seriesPool = seriesPool;
            m_itemsAreaShape = areas;
            m_currentModel = levelModel;
            m_getCristal = getCristal;
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_commonPrefab = commonPrefab;
            m_leavesPrefab = leavesPrefab;
            m_bombSprite = bombSprite;
            m_leavesList = leavesList;
            m_leavesPositions = leavesPositions;

            SetUpField();

            instants = new List<Associations_Element>();
            m_instants = instants;

            // Scale stays 1 here, with no aspect-ratio adjustment.
            Vector3 scale = Vector3.one;
            var siluet = levelModel.Siluet;

            objectives = SelectObjectives(levelModel.PairCount);
            objectives = ShuffleList(objectives);

            List<Sprite> itemSprites;
            for (int i = 0; i < objectives.Count; i++)
            {
                // The list is copied so that the swap below does not change the series' own sprite
                // list.
                itemSprites = new List<Sprite>(m_seriesPool[objectives[i]].SerieSprites);

                // Example: sprites [a, b, c, d, e] with OutOfLine 1 become [a, e, c, d, X], where
                // X is GetOutOfLineSprite's result. The last slot ends up holding X even when
                // OutOfLine is the last index.
                Sprite outOffLine = m_seriesPool[objectives[i]].GetOutOfLineSprite();
                itemSprites[m_seriesPool[objectives[i]].OutOfLine] = itemSprites[itemSprites.Count - 1];
                itemSprites[itemSprites.Count - 1] = outOffLine;

                CreateSerie(itemSprites, scale);
            }

            // The count covers both copies of every sprite in every series.
            BuildAdditionalObjects(m_instants.Count);
        }

        /// <summary>
        /// Picks pairCount distinct pool indices, so the pool must hold that many series whose
        /// first four sprites do not overlap, or the retry loop keeps going. Each series needs at
        /// least four sprites.
        /// </summary>
        List<int> SelectObjectives(int pairCount)
        {
            var res = new List<int>();
            m_usedItems = new List<int>();
            for (int i = 0; i < pairCount; i++)
            {
                int index;
                do
                {
                    index = UnityEngine.Random.Range(0, m_seriesPool.Count);
                } while (res.Contains(index) || !CanUse(m_seriesPool[index]));

                res.Add(index);

                m_usedItems.Add(m_seriesPool[index].SerieSprites[0].GetHashCode());
                m_usedItems.Add(m_seriesPool[index].SerieSprites[1].GetHashCode());
                m_usedItems.Add(m_seriesPool[index].SerieSprites[2].GetHashCode());
                m_usedItems.Add(m_seriesPool[index].SerieSprites[3].GetHashCode());
            }
            return res;
        }

        /// <summary>
        /// Sprites are compared by hash code, and an empty list lets any series through.
        /// </summary>
        private bool CanUse(AssociativeSeriesObjective objective)
        {
            if (m_usedItems.Count <= 0)
            {
                return true;
            }

            return !m_usedItems.Contains(objective.SerieSprites[0].GetHashCode()) &&
            !m_usedItems.Contains(objective.SerieSprites[1].GetHashCode()) &&
            !m_usedItems.Contains(objective.SerieSprites[2].GetHashCode()) &&
            !m_usedItems.Contains(objective.SerieSprites[3].GetHashCode());
        }

        /// <summary>
        /// prev runs through the whole series, so only its first item gets a random position. Each
        /// later item is placed relative to the one before it: the first copy relative to the
        /// previous pair's second copy, and the second copy relative to the first. Keys run from 0
        /// to count - 1, so items with equal keys form a pair.
        /// </summary>
        internal void CreateSerie(List<Sprite> itemSprites, Vector3 scale, bool randomizePosition = true, bool randomizeRotation = true)
        {
            LevelItem prev = null;

            Associations_Element item = null;
            Associations_Element secondItem = null;
            for (int i = 0; i < itemSprites.Count; i++)
            {
                item = CreateItem(itemSprites[i], scale, prev, i, randomizePosition, randomizeRotation);
                prev = item;
                m_instants.Add(item);
                secondItem = CreateItem(itemSprites[i], scale, prev, i, randomizePosition, randomizeRotation);
                prev = secondItem;
                m_instants.Add(secondItem);
            }
        }

        /// <summary>
        /// This method does not add the item to m_instants; CreateSerie does that after each call.
        /// The StepZ times m_instants.Count depth offset therefore grows by one step per item.
        /// </summary>
        private Associations_Element CreateItem(Sprite itemSprite, Vector3 scale, LevelItem prev, int pairKey, bool randomizePosition, bool randomizeRotation)
        {
            Associations_Element instant = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<Associations_Element>();

            instant.Initialize(itemSprite, pairKey.ToString());

            instant.transform.localScale = scale;

            float rotation = 0F;
            if (randomizeRotation)
            {
                rotation = UnityEngine.Random.Range(0, 360);
            }

            float posX = 0;
            float posY = 0;
            if (randomizePosition)
            {
                if (prev != null)
                {
                    var position = GeneratePairPosition(prev);
                    posX = position.x;
                    posY = position.y;
                }
                else
                {
                    GetRandomPosition(out posX, out posY);
                }
            }

            instant.transform.localPosition = new Vector3(
                posX,
                posY,
                instant.transform.localPosition.z + StepZ * m_instants.Count
            );

            instant.transform.rotation = Quaternion.Euler(new Vector3(0.0F, 0.0F, rotation));

            return instant;
        }
    }
}
