/*
 * Builds an ice level's field: after the base Build and SetUpField, it creates pairs of matching
 * items at random free grid points, puts the second item of every fourth pair into an ice block,
 * then scatters ammo pieces and additional objects. The two public entry points differ only in how
 * a pair picks its sprites: one sprite per pair from m_sprites, or the first two sprites of a
 * random three-sprite group. The out lists for ice and ammo are the same list objects the builder
 * fills through m_iceInstants and m_ammoInstants, while instants is a separate copy of the pair
 * list.
 */
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using Zenject;
using Random = UnityEngine.Random;
using Assets.Scripts.Core.Level.Builders;

namespace Assets.Scripts.Core.Level.Ice
{
    class IceBuilder : LevelHOBuilder
    {
        private GameObject m_icePrefab;
        private GameObject m_ammoPrefab;
        private bool m_isBlackWhite;
        private bool m_isHalf;
        private List<IceElement> m_iceInstants;
        private List<AmmoElement> m_ammoInstants;

        public void BuildIce(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, GameObject icePrefab, GameObject ammoPrefab, Transform parent, out List<HO_Element[]> instants, out List<IceElement> iceInstants, out List<AmmoElement> ammoInstants, Func<Sprite> getCristal, GameObject commonPrefab, GameObject leavesPrefab, Sprite bombSprite, ref List<LeavesHO> leavesList, ref List<CellLeaves> leavesPositions, List<LevelController.AreaRect> areas)
        {
            m_stepZ = -0.5f;
            Build(levelModel, spriteList, itemPrefab, parent, getCristal, commonPrefab, leavesPrefab, bombSprite, ref leavesList, ref leavesPositions, areas);
            SetUpField(m_currentModel.Word > 0 || m_currentModel.Siluet > 0);
            // The pair generators read m_icePrefab, m_isBlackWhite and the fresh lists, so all of
            // these are set before generation; BuildAmmo and BuildAdditionalObjects take
            // m_itemGroups.Count, so the pairs must exist first.
            m_icePrefab = icePrefab;
            m_ammoPrefab = ammoPrefab;
            m_isBlackWhite = levelModel.IsBlackWhite;
            // m_itemGroups is reset here, so each build starts with no pairs.
            m_itemGroups = new List<HO_Element[]>();
            iceInstants = new List<IceElement>();
            m_iceInstants = iceInstants;
            ammoInstants = new List<AmmoElement>();
            m_ammoInstants = ammoInstants;

            GenerateObjectivesIce(levelModel.PairCount, levelModel.FakeCount * StepZ);
            // Reversed before ammo is built, because the depth range below uses m_itemGroups.Count.
            m_itemGroups.Reverse();
            // Integer division comes before the multiply: PairCount 10 gives 10 / 4 = 2, times 3 =
            // 6 ammo pieces, and fewer than 4 pairs gives none. Depths are drawn between three
            // steps and one step per pair.
            BuildAmmo(m_currentModel.PairCount / 4 * 3, StepZ * 3, m_itemGroups.Count * StepZ);
            BuildAdditionalObjects(m_itemGroups.Count, true);
            // A copy is returned, so later changes to m_itemGroups don't alter the caller's list,
            // though both lists hold the same elements.
            instants = new List<HO_Element[]>(m_itemGroups);
        }

        /// <summary>
        /// Same steps in the same order as BuildIce; only the pair generator differs.
        /// </summary>
        public void BuildIceColor(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, GameObject icePrefab, GameObject ammoPrefab, Transform parent, out List<HO_Element[]> instants, out List<IceElement> iceInstants, out List<AmmoElement> ammoInstants, Func<Sprite> getCristal, GameObject commonPrefab, GameObject leavesPrefab, Sprite bombSprite, ref List<LeavesHO> leavesList, ref List<CellLeaves> leavesPositions, List<LevelController.AreaRect> areas)
        {
            m_stepZ = -0.5f;
            Build(levelModel, spriteList, itemPrefab, parent, getCristal, commonPrefab, leavesPrefab, bombSprite, ref leavesList, ref leavesPositions, areas);
            SetUpField(m_currentModel.Word > 0 || m_currentModel.Siluet > 0);
            m_icePrefab = icePrefab;
            m_ammoPrefab = ammoPrefab;
            m_isBlackWhite = levelModel.IsBlackWhite;
            m_itemGroups = new List<HO_Element[]>();
            iceInstants = new List<IceElement>();
            m_iceInstants = iceInstants;
            ammoInstants = new List<AmmoElement>();
            m_ammoInstants = ammoInstants;

            GenerateObjectivesColorIce(levelModel.PairCount, levelModel.FakeCount * StepZ);
            m_itemGroups.Reverse();
            BuildAmmo(m_currentModel.PairCount / 4 * 3, StepZ * 3, m_itemGroups.Count * StepZ);
            BuildAdditionalObjects(m_itemGroups.Count, true);
            instants = new List<HO_Element[]>(m_itemGroups);
        }

