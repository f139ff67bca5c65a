/*
 * Builds the sorting-level layout: it places matched sets of item sprites (pairs, triples, or
 * alternating triples and pairs) into a position grid, then records each set in m_itemGroups.
 * BuildItems is the entry point and must run first, because it stores the model, prefabs, parent
 * and sprite lists that every later method reads. It picks a generator from the level Type. Each
 * generator sums the box counts, builds either a heap grid or a slotted grid, and walks the boxes
 * in order. For each box it draws and removes sprites and grid positions until that box's count is
 * used up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using UnityEngine;
using Random = UnityEngine.Random;
using Object = UnityEngine.Object;
using Assets.Scripts.Core.Level.Builders;

namespace Assets.Scripts.Core.Level.Sorting
{
    class SortingBuilder : LevelHOBuilder
    {
        #region private propertyes

        /// <summary>
        /// Set to true by BuildItems only when the level Type is "bigsmall". No other code in this
        /// class assigns it.
        /// </summary>
        private bool m_isBigsmall;
        /// <summary>
        /// Looked up by BoxType in each generator with Find. If a box in the model has no matching
        /// element, Find returns null and reading .Sprites throws a NullReferenceException.
        /// </summary>
        private List<SortingListElement> m_listElements;
        #endregion

        #region public method
        /// <summary>
        /// This fills m_itemGroups with matched sets according to the level Type, then builds extras sized
        /// by m_itemGroups.Count. The sprite list is copied, but the inner Sprites lists are still shared
        /// and are consumed as sets are made. For "bigsmall" no sets are generated here; only
        /// m_isBigsmall is set.
        /// </summary>
        public void BuildItems(LevelModel levelModel, List<SortingListElement> spriteList, GameObject itemPrefab, Transform parent, out List<HO_Element[]> instants, out List<HO_Element> fakeItems, Func<Sprite> getCristal, GameObject commonPrefab, GameObject leavesPrefab, Sprite bombSprite, ref List<LeavesHO> leavesList, ref List<CellLeaves> leavesPositions)
        {
            m_currentModel = levelModel;

            m_listElements = new List<SortingListElement>(spriteList);
            m_getCristal = getCristal;

            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;

            m_commonPrefab = commonPrefab;
            m_leavesPrefab = leavesPrefab;
            m_bombSprite = bombSprite;

            m_leavesList = leavesList;
            m_leavesPositions = leavesPositions;

            // Passes true when the model has a positive Word or Siluet count.
            SetUpField(m_currentModel.Word > 0 || m_currentModel.Siluet > 0);

            // A fresh list on each call, so sets from an earlier build are not carried over. For
            // "bigsmall" it stays empty, and BuildAdditionalObjects then receives 0.
            m_itemGroups = new List<HO_Element[]>();

            Vector3 scale = Vector3.one;

            BuildFakeItems(out fakeItems, levelModel.FakeCount, scale, isRotate: true);



            switch (m_currentModel.Type)
            {
                case "pairs":
                    // Objective depths start at FakeCount steps of StepZ, so they sit past the
                    // depth band the fake items would take.
                    GenerateObjectivesPair(levelModel.FakeCount * StepZ);
                    break;
                case "tripples":
                    GenerateObjectivesTripple(levelModel.FakeCount * StepZ);
                    break;
                case "tripplespairs":
                    GenerateObjectivesTripplePair(levelModel.FakeCount * StepZ);
                    break;
                case "bigsmall":
                    m_isBigsmall = true;
                    break;
            }

            BuildAdditionalObjects(m_itemGroups.Count);

            // Copies the outer list only; the set arrays inside it are the same ones held in
            // m_itemGroups.
            instants = new List<HO_Element[]>(m_itemGroups);
        }

        #endregion

        /// <summary>
        /// Fills m_itemGroups with two-item sets. The grid is sized from the total of all box
        /// counts, so every box draws from the one shared grid.
        /// </summary>
        void GenerateObjectivesPair(float startZ = 0f)
        {
            List<Vector3> grid = null;
            int allItemsCount = 0;

            foreach (var box in m_currentModel.Boxes)
            {
                allItemsCount += box.Value;
            }

            if (m_currentModel.IsHeap)
            {
                grid = BuildHeapItemsGrid(allItemsCount, startZ);
            }
            else
            {
                grid = BuildPairGrid(allItemsCount, startZ);
            }

            // Starts at 1 and is passed by ref through every box, so KeyPair values run on across
            // boxes and each set in the level gets its own key.
            int keyIndex = 1;

            foreach (var group in m_currentModel.Boxes)
            {
                GeneratePairGroup(group.Key, group.Value, m_listElements.Find(x => x.Type == group.Key).Sprites, ref grid, ref keyIndex);
            }
        }

        /// <summary>
        /// Makes count pairs for one box. Each pair uses a sprite drawn at random, and that sprite
        /// is then removed, so the box's Sprites list needs at least count entries. Indexing an
        /// emptied list throws.
        /// </summary>
        void GeneratePairGroup(BoxType group, int count, List<Sprite> sprites, ref List<Vector3> grid, ref int keyIndex)
        {
            HO_Element item1 = null, item2 = null;

            int spriteIndex = 0, gridIndex = 0;

            for (int i = 0; i < count; i++)
            {
                // The integer overload of Random.Range excludes the upper bound, so this gives a
                // valid index from 0 to Count-1.
                spriteIndex = Random.Range(0, sprites.Count - 0);

                // Only the first item of a pair takes the black-and-white flag. Only the second
                // can be a staying item.
                item1 = CreateItem(sprites[spriteIndex], item1, ElementType.HoElement, Vector3.one, 0f, randomizePosition: true, randomizeRatation: true, BWFlag: m_currentModel.IsBlackWhite, stayingFlag: false, boxType: group);
                item2 = CreateItem(sprites[spriteIndex], item2, ElementType.HoElement, Vector3.one, 0f, randomizePosition: true, randomizeRatation: true, BWFlag: false, stayingFlag: m_currentModel.IsStaying, boxType: group);

                if (m_currentModel.IsHeap)
                {
                    // In heap mode each item takes its own random point, which is removed so no
                    // two items share it. Heap items are made draggable.
                    gridIndex = Random.Range(0, grid.Count - 0);
                    item1.transform.localPosition = grid[gridIndex];
                    grid.RemoveAt(gridIndex);
                    item1.IsDruggable = true;

                    gridIndex = Random.Range(0, grid.Count - 0);
                    item2.transform.localPosition = grid[gridIndex];
                    grid.RemoveAt(gridIndex);
                    item2.IsDruggable = true;
                }
                else
                {
                    // A non-heap grid stores pairs as adjacent points (2k, 2k+1). For a grid of 24
                    // points this gives (23)/2 = 11, so gridIndex runs from 0 to 10 and uses
                    // points 0 to 21.
                    gridIndex = Random.Range(0, (grid.Count - 1) / 2);
                    item1.transform.localPosition = grid[gridIndex * 2];
                    item2.transform.localPosition = grid[gridIndex * 2 + 1];
                    // Removes the same index twice: the first call drops point 2k, which shifts
                    // its partner down into that index for the second call.
                    grid.RemoveAt(gridIndex * 2);
                    grid.RemoveAt(gridIndex * 2);
                }

                sprites.RemoveAt(spriteIndex);

                item1.IsBlocked = true;
                item1.KeyPair = keyIndex;
                item2.IsBlocked = true;
                item2.KeyPair = keyIndex;
                keyIndex++;

                if (m_currentModel.IsBlackWhite)
                {
                    // The shader goes on item1 only, to match the BWFlag it was created with.
                    item1.SetShader(ApplicationContainer.Instance.UIController.BWMaterial);
                }

                m_itemGroups.Add(new[] { item1, item2 });
            }
        }

        /// <summary>
        /// Same flow as GenerateObjectivesPair, but with a three-point slotted grid and three-item
        /// sets.
        /// </summary>
        void GenerateObjectivesTripple(float startZ = 0f)
        {
            List<Vector3> grid = null;
            int allItemsCount = 0;

            foreach (var box in m_currentModel.Boxes)
            {
                allItemsCount += box.Value;
            }

            if (m_currentModel.IsHeap)
            {
                grid = BuildHeapItemsGrid(allItemsCount, startZ);
            }
            else
            {
                grid = BuildTrippleGrid(allItemsCount, startZ);
            }

            int keyIndex = 1;

            foreach (var group in m_currentModel.Boxes)
            {
                GenerateTrippleGroup(group.Key, group.Value, m_listElements.Find(x => x.Type == group.Key).Sprites, ref grid, ref keyIndex);
            }
        }

        /// <summary>
        /// Like GeneratePairGroup, but each sprite yields three items. None of the three is
        /// black-and-white; the second and third may be staying items.
        /// </summary>
        void GenerateTrippleGroup(BoxType group, int count, List<Sprite> sprites, ref List<Vector3> grid, ref int keyIndex)
        {
            HO_Element item1 = null, item2 = null, item3 = null;

            int spriteIndex = 0, gridIndex = 0;

            for (int i = 0; i < count; i++)
            {
                spriteIndex = Random.Range(0, sprites.Count - 0);

                item1 = CreateItem(sprites[spriteIndex], item1, ElementType.HoElement, Vector3.one, 0f, randomizePosition: true, randomizeRatation: true, BWFlag: false, stayingFlag: false, boxType: group);
                item2 = CreateItem(sprites[spriteIndex], item2, ElementType.HoElement, Vector3.one, 0f, randomizePosition: true, randomizeRatation: true, BWFlag: false, stayingFlag: m_currentModel.IsStaying, boxType: group);
                item3 = CreateItem(sprites[spriteIndex], item3, ElementType.HoElement, Vector3.one, 0f, randomizePosition: true, randomizeRatation: true, BWFlag: false, stayingFlag: m_currentModel.IsStaying, boxType: group);

                if (m_currentModel.IsHeap)
                {
                    gridIndex = Random.Range(0, grid.Count - 0);
                    item1.transform.localPosition = grid[gridIndex];
                    grid.RemoveAt(gridIndex);
                    item1.IsDruggable = true;

                    gridIndex = Random.Range(0, grid.Count - 0);
                    item2.transform.localPosition = grid[gridIndex];
                    grid.RemoveAt(gridIndex);
                    item2.IsDruggable = true;

                    gridIndex = Random.Range(0, grid.Count - 0);
                    item3.transform.localPosition = grid[gridIndex];
                    grid.RemoveAt(gridIndex);
                    item3.IsDruggable = true;
                }
                else
                {
                    // A non-heap triple grid groups points in threes (3k, 3k+1, 3k+2). Example:
                    // count 5 gives 45 points, so (44)/3 = 14, gridIndex runs from 0 to 13, and
                    // slots start at points 0 to 39.
                    gridIndex = Random.Range(0, (grid.Count - 1) / 3);
                    item1.transform.localPosition = grid[gridIndex * 3];
                    item2.transform.localPosition = grid[gridIndex * 3 + 1];
                    item3.transform.localPosition = grid[gridIndex * 3 + 2];
                    // Removes the whole slot of three points at once, which keeps the remaining
                    // points aligned in threes.
                    grid.RemoveRange(gridIndex * 3, 3);
                }

                sprites.RemoveAt(spriteIndex);

                item1.IsBlocked = true;
                item1.KeyPair = keyIndex;
                item2.IsBlocked = true;
                item2.KeyPair = keyIndex;
                item3.IsBlocked = true;
                item3.KeyPair = keyIndex;
                keyIndex++;

                m_itemGroups.Add(new[] { item1, item2, item3 });
            }
        }

        /// <summary>
        /// Uses the three-point slotted grid even though some sets hold only two items, so every
        /// set, whatever its size, takes up one full slot.
        /// </summary>
        void GenerateObjectivesTripplePair(float startZ = 0f)
        {
            List<Vector3> grid = null;
            int allItemsCount = 0;

            foreach (var box in m_currentModel.Boxes)
            {
                allItemsCount += box.Value;
            }

            if (m_currentModel.IsHeap)
            {
                grid = BuildHeapItemsGrid(allItemsCount, startZ);
            }
            else
            {
                grid = BuildTrippleGrid(allItemsCount, startZ);
            }

            int keyIndex = 1;

            foreach (var group in m_currentModel.Boxes)
            {
                GenerateTripplePairGroup(group.Key, group.Value, m_listElements.Find(x => x.Type == group.Key).Sprites, ref grid, ref keyIndex);
            }
        }

        /// <summary>
        /// Alternates set sizes within one box, starting with a triple: iteration 0 makes three
        /// items, iteration 1 makes two, iteration 2 makes three, and so on. The flag is local, so
        /// each box starts again with a triple.
        /// </summary>
        void GenerateTripplePairGroup(BoxType group, int count, List<Sprite> sprites, ref List<Vector3> grid, ref int keyIndex)
        {
            HO_Element item1 = null, item2 = null, item3 = null;

            int spriteIndex = 0, gridIndex = 0;

            bool flag = true;

            for (int i = 0; i < count; i++)
            {
                spriteIndex = Random.Range(0, sprites.Count - 0);

                item1 = CreateItem(sprites[spriteIndex], item1, ElementType.HoElement, Vector3.one, 0f, randomizePosition: true, randomizeRatation: true, BWFlag: false, stayingFlag: false, boxType: group);
                item1.IsBlocked = true;
                item1.KeyPair = keyIndex;
                if (m_currentModel.IsHeap)
                {
                    gridIndex = Random.Range(0, grid.Count - 0);
                    item1.transform.localPosition = grid[gridIndex];
                    grid.RemoveAt(gridIndex);
                    item1.IsDruggable = true;
                }
                else
                {
                    // All items of a non-heap set come from the slot picked here; the later items
                    // reuse this gridIndex, offset by +1 and +2.
                    gridIndex = Random.Range(0, (grid.Count - 1) / 3);
                    item1.transform.localPosition = grid[gridIndex * 3];
                }

                item2 = CreateItem(sprites[spriteIndex], item2, ElementType.HoElement, Vector3.one, 0f, randomizePosition: true, randomizeRatation: true, BWFlag: false, stayingFlag: m_currentModel.IsStaying, boxType: group);
                item2.IsBlocked = true;
                item2.KeyPair = keyIndex;
                if (m_currentModel.IsHeap)
                {
                    // In heap mode this overwrites gridIndex. The non-heap slot removal further
                    // down only runs when IsHeap is false, so it never reads this value.
                    gridIndex = Random.Range(0, grid.Count - 0);
                    item2.transform.localPosition = grid[gridIndex];
                    grid.RemoveAt(gridIndex);
                    item2.IsDruggable = true;
                }
                else
                {
                    item2.transform.localPosition = grid[gridIndex * 3 + 1];
                }

                if (flag)
                {
                    item3 = CreateItem(sprites[spriteIndex], item3, ElementType.HoElement, Vector3.one, 0f, randomizePosition: true, randomizeRatation: true, BWFlag: false, stayingFlag: m_currentModel.IsStaying, boxType: group);
                    item3.IsBlocked = true;
                    item3.KeyPair = keyIndex;
                    if (m_currentModel.IsHeap)
                    {
                        gridIndex = Random.Range(0, grid.Count - 0);
                        item3.transform.localPosition = grid[gridIndex];
                        grid.RemoveAt(gridIndex);
                        item3.IsDruggable = true;
                    }
                    else
                    {
                        item3.transform.localPosition = grid[gridIndex * 3 + 2];
                    }

                    m_itemGroups.Add(new[] { item1, item2, item3 });
                }
                else
                {
                    // A two-item set in non-heap mode leaves the third point of its slot empty,
                    // because the whole slot is still removed below.
                    m_itemGroups.Add(new[] { item1, item2 });
                }
                if (!m_currentModel.IsHeap)
                {
                    // Removed only after all items are placed, because item2 and item3 read points
                    // from this slot by offset.
                    grid.RemoveRange(gridIndex * 3, 3);
                }
                sprites.RemoveAt(spriteIndex);
                keyIndex++;
                // Flips the set size for the next sprite in this box.
                flag = !flag;
            }
        }

        /// <summary>
        /// Returns a new, empty list through fakeList; count, scale and isRotate are not read in
        /// this body.
        /// </summary>
        private void BuildFakeItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            fakeList = new List<HO_Element>
            {

            };
        }

        /// <summary>
        /// Instantiates the item prefab under the items parent and initializes it as not draggable;
        /// heap generators set IsDruggable afterwards. The staying state needs both the model's
        /// IsStaying and the caller's stayingFlag to be true.
        /// </summary>
        public HO_Element CreateItem(Sprite sprite, LevelItem prevItem, ElementType type, Vector3 scale, float startZ, bool randomizePosition, bool randomizeRatation, bool BWFlag, bool stayingFlag, BoxType boxType)
        {
            HO_Element item = Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
            item.Initialize(sprite, type, boxType, isDrugble: false, isStaying: m_currentModel.IsStaying & stayingFlag, m_itemsAreaShape);

            item.transform.localScale = scale;

            float z = 0f;
            if (randomizeRatation)
            {
                // The integer overload gives a whole-degree angle from 0 to 359. Without
                // randomizeRatation the rotation is reset to zero.
                z = Random.Range(0, 360);
            }
            item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, z));
            if (m_currentModel.IsStaying && stayingFlag)
            {
                // The depth grows with the number of sets already in m_itemGroups. Callers pass
                // startZ 0, so with 3 sets already built the staying item gets 3 * StepZ.
                item.SetStartZ(startZ + StepZ * m_itemGroups.Count);
            }

            return item;
        }

        #region Build grids

        /// <summary>
        /// Builds count + 10 rows of two points, so the grid has more pair slots than the sets
        /// need. Example: count 4 gives 14 rows, or 28 points. Each position is made from the one
        /// before it by GeneratePairPosition.
        /// </summary>
        List<Vector3> BuildPairGrid(int count, float startZ)
        {
            List<Vector3> grid = new List<Vector3>();
            Vector2 pos = Vector2.zero;
            float z;
            for (int i = 0; i < count + 10; i++)
            {
                z = startZ + i * StepZ;
                pos = (Vector2)GeneratePairPosition(pos);
                grid.Add(new Vector3(pos.x, pos.y, z));

                pos = (Vector2)GeneratePairPosition(pos);
                // The second point of a row sits 0.2 StepZ deeper than the first, so the two items
                // of a pair get different depths.
                grid.Add(new Vector3(pos.x, pos.y, z + StepZ * 0.2f));
            }
            return grid;
        }

        /// <summary>
        /// Same scheme as BuildPairGrid, but each of the count + 10 rows holds three points, at
        /// depth offsets of 0, 0.2 and 0.4 StepZ.
        /// </summary>
        List<Vector3> BuildTrippleGrid(int count, float startZ)
        {
            List<Vector3> grid = new List<Vector3>();
            Vector2 pos = Vector2.zero;
            float z;
            for (int i = 0; i < count + 10; i++)
            {
                z = startZ + i * StepZ;
                pos = (Vector2)GeneratePairPosition(pos);
                grid.Add(new Vector3(pos.x, pos.y, z));

                pos = (Vector2)GeneratePairPosition(pos);
                grid.Add(new Vector3(pos.x, pos.y, z + StepZ * 0.2f));

                // GeneratePairPosition is chained a third time from the second point, so all three
                // points of a slot follow one after another.
                pos = (Vector2)GeneratePairPosition(pos);
                grid.Add(new Vector3(pos.x, pos.y, z + StepZ * 0.4f));
            }
            return grid;
        }
        #endregion
    }
}
