/*
 * Builds the hidden-object items of a level: objective groups whose members share a KeyPair, plus
 * decoy items. Each public Build*Items method runs the inherited Build and SetUpField, picks a
 * scale and works out a group count. It then fills m_itemGroups through a Generate* method chosen
 * by the model Type, builds decoys, reverses the groups and sets TopZ. Every generator and decoy
 * builder draws from the shared m_sprites list and removes what it uses: one sprite per group in
 * simple mode, blocks of three in color mode, blocks of two in halves mode. Non-heap decoys sit at
 * depth i * StepZ, and objective groups stack upward from TrashZ by StepZ per group.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Level.Builders
{
    /// <summary>
    /// Reads m_currentModel, m_sprites, m_itemPrefab, m_itemsParent, m_itemGroups and StepZ from
    /// LevelHOBuilder. Each public build method calls Build first, before anything here reads the
    /// model or the sprite list.
    /// </summary>
    internal class HOBuilderNew : LevelHOBuilder
    {
        /// <summary>
        /// A heap group under IsDouble adds this offset to its first member and subtracts it from
        /// its second, so the two move in opposite directions by (4, 2, 0) from their grid slots.
        /// Only the pairs, halves and bigsmall generators use it.
        /// </summary>
        private Vector3 ISDOUBLE_HEAP_SHIFT = new Vector3(4, 2, 0);
        /// <summary>
        /// BuildFakeItems reads this to give bigsmall decoys a big or small scale, so it must be
        /// set before that call.
        /// </summary>
        bool m_isBigsmall;

        /// <summary>
        /// Depth where objective groups begin, FakeCount * StepZ, one step above the last non-heap
        /// decoy at (FakeCount - 1) * StepZ. Each public build method passes it to the generators
        /// as startZ.
        /// </summary>
        public float TrashZ { get; protected set; }

        public void BuildSimpleItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform parent, out List<HO_Element[]> instants, out List<HO_Element> fakeItems, Func<Sprite> getCristal, GameObject commonPrefab, GameObject leavesPrefab, Sprite bombSprite, ref List<LeavesHO> leavesList, ref List<CellLeaves> leavesPositions, List<LevelController.AreaRect> areas)
        {
            Build(levelModel, spriteList, itemPrefab, parent, getCristal, commonPrefab, leavesPrefab, bombSprite, ref leavesList, ref leavesPositions, areas);

            // SetUpField receives true when either Word or Siluet on the model is above zero.
            SetUpField(m_currentModel.Word > 0 || m_currentModel.Siluet > 0);

            m_itemGroups = new List<HO_Element[]>();
            m_itemScale = Vector3.one;

            // The test has no absolute value, so it holds for any aspect ratio below about 1.3353.
            // A 4:3 screen (1.3333) gets scale 0.7, while 16:9 (1.7778) keeps 1.
            if ((Singleton<ApplicationContainer>.Instance.AspectRatio - 1.33333337f) < 0.002d)
            {
                m_itemScale = Vector3.one * 0.7f;
            }

            // In this path, decoys are built before the objectives, so they take sprites out of
            // m_sprites first. The color and halves paths build decoys after the objectives.
            // The bigsmall flag is set first, as the decoys' scale reads it.
            m_isBigsmall = m_currentModel.Type == "bigsmall";
            // Decoys use m_itemScale as computed above, so on narrow screens they shrink along
            // with the objectives.
            BuildFakeItems(out fakeItems, levelModel.FakeCount, m_itemScale, true);

            int forWhile;

            // When BotSpeed is above zero, 16 groups are built beyond PairCount, so m_sprites must
            // hold that many more sprites. Example: PairCount 10 gives 26 pair groups, which use
            // 26 sprites on top of the FakeCount already taken by decoys.
            if (m_currentModel.BotSpeed > 0)
            {
                forWhile = m_currentModel.PairCount + 16;
            }
            else
            {
                forWhile = m_currentModel.PairCount;
            }

            // Example: FakeCount 5 gives TrashZ = 5 * StepZ, just above decoys at 0 to 4 steps.
            TrashZ = levelModel.FakeCount * StepZ;

            // A Type matching no case builds no objectives. m_itemGroups then stays empty and TopZ
            // becomes (FakeCount + 3) * StepZ.
            switch (m_currentModel.Type)
            {
                case "pairs":
                    GenerateObjectivesPair(forWhile, TrashZ);
                    break;
                case "tripples":
                    GenerateObjectivesTripple(forWhile, TrashZ);
                    break;
                case "tripplespairs":
                    GenerateObjectivesTripplePair(forWhile, TrashZ);
                    break;
                case "bigsmall":
                    m_isBigsmall = true;
                    GenerateObjectivesBigsmall(forWhile, TrashZ);
                    break;
            }
            
            // After Reverse, the group created last, which has the highest base depth, comes first
            // in the list handed to the caller.
            m_itemGroups.Reverse();
            // BuildAdditionalObjects receives the final group count. In bigsmall mode that is four
            // times the number of loop iterations, not forWhile.
            BuildAdditionalObjects(m_itemGroups.Count, false);
            // TopZ lies three steps above the stack of decoys and groups. Example: FakeCount 5 and
            // 8 groups give TopZ = 16 * StepZ.
            TopZ = (m_currentModel.FakeCount + m_itemGroups.Count + 3) * StepZ;
            // The list is copied, so later changes to m_itemGroups do not reach the caller's list.
            instants = new List<HO_Element[]>(m_itemGroups);
        }

		/// <summary>
		/// Unlike the simple path, decoys are built after the objectives here, so objectives choose
		/// from the full block list and decoys from the blocks left over. m_isBigsmall is set only
		/// in the bigsmall case and is never cleared.
		/// </summary>
		public void BuildColorItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform parent, out List<HO_Element[]> instants, 
			out List<HO_Element> fakeItems, Func<Sprite> getCristal, GameObject commonPrefab, GameObject leavesPrefab, Sprite bombSprite, ref List<LeavesHO> leavesList, ref List<CellLeaves> leavesPositions, List<LevelController.AreaRect> areas)
        {
			Build(levelModel, spriteList, itemPrefab, parent, getCristal, commonPrefab, leavesPrefab, bombSprite, ref leavesList, ref leavesPositions, areas);

			SetUpField(m_currentModel.Word > 0 || m_currentModel.Siluet > 0);
			
            m_itemGroups = new List<HO_Element[]>();
            m_itemScale = Vector3.one;

            if ((Singleton<ApplicationContainer>.Instance.AspectRatio - 1.33333337f) < 0.002d)
            {
                m_itemScale = Vector3.one * 0.7f;
            }

            int forWhile;

            if (m_currentModel.BotSpeed > 0)
            {
                // Color mode adds 15 extra groups when BotSpeed is above zero, one fewer than
                // simple mode.
                forWhile = m_currentModel.PairCount + 15;
            }
            else
            {
                forWhile = m_currentModel.PairCount;
            }

            // Decoys are not built yet at this point, but TrashZ still reserves FakeCount steps of
            // depth for them below the objectives.
            TrashZ = levelModel.FakeCount * StepZ;

            switch (m_currentModel.Type)
            {
                case "pairs":
                    GenerateObjectivesColorPair(forWhile, TrashZ);
                    break;
                case "tripples":
                    GenerateObjectivesColorTripple(forWhile, TrashZ);
                    break;
                case "tripplespairs":
                    GenerateObjectivesColorTripplePair(forWhile, TrashZ);
                    break;
                case "bigsmall":
                    m_isBigsmall = true;
                    GenerateObjectivesBigsmallColor(forWhile, TrashZ);
                    break;
            }
           
            m_itemGroups.Reverse();
			// Each decoy removes a whole three-sprite block, so at least 3 * FakeCount entries
			// must remain after the objectives.
			BuildFakeColorItems(out fakeItems, levelModel.FakeCount, m_itemScale, true);
			BuildAdditionalObjects(m_itemGroups.Count, false);
            TopZ = (m_currentModel.FakeCount + m_itemGroups.Count + 3) * StepZ;
            instants = new List<HO_Element[]>(m_itemGroups);
        }

		/// <summary>
		/// Always runs GenerateObjectivesHalves whatever the Type is. The base scale is 1.3, still
		/// lowered to 0.7 by the aspect test.
		/// </summary>
		public void BuildHalvesItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform parent, out List<HO_Element[]> instants, out List<HO_Element> fakeItems, Func<Sprite> getCristal, GameObject commonPrefab, GameObject leavesPrefab, Sprite bombSprite, ref List<LeavesHO> leavesList, ref List<CellLeaves> leavesPositions, List<LevelController.AreaRect> areas)
        {
			Build(levelModel, spriteList, itemPrefab, parent, getCristal, commonPrefab, leavesPrefab, bombSprite, ref leavesList, ref leavesPositions, areas);

			SetUpField(m_currentModel.Word > 0 || m_currentModel.Siluet > 0);
			
            m_itemGroups = new List<HO_Element[]>();
            m_itemScale = Vector3.one * 1.3f;

            if ((Singleton<ApplicationContainer>.Instance.AspectRatio - 1.33333337f) < 0.002d)
            {
                m_itemScale = Vector3.one * 0.7f;
            }

            int forWhile;

            if (m_currentModel.BotSpeed > 0)
            {
                forWhile = m_currentModel.PairCount + 15;
            }
            else
            {
                forWhile = m_currentModel.PairCount;
            }

            TrashZ = levelModel.FakeCount * StepZ;

            // Halves mode ignores m_currentModel.Type, so bigsmall scaling never applies here.
            GenerateObjectivesHalves(forWhile, TrashZ);
            
            m_itemGroups.Reverse();
			// Decoys take the two-sprite blocks left after the objectives, so m_sprites must still
			// hold at least 2 * FakeCount entries.
			BuildFakeHalvesItems(out fakeItems, levelModel.FakeCount, m_itemScale, true);
			BuildAdditionalObjects(m_itemGroups.Count, false);
            TopZ = (m_currentModel.FakeCount + m_itemGroups.Count + 3) * StepZ;
            instants = new List<HO_Element[]>(m_itemGroups);
        }

        /// <summary>
        /// Builds count pairs. Each pair shares one sprite and one KeyPair. Each sprite is removed
        /// from m_sprites once used, so m_sprites must hold at least count sprites.
        /// </summary>
        private void GenerateObjectivesPair(int count, float startZ = 0)
        {
            // prevObj carries across iterations. Each group's first member is placed from the
            // previous group's second member through GeneratePairPosition. The first group has a
            // null predecessor and gets GetRandomPosition, unless IsBlackWhite sends every
            // placement through RandomPosBW.
            HO_Element currentObj = null;
            HO_Element prevObj = null;
            
            int index = 0;
            int index2 = 0;
            List<Vector3> positions = null;
            // In heap mode one grid is built for count groups. Each member takes a random
            // remaining slot, which overrides the whole position CreateItem chose, including its
            // z.
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }
            
            for (var i = 0; i < count; i++)
            {
                // Random.Range with ints excludes the upper bound. With m_sprites empty it returns
                // 0 and the indexer throws, so m_sprites must hold at least count sprites.
                index = Random.Range(0, m_sprites.Count);

                // Only the first member passes IsBlackWhite as BWFlag. Under IsBlackWhite the two
                // members are therefore placed with RandomPosBW(true) and RandomPosBW(false).
                currentObj = CreateItem(m_sprites[index], prevObj, ElementType.HoElement, m_itemScale, startZ, true, true, m_currentModel.IsBlackWhite, false);
                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObj.transform.localPosition = positions[index2];
                    // Removing the used slot keeps two members of the heap from sharing one grid
                    // position.
                    positions.RemoveAt(index2);
                    currentObj.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObj.transform.localPosition = currentObj.transform.localPosition + ISDOUBLE_HEAP_SHIFT;
                    }
                }


                // The second member sits half a step above the first and is the only one given
                // IsStaying as its staying flag. Example: with TrashZ 5s and three groups already
                // built, the first member is at 8s and the second at 8.5s.
                prevObj = CreateItem(m_sprites[index], currentObj, ElementType.HoElement, m_itemScale, startZ + StepZ / 2, true, true, false, m_currentModel.IsStaying);

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    prevObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    prevObj.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        prevObj.transform.localPosition = prevObj.transform.localPosition - ISDOUBLE_HEAP_SHIFT;
                    }
                }

                // The sprite is removed only after both members are created, so both use it. The
                // next group draws from the shorter list.
                m_sprites.RemoveAt(index);

                currentObj.IsBlocked = true;
                // KeyPair is the loop index, so groups are numbered 0 to count - 1 in build order,
                // before the later Reverse.
                currentObj.KeyPair = i;
                prevObj.IsBlocked = true;
                prevObj.KeyPair = i;

                if (m_currentModel.IsBlackWhite)
                {
                    // Only the first member gets the BW material.
                    currentObj.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
                }

                m_itemGroups.Add(new[] { currentObj, prevObj });
            }
        }

        /// <summary>
        /// Three members share one sprite at depths 0, 1/3 and 2/3 of a step above the group base.
        /// Heap mode applies no IsDouble shift here. Each group's first member is placed from the
        /// previous group's third member, and the first group's from null.
        /// </summary>
        private void GenerateObjectivesTripple(int count, float startZ = 0)
        {
            HO_Element currentObj = null;
            HO_Element prevObj = null;
            HO_Element cloneObj = null;

            int index = 0;
            int index2 = 0;
            List<Vector3> positions = null;
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }

            for (var i = 0; i < count; i++)
            {
                index = Random.Range(0, m_sprites.Count);

                currentObj = CreateItem(m_sprites[index], cloneObj, ElementType.HoElement, m_itemScale, startZ, true, true, false, false);
                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObj.IsDruggable = true;
                }

                prevObj = CreateItem(m_sprites[index], currentObj, ElementType.HoElement, m_itemScale, startZ + StepZ / 3, true, true,  false, m_currentModel.IsStaying);
                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    prevObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    prevObj.IsDruggable = true;
                }

                cloneObj = CreateItem(m_sprites[index], prevObj, ElementType.HoElement, m_itemScale, startZ + 2 * StepZ / 3, true, true, false, false);
                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    cloneObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    cloneObj.IsDruggable = true;
                }
                else
                {
                    // Outside heap mode the third member's position is passed to
                    // CheckTripplePosition along with the first two members' positions, and the
                    // returned value replaces it.
                    cloneObj.transform.localPosition = CheckTripplePosition(currentObj.transform.localPosition, prevObj.transform.localPosition, cloneObj.transform.localPosition);
                }
                
                m_sprites.RemoveAt(index);

                currentObj.IsBlocked = true;
                currentObj.KeyPair = i;
                prevObj.IsBlocked = true;
                prevObj.KeyPair = i;
                cloneObj.IsBlocked = true;
                cloneObj.KeyPair = i;

                m_itemGroups.Add(new[] { currentObj, prevObj, cloneObj });
            }
        }


		/// <summary>
		/// Group sizes alternate. flag starts false, so even indices build pairs and odd indices
		/// build triples; count 5 gives sizes 2, 3, 2, 3, 2. Every group uses a single sprite, and
		/// its KeyPair is the loop index.
		/// </summary>
		private void GenerateObjectivesTripplePair(int count, float startZ = 0)
        {
            HO_Element currentObj = null;
            HO_Element prevObj = null;
            HO_Element cloneObj = null;

            int index = 0;
            bool flag = false;
            int index2 = 0;
            List<Vector3> positions = null;
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }

            for (var i = 0; i < count; i++)
            {
                index = Random.Range(0, m_sprites.Count);

                // cloneObj changes only on triple iterations, so each first member is placed from
                // the most recent triple's third member. At i = 0 and i = 1 it is still null, and
                // both groups get a random position.
                currentObj = CreateItem(m_sprites[index], cloneObj, ElementType.HoElement, m_itemScale, startZ, true, true,  false, false);
                currentObj.IsBlocked = true;
                currentObj.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObj.IsDruggable = true;
                }

                prevObj = CreateItem(m_sprites[index], currentObj, ElementType.HoElement, m_itemScale, startZ + StepZ / 2, true, true, false, m_currentModel.IsStaying);

                prevObj.IsBlocked = true;
                prevObj.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    prevObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    prevObj.IsDruggable = true;
                }

                if (flag)
                {
                    // The third member uses 2 * StepZ / 3 while the second uses StepZ / 2, so
                    // member depths are 0, 1/2 and 2/3 of a step above the group base.
                    cloneObj = CreateItem(m_sprites[index], prevObj, ElementType.HoElement, m_itemScale, startZ + 2 * StepZ / 3, true, true, false, false);

                    cloneObj.IsBlocked = true;
                    cloneObj.KeyPair = i;
                    // The array holds references, so adding it before the heap or
                    // CheckTripplePosition move still exposes the final position.
                    m_itemGroups.Add(new[] { currentObj, prevObj, cloneObj });
                    

                    if (m_currentModel.IsHeap)
                    {
                        index2 = Random.Range(0, positions.Count);
                        cloneObj.transform.localPosition = positions[index2];
                        positions.RemoveAt(index2);
                        cloneObj.IsDruggable = true;
                    }
                    else
                    {
                        cloneObj.transform.localPosition = CheckTripplePosition(currentObj.transform.localPosition, prevObj.transform.localPosition, cloneObj.transform.localPosition);
                    }
                }
                else
                {
                    m_itemGroups.Add(new[] { currentObj, prevObj});
                }

                m_sprites.RemoveAt(index);
                flag = !flag;
            }
        }

        /// <summary>
        /// Color mode expects m_sprites in blocks of three consecutive related sprites. index picks
        /// a block, and Count / 3 drops any trailing partial block.
        /// </summary>
        private void GenerateObjectivesColorPair(int count, float startZ = 0)
        {
            // As in the simple pair generator, prevObj links each group's first member to the
            // previous group's second member for placement.
            HO_Element currentObj = null;
            HO_Element prevObj = null;

            int index = 0;
            int index2 = 0;
            List<Vector3> positions = null;
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }

            for (var i = 0; i < count; i++)
            {
                // Example: 10 sprites give Count / 3 = 3, so index is 0, 1 or 2 and entry 9 is
                // never picked. After RemoveRange 7 remain, and the next draw picks from 2 blocks.
                index = Random.Range(0, m_sprites.Count / 3);

                // Members take block entries 0 and 1, and entry 2 is discarded with the block.
                // Only this first member passes IsBlackWhite as BWFlag.
                currentObj = CreateItem(m_sprites[index *3 ], prevObj, ElementType.HoElement, m_itemScale, startZ, true, true, m_currentModel.IsBlackWhite, false);
                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObj.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObj.transform.localPosition = currentObj.transform.localPosition + ISDOUBLE_HEAP_SHIFT;
                    }
                }

                currentObj.IsBlocked = true;
                currentObj.KeyPair = i;
                // Entry 1 of the same block, half a step above the first member. It alone gets the
                // staying flag.
                prevObj = CreateItem(m_sprites[index * 3 + 1], currentObj, ElementType.HoElement, m_itemScale, startZ + StepZ / 2, true, true, false, m_currentModel.IsStaying);
                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    prevObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    prevObj.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        prevObj.transform.localPosition = prevObj.transform.localPosition - ISDOUBLE_HEAP_SHIFT;
                    }
                }
                prevObj.IsBlocked = true;
                prevObj.KeyPair = i;

                m_sprites.RemoveRange(index * 3, 3);
                m_itemGroups.Add(new[] { currentObj, prevObj });
                
            }
        }

        /// <summary>
        /// Each triple takes a whole block, entries 0, 1 and 2 in order, at depths 0, 1/3 and 2/3
        /// of a step above the group base. Placement chaining and the CheckTripplePosition step
        /// work as in the simple triple generator.
        /// </summary>
        private void GenerateObjectivesColorTripple(int count, float startZ = 0)
        {
            HO_Element currentObj = null;
            HO_Element prevObj = null;
            HO_Element cloneObj = null;

            int index = 0;
            int index2 = 0;
            List<Vector3> positions = null;
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }

            for (var i = 0; i < count; i++)
            {
                index = Random.Range(0, m_sprites.Count / 3);

                currentObj = CreateItem(m_sprites[index * 3], cloneObj, ElementType.HoElement, m_itemScale, startZ, true, true, false, false);
                currentObj.IsBlocked = true;
                currentObj.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObj.IsDruggable = true;
                }

                prevObj = CreateItem(m_sprites[index * 3 + 1], currentObj, ElementType.HoElement, m_itemScale, startZ + StepZ / 3, true, true, false, m_currentModel.IsStaying);
                prevObj.IsBlocked = true;
                prevObj.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    prevObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    prevObj.IsDruggable = true;
                }

                // Entry 2 completes the block. Its position is later corrected by
                // CheckTripplePosition outside heap mode.
                cloneObj = CreateItem(m_sprites[index * 3 + 2], prevObj, ElementType.HoElement, m_itemScale, startZ + 2 * StepZ / 3, true, true, false, false);
                cloneObj.IsBlocked = true;
                cloneObj.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    cloneObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    cloneObj.IsDruggable = true;
                }
                else
                {
                    cloneObj.transform.localPosition = CheckTripplePosition(currentObj.transform.localPosition, prevObj.transform.localPosition, cloneObj.transform.localPosition);
                }

                m_sprites.RemoveRange(index * 3, 3);
                m_itemGroups.Add(new[] { currentObj, prevObj, cloneObj });
            }
        }

      

        /// <summary>
        /// Color form of the alternating generator. Pairs at even indices use block entries 0 and
        /// 1, and triples at odd indices add entry 2. flag starts false, so count 4 gives sizes 2,
        /// 3, 2, 3.
        /// </summary>
        private void GenerateObjectivesColorTripplePair(int count, float startZ = 0)
        {
            HO_Element currentObj = null;
            HO_Element prevObj = null;
            HO_Element cloneObj = null;

            int index = 0;
            bool flag = false;
            int index2 = 0;
            List<Vector3> positions = null;
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }

            for (var i = 0; i < count; i++)
            {
                index = Random.Range(0, m_sprites.Count / 3);

                currentObj = CreateItem(m_sprites[index * 3], cloneObj, ElementType.HoElement, m_itemScale, startZ, true, true, false, false);
                currentObj.IsBlocked = true;
                currentObj.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObj.IsDruggable = true;
                }

                prevObj = CreateItem(m_sprites[index * 3 + 1], currentObj, ElementType.HoElement, m_itemScale, startZ + StepZ / 2, true, true, false, m_currentModel.IsStaying);
                prevObj.IsBlocked = true;
                prevObj.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    prevObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    prevObj.IsDruggable = true;
                }

                if (flag)
                {
                    // Only triple iterations read entry 2, yet every iteration removes the full
                    // block below.
                    cloneObj = CreateItem(m_sprites[index * 3 + 2], prevObj, ElementType.HoElement, m_itemScale, startZ + 2 * StepZ / 3, true, true, false, false);
                    cloneObj.IsBlocked = true;
                    cloneObj.KeyPair = i;

                    if (m_currentModel.IsHeap)
                    {
                        index2 = Random.Range(0, positions.Count);
                        cloneObj.transform.localPosition = positions[index2];
                        positions.RemoveAt(index2);
                        cloneObj.IsDruggable = true;
                    }
                    else
                    {
                        cloneObj.transform.localPosition = CheckTripplePosition(currentObj.transform.localPosition, prevObj.transform.localPosition, cloneObj.transform.localPosition);
                    }
                    m_itemGroups.Add(new[] { currentObj, prevObj, cloneObj });
                }
                else
                {
                    m_itemGroups.Add(new[] { currentObj, prevObj });
                }

                // All three block entries are removed in both branches, so m_sprites keeps its
                // multiple-of-three layout.
                m_sprites.RemoveRange(index * 3, 3);
                flag = !flag;
            }
        }



        /// <summary>
        /// Halves mode expects m_sprites in blocks of two consecutive sprites. Each group takes one
        /// block, and its two members are the two different sprites.
        /// </summary>
        private void GenerateObjectivesHalves(int count, float startZ = 0)
		{
			// Placement chains from each group's second member to the next group's first member,
			// as in the pair generator.
			HO_Element currentObj = null;
			HO_Element prevObj = null;
			
            int index = 0;
            int index2 = 0;
            List<Vector3> positions = null;
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }

            for (var i = 0; i < count; i ++)
			{
                // Example: 7 sprites give Count / 2 = 3 blocks, so index is 0 to 2 and entry 6 is
                // never picked.
                index = Random.Range(0, m_sprites.Count / 2);

                // The first member uses block entry 0 and the second entry 1, so the two members
                // of a group show different sprites. Only the first passes IsBlackWhite as BWFlag.
                currentObj = CreateItem(m_sprites[index * 2], prevObj, ElementType.HoElement, m_itemScale, startZ, true, true, m_currentModel.IsBlackWhite, false);
                currentObj.IsBlocked = true;
                currentObj.KeyPair = i;
                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObj.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObj.transform.localPosition = currentObj.transform.localPosition + ISDOUBLE_HEAP_SHIFT;
                    }
                }

                prevObj = CreateItem(m_sprites[index * 2 + 1], currentObj, ElementType.HoElement, m_itemScale, startZ + StepZ/2, true, true, false, m_currentModel.IsStaying);
                prevObj.IsBlocked = true;
                prevObj.KeyPair = i;
                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    prevObj.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    prevObj.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        prevObj.transform.localPosition = prevObj.transform.localPosition - ISDOUBLE_HEAP_SHIFT;
                    }
                }

                // Removing both entries keeps m_sprites in its two-per-block layout for the next
                // draw.
                m_sprites.RemoveRange(index * 2, 2);
                m_itemGroups.Add(new[] { currentObj, prevObj });
   
			}
        }

        /// <summary>
        /// Runs count / 2 iterations. Each builds two big and two small items from one sprite and
        /// adds four two-member groups, pairing every big with every small, all with KeyPair i.
        /// Example: count 6 gives 3 iterations, 12 items and 12 groups; count 5 gives only 2
        /// iterations.
        /// </summary>
        private void GenerateObjectivesBigsmall(int count, float startZ = 0)
        {
            int index = 0;
            int index2 = 0;
            List<Vector3> positions = null;
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }
            
            // Placement chains through these variables. Big follows the previous iteration's
            // Small1, Small1 follows Big, Big2 follows Small1, and Small2 follows Big2. The very
            // first Big has a null predecessor.
            HO_Element currentObjBig = null;
            HO_Element currentObjSmall1 = null;
            HO_Element currentObjBig2 = null;
            HO_Element currentObjSmall2 = null;
            for (var i = 0; i < count / 2; i++)
            {
                index = Random.Range(0, m_sprites.Count);

                // Big and small items scale the base m_itemScale by the BIG and SMALL coefficients
                // from GlobalConst.
                currentObjBig = CreateItem(m_sprites[index], currentObjSmall1, ElementType.HoElementBig, m_itemScale * Singleton<ApplicationContainer>.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF, startZ, true, true, m_currentModel.IsBlackWhite, false);
                currentObjBig.IsBlocked = true;
                currentObjBig.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObjBig.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObjBig.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObjBig.transform.localPosition = currentObjBig.transform.localPosition + ISDOUBLE_HEAP_SHIFT;
                    }
                }

                // Depth offsets within an iteration are 0, 1/4, 1/2 and 3/4 of a step, added to
                // startZ + StepZ * m_itemGroups.Count. Count grows by four per iteration, so
                // iteration k starts at startZ + 4k * StepZ.
                currentObjSmall1 = CreateItem(m_sprites[index], currentObjBig, ElementType.HoElementSmol, m_itemScale * Singleton<ApplicationContainer>.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF, startZ + StepZ / 4, true, true, false, m_currentModel.IsStaying);
                currentObjSmall1.IsBlocked = true;
                currentObjSmall1.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObjSmall1.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObjSmall1.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObjSmall1.transform.localPosition = currentObjSmall1.transform.localPosition - ISDOUBLE_HEAP_SHIFT;
                    }
                }

                currentObjBig2 = CreateItem(m_sprites[index], currentObjSmall1, ElementType.HoElementBig, m_itemScale * Singleton<ApplicationContainer>.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF, startZ + StepZ / 2, true, true, m_currentModel.IsBlackWhite, false);
                currentObjBig2.IsBlocked = true;
                currentObjBig2.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObjBig2.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObjBig2.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObjBig2.transform.localPosition = currentObjBig2.transform.localPosition + ISDOUBLE_HEAP_SHIFT;
                    }
                }

                currentObjSmall2 = CreateItem(m_sprites[index], currentObjBig2, ElementType.HoElementSmol, m_itemScale * Singleton<ApplicationContainer>.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF, startZ + 3 * StepZ / 4, true, true, false, m_currentModel.IsStaying);
                currentObjSmall2.IsBlocked = true;
                currentObjSmall2.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObjSmall2.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObjSmall2.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObjSmall2.transform.localPosition = currentObjSmall2.transform.localPosition - ISDOUBLE_HEAP_SHIFT;
                    }
                }
                else
                {
                    // Outside heap mode only Small2 is re-placed by CheckTripplePosition, which
                    // uses the two big items' positions.
                    currentObjSmall2.transform.localPosition = CheckTripplePosition(currentObjBig.transform.localPosition, currentObjBig2.transform.localPosition, currentObjSmall2.transform.localPosition);
                }

                m_sprites.RemoveAt(index);

                // Only the big items get the BW material and pass IsBlackWhite as BWFlag; the
                // small ones pass false.
                if (m_currentModel.IsBlackWhite)
                {
                    currentObjBig.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
                    currentObjBig2.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
                }

                // Each item appears in two groups. If these groups are passed to ReinitItems,
                // every item is reinitialized twice.
                m_itemGroups.Add(new[] { currentObjBig, currentObjSmall1 });
                m_itemGroups.Add(new[] { currentObjBig, currentObjSmall2 });
                m_itemGroups.Add(new[] { currentObjBig2, currentObjSmall1 });
                m_itemGroups.Add(new[] { currentObjBig2, currentObjSmall2 });
            }
        }

		/// <summary>
		/// Builds one group per iteration, count groups in all. The big item uses block entry 0 and
		/// the small item entry 1; entry 2 is discarded. Each big is placed from the previous
		/// group's small.
		/// </summary>
		private void GenerateObjectivesBigsmallColor(int count, float startZ = 0)
		{
            HO_Element currentObjBig = null;
			HO_Element currentObjSmall = null;

            int index = 0;
            int index2 = 0;
            List<Vector3> positions = null;
            if (m_currentModel.IsHeap)
            {
                positions = BuildHeapItemsGrid(count, startZ);
            }

            for (var i = 0; i < count; i ++)
			{
                index = Random.Range(0, m_sprites.Count / 3);

                currentObjBig = CreateItem(m_sprites[index * 3], currentObjSmall, ElementType.HoElementBig, m_itemScale * Singleton<ApplicationContainer>.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF, startZ, true, true, m_currentModel.IsBlackWhite, false);

                currentObjBig.IsBlocked = true;
                currentObjBig.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObjBig.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObjBig.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObjBig.transform.localPosition = currentObjBig.transform.localPosition + ISDOUBLE_HEAP_SHIFT;
                    }
                }

                // Only the small item gets the staying flag, and it sits half a step above the big
                // one.
                currentObjSmall = CreateItem(m_sprites[index * 3 + 1], currentObjBig, ElementType.HoElementSmol, m_itemScale * Singleton<ApplicationContainer>.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF, startZ + StepZ / 2, true, true, false, m_currentModel.IsStaying);

                currentObjSmall.IsBlocked = true;
                currentObjSmall.KeyPair = i;

                if (m_currentModel.IsHeap)
                {
                    index2 = Random.Range(0, positions.Count);
                    currentObjSmall.transform.localPosition = positions[index2];
                    positions.RemoveAt(index2);
                    currentObjSmall.IsDruggable = true;
                    if (m_currentModel.IsDouble)
                    {
                        currentObjSmall.transform.localPosition = currentObjSmall.transform.localPosition - ISDOUBLE_HEAP_SHIFT;
                    }
                }


                m_sprites.RemoveRange(index * 3, 3);

                if (m_currentModel.IsBlackWhite)
                {
                    currentObjBig.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
                }

                m_itemGroups.Add(new[] { currentObjBig, currentObjSmall });
            }
        }


        /// <summary>
        /// Builds count decoys from random sprites. Each sprite is taken out of m_sprites, so decoys
        /// never share a sprite with objectives built later.
        /// </summary>
        private void BuildFakeItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            // bwFlag starts false and flips only in the non-heap IsBlackWhite branch. In heap or
            // non-IsBlackWhite layouts it stays false, so no decoy gets the BW material and every
            // bigsmall decoy is small-scaled.
            HO_Element currentItem = null;
            bool bwFlag = false;
            fakeList = new List<HO_Element>();
            for (var i=0; i<count; i++)
            {
                Sprite sprite = m_sprites[Random.Range(0, m_sprites.Count)];
                // Remove takes out the first entry equal to the chosen sprite.
                m_sprites.Remove(sprite);
                HO_Element element = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                {
                    element.Initialize(sprite, ElementType.Trash, BoxType.none, false, false, m_itemsAreaShape);
                    element.transform.localScale = scale;
                    float angle = 0;
                    // In a non-heap IsBlackWhite layout decoys alternate: i = 0 is unshaded and
                    // small in bigsmall, and i = 1 gets the BW material and the big scale.
                    if (m_currentModel.IsBlackWhite & bwFlag)
                    {
                        element.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
                    }
                    if (m_isBigsmall)
                    {
                        if (bwFlag)
                        {
                            element.transform.localScale = scale * Singleton<ApplicationContainer>.Instance.GlobalConst.BIG_ITEM_SCALE_COEFF;
                        }
                        else
                        {
                            element.transform.localScale = scale * Singleton<ApplicationContainer>.Instance.GlobalConst.SMALL_ITEM_SCALE_COEFF;
                        }
                    }
                    if (isRotate)
                    {
                        angle = Random.Range(0, 360);
                    }
                    // Heap decoys land within radius 1.2 of the origin, at a random depth between
                    // FakeCount * StepZ and (FakeCount + PairCount) * StepZ. This range uses
                    // PairCount, not the enlarged group count.
                    if (m_currentModel.IsHeap)
                    {
                        var vec = Random.insideUnitCircle * 1.2f;
                        element.transform.localPosition = new Vector3(vec.x, vec.y,
                            Random.Range(m_currentModel.FakeCount * StepZ,
                                (m_currentModel.FakeCount + m_currentModel.PairCount) * StepZ));
                        element.IsDruggable = true;
                    }
                    else
                    {
                        Vector3 pos;
                        if (m_currentModel.IsBlackWhite)
                        {
                            // RandomPosBW receives the flag before it flips, so the flags passed
                            // run false, true, false and so on.
                            pos = RandomPosBW(bwFlag);
                            bwFlag = !bwFlag;
                        }
                        else if (currentItem == null)
                            pos = GetRandomPosition();
                        else
                            pos = GeneratePairPosition(currentItem);

                        // Non-heap decoys stack one step apart, with decoy i at i * StepZ, below
                        // TrashZ.
                        element.transform.localPosition = new Vector3(pos.x, pos.y, i * StepZ);
                    }

                    // The angle is a Z-axis rotation drawn from 0 to 359, set as the world
                    // rotation.
                    element.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
                    currentItem = element;
                    fakeList.Add(element);
                }
            }
        }

        /// <summary>
        /// Takes entry 0 of a random three-sprite block and removes the whole block, so m_sprites
        /// keeps its layout of three.
        /// </summary>
        private void BuildFakeColorItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            // No IsBlackWhite or bigsmall handling here; every decoy keeps the given scale and
            // uses only block entry 0.
            HO_Element currentItem = null;
            fakeList = new List<HO_Element>();
            Sprite sprite;
            int index = 0;
            for (var i = 0; i < count; i++)
            {
                index = Random.Range(0, m_sprites.Count / 3);
                sprite = m_sprites[index * 3];
                m_sprites.RemoveRange(index*3,3);
                HO_Element element = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                {
                    element.Initialize(sprite, ElementType.Trash, BoxType.none, false, false, m_itemsAreaShape);
                    element.transform.localScale = scale;
                    float angle = 0;
                    if (isRotate)
                    {
                        angle = Random.Range(0, 360);
                    }
                    if (m_currentModel.IsHeap)
                    {
                        var vec = Random.insideUnitCircle * 1.2f;
                        element.transform.localPosition = new Vector3(vec.x, vec.y,
                            Random.Range(m_currentModel.FakeCount * StepZ,
                                (m_currentModel.FakeCount + m_currentModel.PairCount) * StepZ));
                        element.IsDruggable = true;
                    }
                    else
                    {
                        float x, y;
                        if (currentItem == null)
                            GetRandomPosition(out x, out y);
                        else
                        {
                            // Each decoy after the first is placed from the previous decoy, as in
                            // the simple decoy builder.
                            var pos = GeneratePairPosition(currentItem);
                            x = pos.x;
                            y = pos.y;
                        }

                        element.transform.localPosition = new Vector3(x, y, i * StepZ);
                    }
                    element.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
                    currentItem = element;
                    fakeList.Add(element);
                }
            }
        }
		
		/// <summary>
		/// Takes entry 0 of a random two-sprite block and removes the whole block, so m_sprites
		/// keeps its layout of two. No IsBlackWhite or bigsmall handling applies.
		/// </summary>
		private void BuildFakeHalvesItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            HO_Element currentItem = null;
            fakeList = new List<HO_Element>();
            Sprite sprite;
            int index = 0;
            for (var i = 0; i < count; i++)
            {
                index = Random.Range(0, m_sprites.Count / 2);
                sprite = m_sprites[index * 2];
                m_sprites.RemoveRange(index * 2, 2);
                HO_Element element = UnityEngine.Object.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                {
                    element.Initialize(sprite, ElementType.Trash, BoxType.none, false, false, m_itemsAreaShape);
                    element.transform.localScale = scale;
                    float angle = 0;
                    if (isRotate)
                    {
                        angle = Random.Range(0, 360);
                    }
                    if (m_currentModel.IsHeap)
                    {
                        var vec = Random.insideUnitCircle * 1.2f;
                        element.transform.localPosition = new Vector3(vec.x, vec.y,
                            Random.Range(m_currentModel.FakeCount * StepZ,
                                (m_currentModel.FakeCount + m_currentModel.PairCount) * StepZ));
                        element.IsDruggable = true;
                    }
                    else
                    {
                        float x, y;
                        if (currentItem == null)
                            GetRandomPosition(out x, out y);
                        else
                        {
                            var pos = GeneratePairPosition(currentItem);
                            x = pos.x;
                            y = pos.y;
                        }

                        element.transform.localPosition = new Vector3(x, y, i * StepZ);
                    }
                    element.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
                    currentItem = element;
                    fakeList.Add(element);
                }
            }
        }
        /// <summary>
        /// Creates one objective under m_itemsParent and returns it. Every caller in this class
        /// passes true for both randomize flags. Members created before their group is added to
        /// m_itemGroups share the same base depth, startZ + StepZ * m_itemGroups.Count.
        /// </summary>
        public HO_Element CreateItem(Sprite sprite, LevelItem prevItem, Assets.Scripts.System.Application.ElementType type, Vector3 scale, float startZ, bool randomizePosition, bool randomizeRatation, bool BWFlag, bool stayingFlag)
        {
            HO_Element element = UnityEngine.Object.Instantiate<GameObject>(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
            // Staying is on only when both the model's IsStaying and stayingFlag are true. The
            // generators set stayingFlag only for second members and, in bigsmall, for small
            // items.
            element.Initialize(sprite, type, BoxType.none, false, m_currentModel.IsStaying & stayingFlag, m_itemsAreaShape);
            element.transform.localScale = scale;
            float angle = 0;
            if (randomizeRatation)
                angle = Random.Range(0, 360);
            if (randomizePosition)
            {
                Vector3 pos;
                // IsBlackWhite takes precedence over chaining, so prevItem is ignored while it is
                // set.
                if (m_currentModel.IsBlackWhite)
                    pos = RandomPosBW(BWFlag);
                else if (prevItem == null)
                    pos = GetRandomPosition();
                else
                    pos = GeneratePairPosition(prevItem);

                // Example: startZ 5s with 2 groups already built gives z = 7s, before any heap
                // override.
                element.transform.localPosition = new Vector3(pos.x, pos.y, startZ + StepZ * m_itemGroups.Count);
            }

            element.transform.rotation = Quaternion.Euler(new Vector3(0, 0, angle));
            if (m_currentModel.IsStaying & stayingFlag)
            {
                // The start depth matches the z given to the position, including the group offset.
                element.SetStartZ(startZ + StepZ * m_itemGroups.Count);
            }

            if ((Singleton<ApplicationContainer>.Instance.AspectRatio - 1.33333337f) < 0.002d)
            {
                element.transform.localScale = scale;
            }

            return element;
        }

		/// <summary>
		/// Calls ReinitItem with the inherited ItemScale on the first two members of each group,
		/// and on a third member when the group has three. A group with fewer than two elements
		/// would throw; every generator here makes groups of two or three.
		/// </summary>
		public void ReinitItems(List<HO_Element[]> items)
		{
			foreach(var item in items)
			{
				item[0].ReinitItem(ItemScale);
				item[1].ReinitItem(ItemScale);

				if(item.Length == 3)
					item[2].ReinitItem(ItemScale);
			}
		}
    }
}