        private void GenerateObjectivesIce(int count, float startZ)
        {
            HO_Element first = null;
            HO_Element second = null;
            var index = 0;
            var index_Grid = 0;
            IceElement ice;
            // With step 4 ice goes on every fourth pair: with count 10, pairs with i 3 and 7 get
            // ice, two blocks in all.
            var step = 4;
            // Two grid points are taken per pair and each is removed once used, so no two items
            // share a point; the grid must hold at least 2 * count points or the indexing below
            // fails.
            var tmpGridLines = BuildHeapItemsGrid(count, startZ);

            for (int i = 0; i < count; i++)
            {                
                {

                    index = Random.Range(0, m_sprites.Count);


                    first = CreateItem(m_sprites[index], first,
                         ElementType.HoElement, Vector3.one, true, m_currentModel.IsBlackWhite);

                    index_Grid = Random.Range(0, tmpGridLines.Count);
                    first.transform.localPosition = tmpGridLines[index_Grid];
                    tmpGridLines.RemoveAt(index_Grid);


                        second = CreateItem(m_sprites[index], second,
                         ElementType.HoElement, Vector3.one, true, false);

                        index_Grid = Random.Range(0, tmpGridLines.Count);
                        second.transform.localPosition = tmpGridLines[index_Grid];
                        tmpGridLines.RemoveAt(index_Grid);

                    if ((i + 1) % step == 0)
                    {
                        ice = GameObject.Instantiate(m_icePrefab, m_itemsParent).GetComponent<IceElement>();
                        // The second item, not the first, goes into the ice; Initialize moves the
                        // block onto the item's grid point and parents the item under it.
                        ice.Initialize(second);
                        m_iceInstants.Add(ice);
                    }

                    // The used sprite is removed so no two pairs share a sprite; m_sprites must hold at
                    // least count sprites.
                    m_sprites.RemoveAt(index);

                    // Both items get the same KeyPair, the pair's index i, which is what links
                    // them as a match.
                    first.IsBlocked = true;
                    first.KeyPair = i;
                    second.IsBlocked = true;
                    second.KeyPair = i;
                    // On black-and-white levels only the first item of each pair gets the BW
                    // material.
                    if (m_isBlackWhite)
                    {
                        first.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
                    }

                    m_itemGroups.Add(new HO_Element[]
                    {
                        first,
                        second
                    });
                }
            }
        }

        private void GenerateObjectivesColorIce(int count, float startZ)
        {
            HO_Element first = null;
            HO_Element second = null;
            var index = 0;
            var index_Grid = 0;
            IceElement ice;
            var step = 4;
            var tmpGridLines = BuildHeapItemsGrid(count, startZ);

            for (int i = 0; i < count; i++)
            {
                {

                    // m_sprites is read in groups of three sprites; a random group is chosen, e.g.
                    // m_sprites.Count 9 gives group 0, 1 or 2.
                    index = Random.Range(0, m_sprites.Count /3);

                    first = CreateItem(m_sprites[index * 3], first,
                         ElementType.HoElement, Vector3.one, true, m_currentModel.IsBlackWhite);

                    index_Grid = Random.Range(0, tmpGridLines.Count);
                    first.transform.localPosition = tmpGridLines[index_Grid];
                    tmpGridLines.RemoveAt(index_Grid);

                    // The second item uses the next sprite of the same group; the group's third
                    // sprite is never placed, but it is removed with the group.
                    second = CreateItem(m_sprites[index*3 + 1], second,
                         ElementType.HoElement, Vector3.one, true, false);

                    index_Grid = Random.Range(0, tmpGridLines.Count);
                    second.transform.localPosition = tmpGridLines[index_Grid];
                    tmpGridLines.RemoveAt(index_Grid);

                    if ((i + 1) % step == 0)
                    {
                        ice = GameObject.Instantiate(m_icePrefab, m_itemsParent).GetComponent<IceElement>();
                        ice.Initialize(second);
                        m_iceInstants.Add(ice);
                    }

                    // The whole group of three is removed, so m_sprites.Count must stay a multiple of 3.
                    m_sprites.RemoveRange(index * 3, 3);

                    first.IsBlocked = true;
                    first.KeyPair = i;
                    second.IsBlocked = true;
                    second.KeyPair = i;
                    if (m_isBlackWhite)
                    {
                        first.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
                    }

                    m_itemGroups.Add(new HO_Element[]
                    {
                        first,
                        second
                    });
                }
            }
        }

        /// <summary>
        /// Instantiates an item under m_itemsParent and initializes it with no box; placement is
        /// left to the caller. The angle is a whole number of degrees from 0 to 359 about z, since
        /// the int overload of Random.Range excludes its upper bound, and it is applied as world
        /// rotation.
        /// </summary>
        public HO_Element CreateItem(Sprite sprite,LevelItem prevItem, ElementType type, Vector3 scale, bool randomizeRatation, bool BWFlag)
        {
            var item = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
            item.Initialize(sprite, type, BoxType.none, true, false, m_itemsAreaShape);

            item.transform.localScale = scale;
            float z;
            if (randomizeRatation)
            {
                z = Random.Range(0, 360);
            }
            else
            {
                z = 0;
            }

            item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, z));

            return item;
        }

        /// <summary>
        /// Scatters count ammo pieces at random points within 1.2 units of the parent's origin,
        /// each at a depth from RandomZ between minZ and maxZ.
        /// </summary>
        private void BuildAmmo(int count, float minZ, float maxZ)
        {
            for (int i = 0; i < count; i++)
            {
                var item = GameObject.Instantiate(m_ammoPrefab, m_itemsParent).GetComponent<AmmoElement>();
                item.Initialize();                

                var z = Random.Range(0, 360);
                float dept;
                var randomPos = Random.insideUnitCircle*1.2f;

                dept = RandomZ(minZ, maxZ);                

                // Each chosen depth is recorded in m_usedZdepth with the other depths the builder
                // tracks.
                m_usedZdepth.Add(dept);

                item.transform.localPosition = new Vector3(randomPos.x, randomPos.y, dept);
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, z));
                // Halves the size in x and y and keeps the z scale at 1.
                item.transform.localScale = new Vector3(.5f, .5f, 1);

                m_ammoInstants.Add(item);
            }
        }
    }
}
