/*
 * Sets up a level's items: after the general build, it places a number of decoy items at random
 * spots and rotations, then creates target pairs, each made of a visible, blocked big item and a
 * hidden, unblocked small item that share a KeyPair index. Sprites are drawn at random from
 * m_sprites and removed as they are used, so no sprite is placed twice. In half mode sprites are
 * read as adjacent pairs, the even one for the big item and the odd one for the small item. The
 * pairs are collected in m_itemGroups, reversed and copied out through instants, and the decoys
 * are not part of that list.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Train
{
    /// <summary>
    /// Uses fields and helpers it does not declare, such as m_sprites, m_itemGroups, StepZ and the
    /// position helpers, so these come from LevelHOBuilder.
    /// </summary>
    class TrainBuilder : LevelHOBuilder
    {
        private bool m_isBlackWhite;
        private bool m_isHalf;
        public void Build(LevelModel levelModel,
                        ICollection<Sprite> spriteList,
                        GameObject itemPrefab,
                        Transform parent,
                        out List<HO_Element[]> instants,
                        Func<Sprite> getCristal,
                        GameObject commonPrefab,
                        GameObject leavesPrefab,
                        Sprite bombSprite,
                        ref List<LeavesHO> leavesList,
                        ref List<CellLeaves> leavesPositions,
                        List<LevelController.AreaRect> areas)
        {
            Build(levelModel, spriteList, itemPrefab, parent, getCristal, commonPrefab, leavesPrefab, bombSprite, ref leavesList, ref leavesPositions, areas);
            SetUpField(true);
            // Both flags must be set before BuildFakeItems and GenerateObjectives run, because
            // both read them.
            m_isBlackWhite = levelModel.IsBlackWhite;
            m_isHalf = levelModel.Type == "trainHalf";
            m_itemGroups = new List<HO_Element[]>();
            var scale = Vector3.one;
            var type = levelModel.Siluet;
            BuildFakeItems(levelModel.FakeCount, scale);
            // Passing startZ = FakeCount * StepZ puts the targets after the decoys in depth: with
            // 3 decoys at z 0, StepZ and 2·StepZ, the first big item lands at 3·StepZ and the next
            // at 4·StepZ.
            GenerateObjectives(levelModel.PairCount, levelModel.FakeCount * StepZ);
            // After the reverse, the last-created pair comes first in the list.
            m_itemGroups.Reverse();
            BuildAdditionalObjects(m_itemGroups.Count, false);
            // instants is a new list, so later changes to m_itemGroups' list do not alter it, but
            // both hold the same element arrays.
            instants = new List<HO_Element[]>(m_itemGroups);
        }

        /// <summary>
        /// Creates count big/small pairs and adds each one to m_itemGroups, so the z of every new
        /// item depends on how many groups already exist.
        /// </summary>
        private void GenerateObjectives(int count, float startZ = 0)
        {
            HO_Element prefab = null;
            HO_Element second = null;
            var index = 0;
            for (int i = 0; i < count; i++)
            {
                if (m_isHalf)
                {
                    // With 7 sprites, Count / 2 is 3, so index is 0 to 2 and only sprites 0 to 5
                    // can be chosen, as pairs (0,1), (2,3) and (4,5).
                    index = UnityEngine.Random.Range(0, Mathf.FloorToInt(m_sprites.Count / 2));

                    // The previous big item is passed as prev, so each big item after the first is
                    // placed by GeneratePairPosition relative to the one before it. The first one
                    // gets a random position.
                    prefab = CreateItem(m_sprites[index * 2], prefab, Vector3.one, false, startZ);
                    // Small items skip position and rotation randomizing, so they sit at local x
                    // and y 0, unrotated.
                    second = CreateItem(m_sprites[index * 2 + 1], null, Vector3.one, true, 0, false, false);

                    m_sprites.RemoveAt(index * 2);
                    // The second RemoveAt uses the same index because the odd half has just
                    // shifted down into it.
                    m_sprites.RemoveAt(index * 2);
                }
                else
                {
                    index = UnityEngine.Random.Range(0, m_sprites.Count);

                    prefab = CreateItem(m_sprites[index], prefab, Vector3.one, false, startZ);
                    second = CreateItem(m_sprites[index], null, Vector3.one, true, 0, false, false);

                    m_sprites.RemoveAt(index);
                }
                // The pair is linked only through KeyPair = i. The small one starts hidden and
                // cannot be hit by a bomb.
                prefab.IsBlocked = true;
                prefab.KeyPair = i;

                second.IsBlocked = false;
                second.KeyPair = i;
                second.IsAvailableForBomb = false;
                second.gameObject.SetActive(false);

                if (m_isBlackWhite)
                {
                    // Only the big item gets the black-and-white material. The small one keeps its
                    // default.
                    prefab.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
                }

                m_itemGroups.Add(new HO_Element[] { prefab, second });
            }
        }

        /// <summary>
        /// Places count decoys at random positions, rotated by 0 to 359 degrees when isRotate is
        /// set. The decoys are typed HoElement and are kept in no group list.
        /// </summary>
        private void BuildFakeItems(int count, Vector3 scale, bool isRotate = true)
        {
            HO_Element prefab = null;
            HO_Element element;
            Sprite sprite = null;
            for (int i = 0; i < count; i++)
            {
                // Each decoy sprite is removed so it cannot reappear as a decoy or a target; m_sprites
                // must hold at least FakeCount sprites, plus those the pairs need. In half mode a
                // decoy takes a pair's big picture and removes both halves (two sprites a decoy),
                // so the pairs stay aligned on even indices.
                int index = m_isHalf ? UnityEngine.Random.Range(0, m_sprites.Count / 2) * 2 : UnityEngine.Random.Range(0, m_sprites.Count);
                sprite = m_sprites[index];
                m_sprites.RemoveRange(index, m_isHalf ? 2 : 1);

                element = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                element.Initialize(sprite, ElementType.HoElement,BoxType.none, false, false, m_itemsAreaShape);
                element.transform.localScale = scale;

                int rotation = 0;
                if (m_isBlackWhite)
                {
                    element.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
                }
                if (isRotate)
                {
                    rotation = UnityEngine.Random.Range(0, 360);
                }
                float localX, localY;
                if (prefab == null)
                {
                    GetRandomPosition(out localX, out localY);
                }
                else
                {
                    var pos = GeneratePairPosition(prefab);

                    localX = pos.x;
                    localY = pos.y;
                }

                // Decoys take z = i * StepZ, from 0 up to (count − 1) · StepZ, which is just below
                // the startZ that GenerateObjectives gets.
                element.transform.localPosition = new Vector3(localX, localY, i * StepZ);
                element.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
            }
        }

        /// <summary>
        /// Instantiates one element under m_itemsParent. With randomizePosition false it stays at
        /// local x and y 0, and with randomizeRatation false it stays unrotated.
        /// </summary>
        internal HO_Element CreateItem(Sprite sprite, LevelItem prev, Vector3 scale, bool small, float startZ = 0, bool randomizePosition = true, bool randomizeRatation = true)
        {
            var element = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
            if (small)
            {
                // Small items are initialized without a box type or the item-area shape.
                element.Initialize(sprite, ElementType.HoElementSmol);
            }
            else
            {
                element.Initialize(sprite, ElementType.HoElementBig, BoxType.none, false, false, m_itemsAreaShape);
            }
            element.transform.localScale = scale;

            int rotation = 0;
            if (randomizeRatation)
            {
                rotation = UnityEngine.Random.Range(0, 360);
            }
            var localX = 0f;
            var localY = 0f;
            if (randomizePosition)
            {
                if (prev != null)
                {
                    var pos = GeneratePairPosition(prev);

                    localX = pos.x;
                    localY = pos.y;
                }
                else
                {
                    GetRandomPosition(out localX, out localY);
                }
            }
            // For example, with StepZ 1, startZ 3 and two groups already added, z is 5.
            element.transform.localPosition = new Vector3(localX, localY, startZ + (StepZ * m_itemGroups.Count));
            element.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotation));
            return element;
        }
    }
}
