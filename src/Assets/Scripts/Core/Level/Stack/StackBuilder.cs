/*
 * Builds a field of five columns of sprite items for a level. Each public Build method stores the
 * level model, a private copy of the sprite list, the prefab and the parent. It then runs one
 * generator, which creates groups of two or three items sharing a KeyPair and spreads each group's
 * items over different columns. Next it mixes decoy items named Trash into every column and
 * appends four more at the end of each. Sprite entries are removed from the copied list as they
 * are used, so no entry serves two groups, or a group and a decoy. Last, every element is placed
 * on a grid starting at m_fieldCorner: x by column, y by list index, with the z set at creation
 * kept.
 */
using Assets.Scripts.Core.Level.Builders;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Stack
{
    /// <summary>
    /// Reads m_currentModel, m_sprites, m_itemPrefab, m_itemsParent, m_itemGroups, StepZ,
    /// m_defaultScale and m_itemsAreaShape, none of which are declared in this class. One of the
    /// public Build methods must run first, because those methods set the shared fields that every
    /// generate and create method reads.
    /// </summary>
    internal class StackBuilder : LevelHOBuilder
    {
        /// <summary>
        /// Number of columns. The Build methods allocate stacks[0] to stacks[4] by hand and the
        /// generators index up to m_stackCount - 1, so this value and those allocations must agree.
        /// </summary>
        readonly int m_stackCount = 5;
        /// <summary>
        /// Decoys appended to the end of every column. It also caps m_fakeCount at 3, so each
        /// column receives between 4 and 7 decoys in total.
        /// </summary>
        readonly int m_itemsOnScreenCount = 4;

        /// <summary>
        /// Vertical distance between neighbouring list indices within a column; index i sits at y =
        /// -3 + i * 2.
        /// </summary>
        readonly float m_itemInterval = 2f;
        /// <summary>
        /// Horizontal distance between columns; column k sits at x = -5 + k * 2.5, so column 4 is
        /// at x = 5.
        /// </summary>
        readonly float m_stackInterval = 2.5f;
        /// <summary>
        /// Scales PairCount into the number of groups generated. The loop counter k is an integer
        /// compared against a float, so the result rounds up: PairCount 3 with a factor of 1.5
        /// gives 4.5, so k runs 0 to 4 and five groups are built.
        /// </summary>
        readonly float m_overFullFactor = 1f;
        /// <summary>
        /// Local position of column 0, list index 0. Element positions are offsets from this point.
        /// </summary>
        readonly Vector3 m_fieldCorner = new Vector3(-5, -3, 0);
        /// <summary>
        /// Local scale given to every group item and decoy at creation.
        /// </summary>
        readonly Vector3 m_itemScale = Vector3.one * 0.5f;

        /// <summary>
        /// Each row holds three distinct column offsets, the first always 0. The triple generators
        /// add columns 1 and 2 to the first column, modulo 5, so a group's three items always land
        /// in three different columns. The six rows cover every way to pick two of the offsets 1 to
        /// 4. For example, first column 4 with row {0, 2, 3} gives columns (4+2)%5 = 1 and (4+3)%5
        /// = 2.
        /// </summary>
        readonly int[,] m_randomPatern = new int[,] { {0, 1, 2 }, { 0, 1, 3 }, { 0, 1, 4 }, { 0, 2, 3 }, { 0, 2, 4 }, { 0, 3, 4 } };

        /// <summary>
        /// The same array object the Build methods hand back through the stacks out parameter, so
        /// the generators fill the caller's lists directly. The array index is the column; a list's
        /// order runs from lowest y to highest.
        /// </summary>
        List<HO_Element>[] m_stacks;
        int m_stackLength;
        /// <summary>
        /// Copy of levelModel.IsBlackWhite. When set, the first item of each group made by
        /// CreatePair, CreatePairColor and CreateHalves gets the BW material.
        /// </summary>
        bool m_isBlackWhite;
        bool m_isHalf;
        bool m_isBigsmall;
        /// <summary>
        /// Decoys per column that are mixed in at random depths, in addition to the four appended
        /// at the end.
        /// </summary>
        int m_fakeCount;

        /// <summary>
        /// Entry point for groups whose items all show the same sprite. Model Type selects the
        /// generator: "stack" builds pairs, "stackTripples" builds triples, and
        /// "stackTripplespairs" alternates between them. Any other Type runs no generator, so the
        /// five stacks and instants come back empty.
        /// </summary>
        public void BuildSimpleItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform parent, out List<HO_Element[]> instants, out List<HO_Element>[] stacks)
        {
            m_currentModel = levelModel;
            // Copying means the removals made during generation never touch the caller's
            // collection. The copy must hold one sprite per group plus 5 * (m_fakeCount + 4) for
            // decoys: PairCount 10 with m_fakeCount 1 needs 10 + 25 = 35. With fewer, an index
            // lookup on the exhausted list throws.
            m_sprites = new List<Sprite>(spriteList);
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_isBlackWhite = levelModel.IsBlackWhite;
            // Keeps the mixed-in decoys per column within 0 to 3. FakeCount 7 becomes 3, and -2
            // becomes 0.
            m_fakeCount = Mathf.Clamp(levelModel.FakeCount, 0, m_itemsOnScreenCount - 1);

            m_itemGroups = new List<HO_Element[]>();
            // Each column gets its own list before any generator runs, because the generators read
            // Count on every column from the first group onward.
            stacks = new List<HO_Element>[m_stackCount];
            stacks[0] = new List<HO_Element>();
            stacks[1] = new List<HO_Element>();
            stacks[2] = new List<HO_Element>();
            stacks[3] = new List<HO_Element>();
            stacks[4] = new List<HO_Element>();

            m_stackLength = Mathf.CeilToInt(levelModel.PairCount * m_overFullFactor * 2 / m_stackCount);

            m_stacks = stacks;

            switch (m_currentModel.Type)
            {
                case "stack":
                    // The z start uses the raw FakeCount, not the clamped m_fakeCount. FakeCount 7
                    // therefore starts groups at 7 * StepZ even though each column mixes in only 3
                    // decoys.
                    GenerateStackPair(levelModel.FakeCount * StepZ);
                    break;
                case "stackTripples":
                    GenerateStackTripple(levelModel.FakeCount * StepZ);
                    break;
                case "stackTripplespairs":
                    GenerateStackTripplespairs(levelModel.FakeCount * StepZ);
                    break;
            }
            // Reversing happens after every CreateItem call has read m_itemGroups.Count, so it
            // changes only the order of instants (newest group first), not the z layers already
            // assigned.
            m_itemGroups.Reverse();
            instants = new List<HO_Element[]>(m_itemGroups);
        }

        /// <summary>
        /// Same setup as BuildSimpleItems, except that the sprite list is read as consecutive
        /// blocks of three and every group or decoy consumes one whole block. The list needs 3 *
        /// (PairCount + 5 * (m_fakeCount + 4)) entries. If its length is not a multiple of three,
        /// the trailing one or two entries are never picked, because Count / 3 truncates.
        /// </summary>
        public void BuildColorItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform parent, out List<HO_Element[]> instants, out List<HO_Element>[] stacks)
        {
            m_currentModel = levelModel;
            m_sprites = new List<Sprite>(spriteList);
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_isBlackWhite = levelModel.IsBlackWhite;
            m_fakeCount = Mathf.Clamp(levelModel.FakeCount, 0, m_itemsOnScreenCount - 1);

            m_itemGroups = new List<HO_Element[]>();
            stacks = new List<HO_Element>[m_stackCount];
            stacks[0] = new List<HO_Element>();
            stacks[1] = new List<HO_Element>();
            stacks[2] = new List<HO_Element>();
            stacks[3] = new List<HO_Element>();
            stacks[4] = new List<HO_Element>();

            m_stackLength = Mathf.CeilToInt(levelModel.PairCount * m_overFullFactor * 2 / m_stackCount);

            m_stacks = stacks;

            switch (m_currentModel.Type)
            {
                case "stack":
                    GenerateStackColorPair(levelModel.FakeCount * StepZ);
                    break;
                case "stackTripples":
                    GenerateStackColorTripple(levelModel.FakeCount * StepZ);
                    break;
                case "stackTripplespairs":
                    GenerateStackColorTripplespairs(levelModel.FakeCount * StepZ);
                    break;
            }
            m_itemGroups.Reverse();
            instants = new List<HO_Element[]>(m_itemGroups);
        }

        /// <summary>
        /// Ignores model Type and always runs the halves generator. The sprite list is read as
        /// consecutive blocks of two; each group uses both sprites of a block and each decoy
        /// consumes one block. That needs 2 * (PairCount + 5 * (m_fakeCount + 4)) entries.
        /// </summary>
        public void BuildHalvesItems(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform parent, out List<HO_Element[]> instants, out List<HO_Element>[] stacks)
        {
            m_currentModel = levelModel;
            m_sprites = new List<Sprite>(spriteList);
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_isBlackWhite = levelModel.IsBlackWhite;
            m_fakeCount = Mathf.Clamp(levelModel.FakeCount, 0, m_itemsOnScreenCount - 1);

            m_itemGroups = new List<HO_Element[]>();
            stacks = new List<HO_Element>[m_stackCount];
            stacks[0] = new List<HO_Element>();
            stacks[1] = new List<HO_Element>();
            stacks[2] = new List<HO_Element>();
            stacks[3] = new List<HO_Element>();
            stacks[4] = new List<HO_Element>();

            m_stackLength = Mathf.CeilToInt(levelModel.PairCount * m_overFullFactor * 2 / m_stackCount);

            m_stacks = stacks;

            GenerateStackHalves(levelModel.FakeCount * StepZ);
            m_itemGroups.Reverse();
            instants = new List<HO_Element[]>(m_itemGroups);
        }


        /// <summary>
        /// Places PairCount pairs, two items each, in two different columns, then mixes in decoys
        /// and lays the result out on the grid. The loop counter i is the group number and serves
        /// as the target list index for the pair's first item, so groups created later tend to sit
        /// higher.
        /// </summary>
        void GenerateStackPair(float startZ = 0f)
        {
            HO_Element[] pair;
            int index = 0;
            int k = 0;
            int i = 0;
            // Runs once per group; m_overFullFactor of 1 makes this exactly PairCount groups.
            while (k < m_currentModel.PairCount * m_overFullFactor)
            {
                // The offset is drawn from 1 to 4, never 0, so the second column always differs
                // from the first. For example, column 3 with offset 4 gives (3 + 4) % 5 = 2.
                int stack1 = Random.Range(0, m_stackCount);
                int stack2 = Random.Range(1, m_stackCount);
                int s2 = (stack1 + stack2) % m_stackCount;
                pair = CreatePair(index, startZ);
                index++;

                m_itemGroups.Add(pair);

                // If the column already has more than i items, the first item goes in at index i
                // and pushes those above it up by one. Otherwise it is appended, which can leave
                // it lower than i. For example, group 3 sent to a column holding two items lands
                // at index 2.
                if (m_stacks[stack1].Count > i)
                {
                    m_stacks[stack1].Insert(i, pair[0]);
                }
                else
                {
                    m_stacks[stack1].Add(pair[0]);
                }
                // The partner goes 0 to 4 indices above i in its own column, or at the end if that
                // column is shorter. At the time of insertion it therefore sits at or above the
                // first item's target index; later insertions can still shift both.
                int dist = Random.Range(0, m_stackCount);
                int insertIndex2 = i + dist;
                if (m_stacks[s2].Count > insertIndex2)
                {
                    m_stacks[s2].Insert(insertIndex2, pair[1]);
                }
                else
                {
                    m_stacks[s2].Add(pair[1]);
                }
                k++;
                i++;
            }
            // The empty list assigned here is replaced by the out parameter. BuildFakeItems
            // returns 5 * (m_fakeCount + 4) decoys, and column k owns the contiguous slice
            // starting at k * (m_fakeCount + 4).
            List<HO_Element> fakeItems = new List<HO_Element>();
            BuildFakeItems(out fakeItems, m_stackCount * (m_fakeCount + m_itemsOnScreenCount), m_itemScale, false);

            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_fakeCount; i++)
                {
                    // Unity's integer Random.Range excludes its maximum, so a mixed-in decoy goes
                    // below the column's current last element and is never appended; on an empty
                    // column the index is 0. With m_fakeCount 2, column 1 mixes in fakeItems[6]
                    // and [7] here and appends [8] to [11] below.
                    int insertIndex2 = Random.Range(0, m_stacks[k].Count);
                    m_stacks[k].Insert(insertIndex2, fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
                for (i = m_fakeCount; i < m_fakeCount + m_itemsOnScreenCount; i++)
                {
                    // These four decoys always end a column, above every group item and above
                    // every mixed-in decoy.
                    m_stacks[k].Add(fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
            }
            for (k = 0; k < m_stackCount; k++)
            {
                // Layout runs only after all insertions, because each insertion shifts indices.
                // Column 2, index 3 lands at (-5 + 5, -3 + 6) = (0, 3), keeping the z set when the
                // element was created.
                for (i = 0; i < m_stacks[k].Count; i++)
                {
                    m_stacks[k][i].transform.localPosition = m_fieldCorner + new Vector3(k * m_stackInterval, i * m_itemInterval, m_stacks[k][i].transform.localPosition.z);
                }
            }
        }
        /// <summary>
        /// Same flow as GenerateStackPair, but each group is a triple spread over three distinct
        /// columns chosen with m_randomPatern.
        /// </summary>
        void GenerateStackTripple(float startZ = 0f)
        {
            HO_Element[] tripple;
            int index = 0;
            int index1;
            int index2;
            int k = 0;
            int i = 0;
            while (k < m_currentModel.PairCount * m_overFullFactor)
            {
                index1 = Random.Range(0, m_stackCount);
                // index3 first holds the pattern row and is then overwritten with the third
                // column. index2 must read the row before that overwrite; swapping the two lines
                // would index m_randomPatern with a column number.
                int index3 = Random.Range(0, 6);
                index2 = (index1 + m_randomPatern[index3, 1]) % m_stackCount;
                index3 = (index1 + m_randomPatern[index3, 2]) % m_stackCount;
                tripple = CreateTripple(index, startZ);
                index++;

                m_itemGroups.Add(tripple);

                // The first item uses the group number as its target index, as in the pair
                // generator.
                if (m_stacks[index1].Count > i)
                {
                    m_stacks[index1].Insert(i, tripple[0]);
                }
                else
                {
                    m_stacks[index1].Add(tripple[0]);
                }
                // The second and third items each draw their own 0 to 4 offset above i, so they
                // can end at different heights in their columns.
                int dist = Random.Range(0, m_stackCount);
                int insertIndex = i + dist;
                if (m_stacks[index2].Count > insertIndex)
                {
                    m_stacks[index2].Insert(insertIndex, tripple[1]);
                }
                else
                {
                    m_stacks[index2].Add(tripple[1]);
                }
                dist = Random.Range(0, m_stackCount);
                insertIndex = i + dist;
                if (m_stacks[index3].Count > insertIndex)
                {
                    m_stacks[index3].Insert(insertIndex, tripple[2]);
                }
                else
                {
                    m_stacks[index3].Add(tripple[2]);
                }
                k++;
                i++;
            }
            List<HO_Element> fakeItems = new List<HO_Element>();
            // Decoys are built only after all groups exist, so they draw from sprites no group
            // took.
            BuildFakeItems(out fakeItems, m_stackCount * (m_fakeCount + m_itemsOnScreenCount), m_itemScale, false);

            int insertIndex2;
            // Same decoy mixing as the pair generator: m_fakeCount random inserts below the last
            // element, then four appended.
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_fakeCount; i++)
                {
                    insertIndex2 = Random.Range(0, m_stacks[k].Count);
                    m_stacks[k].Insert(insertIndex2, fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
                for (i = m_fakeCount; i < m_fakeCount + m_itemsOnScreenCount; i++)
                {
                    m_stacks[k].Add(fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
            }
            // Same grid layout as the pair generator: x from the column, y from the final list
            // index.
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_stacks[k].Count; i++)
                {
                    m_stacks[k][i].transform.localPosition = m_fieldCorner + new Vector3(k * m_stackInterval, i * m_itemInterval, m_stacks[k][i].transform.localPosition.z);
                }
            }
        }
        /// <summary>
        /// Alternates triples and pairs, starting with a triple. With PairCount 5 the groups are
        /// triple, pair, triple, pair, triple. One index counter feeds both kinds, so KeyPair
        /// values run 0 to 4 without gaps.
        /// </summary>
        void GenerateStackTripplespairs(float startZ = 0f)
        {
            HO_Element[] tripple;
            int index = 0;
            int index1;
            int index2;
            int k = 0;
            int i = 0;
            // True means the next group is a triple; flipped after every group.
            bool bb = true;
            while (k < m_currentModel.PairCount * m_overFullFactor)
            {
                if (bb)
                {
                    index1 = Random.Range(0, m_stackCount);

                    // As in GenerateStackTripple, index3 is the pattern row until the next line
                    // turns it into the third column.
                    int index3 = Random.Range(0, 6);
                    index2 = (index1 + m_randomPatern[index3, 1]) % m_stackCount;
                    index3 = (index1 + m_randomPatern[index3, 2]) % m_stackCount;

                    tripple = CreateTripple(index, startZ);
                    index++;

                    m_itemGroups.Add(tripple);

                    if (m_stacks[index1].Count > i)
                    {
                        m_stacks[index1].Insert(i, tripple[0]);
                    }
                    else
                    {
                        m_stacks[index1].Add(tripple[0]);
                    }
                    int dist = Random.Range(0, m_stackCount);
                    int insertIndex = i + dist;
                    if (m_stacks[index2].Count > insertIndex)
                    {
                        m_stacks[index2].Insert(insertIndex, tripple[1]);
                    }
                    else
                    {
                        m_stacks[index2].Add(tripple[1]);
                    }
                    dist = Random.Range(0, m_stackCount);
                    insertIndex = i + dist;
                    if (m_stacks[index3].Count > insertIndex)
                    {
                        m_stacks[index3].Insert(insertIndex, tripple[2]);
                    }
                    else
                    {
                        m_stacks[index3].Add(tripple[2]);
                    }
                }
                else
                {
                    // The pair branch chooses two distinct columns with a 1 to 4 offset, as
                    // GenerateStackPair does.
                    index1 = Random.Range(0, m_stackCount);
                    int stack2 = Random.Range(1, m_stackCount);
                    index2 = (index1 + stack2) % m_stackCount;
                    HO_Element[] pair;
                    pair = CreatePair(index, startZ);
                    index++;

                    m_itemGroups.Add(pair);

                    // The pair's first item uses the shared group number i as its target index, so
                    // pairs and triples compete for the same heights.
                    if (m_stacks[index1].Count > i)
                    {
                        m_stacks[index1].Insert(i, pair[0]);
                    }
                    else
                    {
                        m_stacks[index1].Add(pair[0]);
                    }
                    int dist = Random.Range(0, m_stackCount);
                    int insertIndex2 = i + dist;
                    if (m_stacks[index2].Count > insertIndex2)
                    {
                        m_stacks[index2].Insert(insertIndex2, pair[1]);
                    }
                    else
                    {
                        m_stacks[index2].Add(pair[1]);
                    }
                }

                // Toggled after each group, whichever branch ran, so the pattern never repeats a
                // kind twice in a row.
                bb = !bb;
                k++;
                i++;
            }
            List<HO_Element> fakeItems = new List<HO_Element>();
            // Decoys draw from what is left after both triples and pairs have taken their sprites.
            BuildFakeItems(out fakeItems, m_stackCount * (m_fakeCount + m_itemsOnScreenCount), m_itemScale, false);

            int insertIndex3;
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_fakeCount; i++)
                {
                    insertIndex3 = Random.Range(0, m_stacks[k].Count);
                    m_stacks[k].Insert(insertIndex3, fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
                for (i = m_fakeCount; i < m_fakeCount + m_itemsOnScreenCount; i++)
                {
                    m_stacks[k].Add(fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
            }
            // Same grid layout as the other generators; z is whatever CreateItem or BuildFakeItems
            // set.
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_stacks[k].Count; i++)
                {
                    m_stacks[k][i].transform.localPosition = m_fieldCorner + new Vector3(k * m_stackInterval, i * m_itemInterval, m_stacks[k][i].transform.localPosition.z);
                }
            }
        }

        /// <summary>
        /// Same placement as GenerateStackPair, but groups come from CreatePairColor and decoys
        /// from BuildFakeColorItems. Both consume whole blocks of three sprites, so the list stays
        /// aligned to block boundaries.
        /// </summary>
        void GenerateStackColorPair(float startZ = 0f)
        {
            HO_Element[] pair;
            int index = 0;
            int k = 0;
            int i = 0;

            while (k < m_currentModel.PairCount * m_overFullFactor)
            {
                int stack1 = Random.Range(0, m_stackCount);
                int stack2 = Random.Range(1, m_stackCount);
                int s2 = (stack1 + stack2) % m_stackCount;
                // Consumes one block of three, of which the pair shows the first two sprites.
                pair = CreatePairColor(index, startZ);
                index++;

                m_itemGroups.Add(pair);

                if (m_stacks[stack1].Count > i)
                {
                    m_stacks[stack1].Insert(i, pair[0]);
                }
                else
                {
                    m_stacks[stack1].Add(pair[0]);
                }
                int dist = Random.Range(0, m_stackCount);
                int insertIndex2 = i + dist;
                if (m_stacks[s2].Count > insertIndex2)
                {
                    m_stacks[s2].Insert(insertIndex2, pair[1]);
                }
                else
                {
                    m_stacks[s2].Add(pair[1]);
                }
                k++;
                i++;
            }
            List<HO_Element> fakeItems = new List<HO_Element>();
            // Each decoy removes a block of three, so this call needs 3 * 5 * (m_fakeCount + 4)
            // remaining entries.
            BuildFakeColorItems(out fakeItems, m_stackCount * (m_fakeCount + m_itemsOnScreenCount), m_itemScale, false);

            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_fakeCount; i++)
                {
                    int insertIndex2 = Random.Range(0, m_stacks[k].Count);
                    m_stacks[k].Insert(insertIndex2, fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
                for (i = m_fakeCount; i < m_fakeCount + m_itemsOnScreenCount; i++)
                {
                    m_stacks[k].Add(fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
            }
            // Same grid layout: column picks x, final list index picks y.
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_stacks[k].Count; i++)
                {
                    m_stacks[k][i].transform.localPosition = m_fieldCorner + new Vector3(k * m_stackInterval, i * m_itemInterval, m_stacks[k][i].transform.localPosition.z);
                }
            }
        }
        /// <summary>
        /// Triple placement as in GenerateStackTripple, with each item showing a different sprite
        /// from one block of three.
        /// </summary>
        void GenerateStackColorTripple(float startZ = 0f)
        {
            HO_Element[] tripple;
            int index = 0;
            int index1;
            int index2;
            int k = 0;
            int i = 0;
            while (k < m_currentModel.PairCount * m_overFullFactor)
            {
                index1 = Random.Range(0, m_stackCount);

                int index3 = Random.Range(0, 6);
                index2 = (index1 + m_randomPatern[index3, 1]) % m_stackCount;
                index3 = (index1 + m_randomPatern[index3, 2]) % m_stackCount;

                // All three sprites of the block are used, one per item.
                tripple = CreateTrippleColor(index, startZ);
                index++;

                m_itemGroups.Add(tripple);

                if (m_stacks[index1].Count > i)
                {
                    m_stacks[index1].Insert(i, tripple[0]);
                }
                else
                {
                    m_stacks[index1].Add(tripple[0]);
                }
                int dist = Random.Range(0, m_stackCount);
                int insertIndex = i + dist;
                if (m_stacks[index2].Count > insertIndex)
                {
                    m_stacks[index2].Insert(insertIndex, tripple[1]);
                }
                else
                {
                    m_stacks[index2].Add(tripple[1]);
                }
                dist = Random.Range(0, m_stackCount);
                insertIndex = i + dist;
                if (m_stacks[index3].Count > insertIndex)
                {
                    m_stacks[index3].Insert(insertIndex, tripple[2]);
                }
                else
                {
                    m_stacks[index3].Add(tripple[2]);
                }
                k++;
                i++;
            }
            List<HO_Element> fakeItems = new List<HO_Element>();
            // Decoys are taken from the blocks left after all triples, one block each.
            BuildFakeColorItems(out fakeItems, m_stackCount * (m_fakeCount + m_itemsOnScreenCount), m_itemScale, false);

            int insertIndex2;
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_fakeCount; i++)
                {
                    insertIndex2 = Random.Range(0, m_stacks[k].Count);
                    m_stacks[k].Insert(insertIndex2, fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
                for (i = m_fakeCount; i < m_fakeCount + m_itemsOnScreenCount; i++)
                {
                    m_stacks[k].Add(fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
            }
            // Same grid layout as the other generators.
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_stacks[k].Count; i++)
                {
                    m_stacks[k][i].transform.localPosition = m_fieldCorner + new Vector3(k * m_stackInterval, i * m_itemInterval, m_stacks[k][i].transform.localPosition.z);
                }
            }
        }
        /// <summary>
        /// Alternating triple and pair groups as in GenerateStackTripplespairs, built from blocks
        /// of three sprites.
        /// </summary>
        void GenerateStackColorTripplespairs(float startZ = 0f)
        {
            HO_Element[] tripple;
            int index = 0;
            int index1;
            int index2;
            int k = 0;
            int i = 0;
            bool bb = true;
            while (k < m_currentModel.PairCount * m_overFullFactor)
            {
                if (bb)
                {
                    index1 = Random.Range(0, m_stackCount);

                    int index3 = Random.Range(0, 6);
                    index2 = (index1 + m_randomPatern[index3, 1]) % m_stackCount;
                    index3 = (index1 + m_randomPatern[index3, 2]) % m_stackCount;

                    // A triple consumes a whole block and uses all three sprites.
                    tripple = CreateTrippleColor(index, startZ);
                    index++;

                    m_itemGroups.Add(tripple);

                    if (m_stacks[index1].Count > i)
                    {
                        m_stacks[index1].Insert(i, tripple[0]);
                    }
                    else
                    {
                        m_stacks[index1].Add(tripple[0]);
                    }
                    int dist = Random.Range(0, m_stackCount);
                    int insertIndex = i + dist;
                    if (m_stacks[index2].Count > insertIndex)
                    {
                        m_stacks[index2].Insert(insertIndex, tripple[1]);
                    }
                    else
                    {
                        m_stacks[index2].Add(tripple[1]);
                    }
                    dist = Random.Range(0, m_stackCount);
                    insertIndex = i + dist;
                    if (m_stacks[index3].Count > insertIndex)
                    {
                        m_stacks[index3].Insert(insertIndex, tripple[2]);
                    }
                    else
                    {
                        m_stacks[index3].Add(tripple[2]);
                    }
                }
                else
                {
                    index1 = Random.Range(0, m_stackCount);
                    int stack2 = Random.Range(1, m_stackCount);
                    index2 = (index1 + stack2) % m_stackCount;
                    HO_Element[] pair;
                    // A pair also consumes a whole block of three but shows only its first two
                    // sprites.
                    pair = CreatePairColor(index, startZ);
                    index++;

                    m_itemGroups.Add(pair);

                    if (m_stacks[index1].Count > i)
                    {
                        m_stacks[index1].Insert(i, pair[0]);
                    }
                    else
                    {
                        m_stacks[index1].Add(pair[0]);
                    }
                    int dist = Random.Range(0, m_stackCount);
                    int insertIndex2 = i + dist;
                    if (m_stacks[index2].Count > insertIndex2)
                    {
                        m_stacks[index2].Insert(insertIndex2, pair[1]);
                    }
                    else
                    {
                        m_stacks[index2].Add(pair[1]);
                    }
                }

                bb = !bb;
                k++;
                i++;
            }
            List<HO_Element> fakeItems = new List<HO_Element>();
            // Decoys from the remaining blocks of three.
            BuildFakeColorItems(out fakeItems, m_stackCount * (m_fakeCount + m_itemsOnScreenCount), m_itemScale, false);

            int insertIndex3;
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_fakeCount; i++)
                {
                    insertIndex3 = Random.Range(0, m_stacks[k].Count);
                    m_stacks[k].Insert(insertIndex3, fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
                for (i = m_fakeCount; i < m_fakeCount + m_itemsOnScreenCount; i++)
                {
                    m_stacks[k].Add(fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
            }
            // Same grid layout as the other generators.
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_stacks[k].Count; i++)
                {
                    m_stacks[k][i].transform.localPosition = m_fieldCorner + new Vector3(k * m_stackInterval, i * m_itemInterval, m_stacks[k][i].transform.localPosition.z);
                }
            }
        }

        /// <summary>
        /// Pair placement as in GenerateStackPair, with groups from CreateHalves and decoys from
        /// BuildFakeHalvesItems. The layout differs from the other generators: each element is
        /// shifted so the centre of its sprite mesh, not its pivot, sits on the grid slot.
        /// </summary>
        void GenerateStackHalves(float startZ = 0f)
        {
            HO_Element[] halves;
            int index = 0;
            int k = 0;
            int i = 0;
            while (k < m_currentModel.PairCount * m_overFullFactor)
            {
                int stack1 = Random.Range(0, m_stackCount);
                int stack2 = Random.Range(1, m_stackCount);
                int s2 = (stack1 + stack2) % m_stackCount;
                // Takes one block of two sprites, one per item.
                halves = CreateHalves(index, startZ);
                index++;

                m_itemGroups.Add(halves);

                if (m_stacks[stack1].Count > i)
                {
                    m_stacks[stack1].Insert(i, halves[0]);
                }
                else
                {
                    m_stacks[stack1].Add(halves[0]);
                }
                int dist = Random.Range(0, m_stackCount);
                int insertIndex2 = i + dist;
                if (m_stacks[s2].Count > insertIndex2)
                {
                    m_stacks[s2].Insert(insertIndex2, halves[1]);
                }
                else
                {
                    m_stacks[s2].Add(halves[1]);
                }
                k++;
                i++;
            }

            Vector3 temp;
            float minX;
            float maxX;
            float minY;
            float maxY;
            List<HO_Element> fakeItems = new List<HO_Element>();
            // Each decoy removes a block of two, so this needs 2 * 5 * (m_fakeCount + 4) remaining
            // entries.
            BuildFakeHalvesItems(out fakeItems, m_stackCount * (m_fakeCount + m_itemsOnScreenCount), m_itemScale, false);

            // Same decoy mixing as the other generators.
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_fakeCount; i++)
                {
                    int insertIndex = Random.Range(0, m_stacks[k].Count);
                    m_stacks[k].Insert(insertIndex, fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
                for (i = m_fakeCount; i < m_fakeCount + m_itemsOnScreenCount; i++)
                {
                    m_stacks[k].Add(fakeItems[k * (m_fakeCount + m_itemsOnScreenCount) + i]);
                }
            }
            for (k = 0; k < m_stackCount; k++)
            {
                for (i = 0; i < m_stacks[k].Count; i++)
                {
                    // The bounds are reset for every element, because each element's sprite has
                    // its own mesh.
                    minX = float.MaxValue;
                    maxX = float.MinValue;
                    minY = float.MaxValue;
                    maxY = float.MinValue;
                    // Sprite.vertices are in the sprite's local units relative to its pivot. This
                    // loop finds their bounding box.
                    foreach (Vector2 vector in m_stacks[k][i].SpriteRenderer.sprite.vertices)
                    {
                        if (vector.x > maxX)
                        {
                            maxX = vector.x;
                        }
                        if (vector.x < minX)
                        {
                            minX = vector.x;
                        }
                        if (vector.y > maxY)
                        {
                            maxY = vector.y;
                        }
                        if (vector.y < minY)
                        {
                            minY = vector.y;
                        }
                    }
                    // The centre of the bounds is scaled by m_defaultScale. For x from 0.2 to 1.0
                    // the centre is 0.6; with m_defaultScale.x of 0.5 the shift is 0.3. The z
                    // component is 0, so depth is untouched.
                    temp = new Vector3(((maxX - minX) / 2 + minX) * m_defaultScale.x, ((maxY - minY) / 2 + minY) * m_defaultScale.y, 0);
                    // Subtracting the shift moves the mesh centre onto the slot. A centre of 0.3
                    // to the right of the pivot moves the element 0.3 to the left.
                    m_stacks[k][i].transform.localPosition = m_fieldCorner + new Vector3(k * m_stackInterval, i * m_itemInterval, m_stacks[k][i].transform.localPosition.z) - temp;
                }
            }
        }

        /// <summary>
        /// Creates count decoys, each from a different sprite that is removed from the list. They
        /// are named "Trash (n)" and get z = n * StepZ, which is independent of the startZ used for
        /// groups. Every caller passes isRotate false, so decoys are not rotated.
        /// </summary>
        void BuildFakeItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            HO_Element item;
            Sprite sprite = null;
            bool isBW = false;
            fakeList = new List<HO_Element>();

            for (int index = 0; index < count; index++)
            {
                // A random pick followed by removal means no decoy repeats a sprite, and none
                // repeats a sprite a group already took.
                sprite = m_sprites[Random.Range(0, m_sprites.Count)];
                m_sprites.Remove(sprite);
                // The prefab must carry an HO_Element component; otherwise GetComponent yields
                // null and Initialize throws.
                item = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                item.Initialize(sprite, ElementType.HoElement);
                item.transform.localScale = scale;
                item.name = string.Format("Trash ({0})", index);
                float rotationAngle = 0f;

                if (m_isBlackWhite && isBW)
                {
                    item.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
                }
                if (m_isBigsmall)
                {
                    if (isBW)
                    {
                        item.transform.localScale = scale * 1.2f;
                    }
                    else
                    {
                        item.transform.localScale = scale * 0.8f;
                    }
                }

                if (isRotate)
                {
                    rotationAngle = Random.Range(0, 360);
                }
                // Decoy n is placed at depth n * StepZ, so 30 decoys span 0 to 29 * StepZ. The
                // generators later overwrite only x and y.
                item.transform.localPosition = new Vector3(0f, 0f, index * StepZ);
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotationAngle));

                fakeList.Add(item);
            }
        }
        /// <summary>
        /// Picks a random block of three, shows its first sprite and removes all three, keeping the
        /// list aligned to blocks. For example, Count 12 allows a block from 0 to 3; block 2 shows
        /// entry [6] and removes [6] to [8]. Unlike BuildFakeItems, Initialize also receives
        /// m_itemsAreaShape.
        /// </summary>
        void BuildFakeColorItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            HO_Element item;
            Sprite sprite = null;
            fakeList = new List<HO_Element>();
            int i = 0;
            for (int index = 0; index < count; index++)
            {
                i = Random.Range(0, m_sprites.Count / 3);
                sprite = m_sprites[i * 3];
                m_sprites.RemoveRange(i * 3, 3);
                item = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                item.Initialize(sprite, ElementType.HoElement, BoxType.none, false, false, m_itemsAreaShape);
                item.transform.localScale = scale;
                item.name = string.Format("Trash ({0})", index);
                float rotationAngle = 0f;
                if (isRotate)
                {
                    rotationAngle = Random.Range(0, 360);
                }
                item.transform.localPosition = new Vector3(0f, 0f, index * StepZ);
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotationAngle));

                fakeList.Add(item);
            }
        }
        /// <summary>
        /// Same as BuildFakeColorItems but with blocks of two. Block 3 shows entry [6] and removes
        /// [6] and [7].
        /// </summary>
        void BuildFakeHalvesItems(out List<HO_Element> fakeList, int count, Vector3 scale, bool isRotate = true)
        {
            HO_Element item;
            Sprite sprite = null;
            fakeList = new List<HO_Element>();
            int i = 0;
            for (int index = 0; index < count; index++)
            {
                i = Random.Range(0, m_sprites.Count / 2);
                sprite = m_sprites[i * 2];
                m_sprites.RemoveRange(i * 2, 2);
                item = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
                item.Initialize(sprite, ElementType.HoElement, BoxType.none, false, false, m_itemsAreaShape);
                item.transform.localScale = scale;
                item.name = string.Format("Trash ({0})", index);
                float rotationAngle = 0f;
                if (isRotate)
                {
                    rotationAngle = Random.Range(0, 360);
                }
                item.transform.localPosition = new Vector3(0f, 0f, index * StepZ);
                item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotationAngle));

                fakeList.Add(item);
            }
        }

        /// <summary>
        /// Both items of the pair show the same randomly chosen sprite. Both are flagged IsBlocked,
        /// and both share the caller's key index as KeyPair. Their names end in -0 and -1, which
        /// gives each item's slot in the group.
        /// </summary>
        HO_Element[] CreatePair(int keyindex, float startZ)
        {
            HO_Element item1 = null;
            HO_Element item2 = null;
            int c = 0;
            c = Random.Range(0, m_sprites.Count);
            // The second item is half a StepZ deeper than the first, within the group's own layer
            // from CreateItem.
            item1 = CreateItem(m_sprites[c], item1, ElementType.HoElement, m_itemScale, startZ, false, m_currentModel.IsBlackWhite);
            item2 = CreateItem(m_sprites[c], item2, ElementType.HoElement, m_itemScale, startZ + StepZ / 2, false, false);
            // Removal comes after both CreateItem calls, because both read m_sprites[c]; removing
            // first would shift the list under that index.
            m_sprites.RemoveAt(c);
            item1.IsBlocked = true;
            item1.KeyPair = keyindex;
            item1.name = string.Format("Item ({0}-0)", keyindex);
            item2.IsBlocked = true;
            item2.KeyPair = keyindex;
            item2.name = string.Format("Item ({0}-1)", keyindex);
            // Only the first item gets the BW material, so in black-white levels the two items of
            // a pair differ in look.
            if (m_isBlackWhite)
            {
                item1.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
            }

            return new HO_Element[] { item1, item2 };
        }
        /// <summary>
        /// All three items show one sprite, which is removed once they exist. The second and third
        /// sit StepZ/2 and StepZ * 2/3 deeper than the first. No BW material is applied here, even
        /// in black-white levels.
        /// </summary>
        HO_Element[] CreateTripple(int keyindex, float startZ)
        {
            HO_Element item1 = null;
            HO_Element item2 = null;
            HO_Element item3 = null;
            int c = 0;
            c = Random.Range(0, m_sprites.Count);
            item1 = CreateItem(m_sprites[c], item1, ElementType.HoElement, m_itemScale, startZ, false, m_currentModel.IsBlackWhite);
            item2 = CreateItem(m_sprites[c], item2, ElementType.HoElement, m_itemScale, startZ + StepZ / 2, false, false);
            item3 = CreateItem(m_sprites[c], item3, ElementType.HoElement, m_itemScale, startZ + StepZ * 2 / 3, false, false);
            m_sprites.RemoveAt(c);
            item1.IsBlocked = true;
            item1.KeyPair = keyindex;
            item1.name = string.Format("Item ({0}-0)", keyindex);
            item2.IsBlocked = true;
            item2.KeyPair = keyindex;
            item2.name = string.Format("Item ({0}-1)", keyindex);
            item3.IsBlocked = true;
            item3.KeyPair = keyindex;
            item3.name = string.Format("Item ({0}-2)", keyindex);

            return new HO_Element[] { item1, item2, item3 };
        }

        /// <summary>
        /// Picks a random block of three consecutive sprites and gives the first two to the pair.
        /// For example, block 1 of a 9-entry list uses [3] and [4], and [5] is discarded with them.
        /// </summary>
        HO_Element[] CreatePairColor(int keyindex, float startZ)
        {
            HO_Element item1 = null;
            HO_Element item2 = null;
            int c = 0;
            c = Random.Range(0, m_sprites.Count / 3);
            item1 = CreateItem(m_sprites[c * 3], item1, ElementType.HoElement, m_itemScale, startZ, false, m_currentModel.IsBlackWhite);
            item2 = CreateItem(m_sprites[c * 3 + 1], item2, ElementType.HoElement, m_itemScale, startZ + StepZ / 2, false, false);
            // Removing the whole block, not just the two sprites used, keeps the remaining list
            // aligned to blocks of three.
            m_sprites.RemoveRange(c * 3, 3);
            item1.IsBlocked = true;
            item1.KeyPair = keyindex;
            item1.name = string.Format("Item ({0}-0)", keyindex);
            item2.IsBlocked = true;
            item2.KeyPair = keyindex;
            item2.name = string.Format("Item ({0}-1)", keyindex);
            // As in CreatePair, only the first item gets the BW material.
            if (m_isBlackWhite)
            {
                item1.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
            }

            return new HO_Element[] { item1, item2 };
        }
        /// <summary>
        /// Uses all three sprites of a random block, one per item, at depths StepZ/3 and StepZ *
        /// 2/3 past the first. As in CreateTripple, no BW material is applied.
        /// </summary>
        HO_Element[] CreateTrippleColor(int keyindex, float startZ)
        {
            HO_Element item1 = null;
            HO_Element item2 = null;
            HO_Element item3 = null;
            int c = 0;
            c = Random.Range(0, m_sprites.Count / 3);
            item1 = CreateItem(m_sprites[c * 3], item1, ElementType.HoElement, m_itemScale, startZ, false, false);
            item2 = CreateItem(m_sprites[c * 3 + 1], item2, ElementType.HoElement, m_itemScale, startZ + StepZ / 3, false, false);
            item3 = CreateItem(m_sprites[c * 3 + 2], item3, ElementType.HoElement, m_itemScale, startZ + StepZ * 2 / 3, false, false);
            // Removal follows the three CreateItem calls that read entries c * 3 to c * 3 + 2.
            m_sprites.RemoveRange(c * 3, 3);
            item1.IsBlocked = true;
            item1.KeyPair = keyindex;
            item1.name = string.Format("Item ({0}-0)", keyindex);
            item2.IsBlocked = true;
            item2.KeyPair = keyindex;
            item2.name = string.Format("Item ({0}-1)", keyindex);
            item3.IsBlocked = true;
            item3.KeyPair = keyindex;
            item3.name = string.Format("Item ({0}-2)", keyindex);

            return new HO_Element[] { item1, item2, item3 };
        }

        /// <summary>
        /// Picks a random block of two consecutive sprites and gives one to each item. For example,
        /// block 2 uses [4] and [5], then removes both, keeping the list aligned to pairs.
        /// </summary>
        HO_Element[] CreateHalves(int keyindex, float startZ)
        {
            HO_Element item1 = null;
            HO_Element item2 = null;
            int c = 0;
            c = Random.Range(0, m_sprites.Count / 2);
            item1 = CreateItem(m_sprites[c * 2], item1, ElementType.HoElement, m_itemScale, startZ, false, m_currentModel.IsBlackWhite);
            item2 = CreateItem(m_sprites[c * 2 + 1], item2, ElementType.HoElement, m_itemScale, startZ + StepZ / 2, false, false);
            m_sprites.RemoveRange(c * 2, 2);
            item1.IsBlocked = true;
            item1.KeyPair = keyindex;
            item1.name = string.Format("Item ({0}-0)", keyindex);
            item2.IsBlocked = true;
            item2.KeyPair = keyindex;
            item2.name = string.Format("Item ({0}-1)", keyindex);
            // Only the first item gets the BW material, as in CreatePair.
            if (m_isBlackWhite)
            {
                item1.SetShader(Singleton<ApplicationContainer>.Instance.UIController.BWMaterial);
            }

            return new HO_Element[] { item1, item2 };
        }

        /// <summary>
        /// Instantiates the prefab under m_itemsParent, initializes it with the sprite and type,
        /// and applies the scale. It places the item at depth startZ plus one StepZ for each group
        /// already stored. Every caller passes randomizeRatation false, so group items keep
        /// rotation 0.
        /// </summary>
        HO_Element CreateItem(Sprite sprite, LevelItem prevItem, ElementType type, Vector3 scale, float startZ, bool randomizeRatation, bool BWFlag)
        {
            HO_Element item = GameObject.Instantiate(m_itemPrefab, m_itemsParent).GetComponent<HO_Element>();
            item.Initialize(sprite, type);
            item.transform.localScale = scale;
            float rotationAngle = 0f;
            if (randomizeRatation)
            {
                rotationAngle = Random.Range(0, 360);
            }
            // This is called before the group is added to m_itemGroups, so every group gets
            // its own StepZ layer. For example, the fourth group (Count 3) starts at startZ + 3 *
            // StepZ.
            item.transform.localPosition = new Vector3(0f, 0f, startZ + StepZ * m_itemGroups.Count);
            item.transform.rotation = Quaternion.Euler(new Vector3(0, 0, rotationAngle));

            return item;
        }
    }
}
