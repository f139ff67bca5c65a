/*
 * Builds the object layout for a hidden-object level: a subclass first calls Build to store the
 * level model, prefabs, parent transform and play-area rectangles, then SetUpField to fix which
 * rectangles are active and their vertical span. The random-position helpers draw a y inside that
 * span and an x from whichever active rectangle covers that y, with extra checks that push grouped
 * items apart. BuildAdditionalObjects then adds crystals beside item groups, bombs inside the
 * screen bounds and leaves on a coarse screen grid. Depth is laid out in multiples of StepZ, and
 * the used-depth list, bomb list and leaves lists persist between calls.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.Core.Level.HO;
using Assets.Scripts.System.Application;
using System;
using DG.Tweening;

namespace Assets.Scripts.Core.Level.Builders
{
    public abstract class LevelHOBuilder
    {
        /// <summary>
        /// Depth step between stacked objects; positions move further into negative z as an index
        /// grows, so index 4 sits at -2.
        /// </summary>
        protected float m_stepZ = -0.5f;

        protected LevelModel m_currentModel;
        protected List<Sprite> m_sprites;
        /// <summary>
        /// Every depth handed out by RandomZ is kept here and never removed, so later calls can't
        /// repeat a value.
        /// </summary>
        protected List<float> m_usedZdepth = new List<float>();
        protected Vector3 m_defaultScale = new Vector3(0.7f, 0.7f, 1);
        protected Queue<int> m_rectangleIndexes = new Queue<int>();

        protected Func<Sprite> m_getCristal;
        protected List<HO_Element[]> m_itemGroups;
        protected GameObject m_itemPrefab;
        protected GameObject m_commonPrefab;
        protected GameObject m_leavesPrefab;
        protected Transform m_itemsParent;
        protected Vector3 m_itemScale = Vector3.one;
        protected Sprite m_bombSprite;

        protected List<LevelItem> m_bombsList;
        protected List<LeavesHO> m_leavesList;
        protected List<CellLeaves> m_leavesPositions;
        protected int m_leavesShift;
        /// <summary>
        /// Minimum planar distance, in local units, that the pair and triple checks try to keep
        /// between items of one group.
        /// </summary>
        private float ITEM_MAEN_RADIUS = 2;
        private protected List<LevelController.AreaRect> m_itemsAreaShape;

        /// <summary>
        /// Vertical span covering every active area rectangle; it is filled in by SetUpField and
        /// stays 0 until then.
        /// </summary>
        float m_Ymin, m_Ymax;

        public float StepZ { get { return m_stepZ; } }
        public Vector3 ItemScale { get { return m_itemScale; } }
        public float TopZ { get; protected set; }

        /// <summary>
        /// Only stores references and builds no objects; it must run before SetUpField or any
        /// builder method, since they all read these fields. The two ref lists are kept by
        /// reference, so leaves and cells added later are visible to the caller.
        /// </summary>
        private protected void Build(LevelModel levelModel, ICollection<Sprite> spriteList, GameObject itemPrefab, Transform parent, Func<Sprite> getCristal, GameObject commonPrefab, GameObject leavesPrefab, Sprite bombSprite, ref List<LeavesHO> leavesList, ref List<CellLeaves> leavesPositions, List<LevelController.AreaRect> areas)
        {
            m_currentModel = levelModel;
            this.m_sprites = new List<Sprite>(spriteList);
            m_getCristal = getCristal;
            m_itemPrefab = itemPrefab;
            m_itemsParent = parent;
            m_commonPrefab = commonPrefab;
            m_leavesPrefab = leavesPrefab;
            m_bombSprite = bombSprite;
            m_leavesList = leavesList;
            m_leavesPositions = leavesPositions;
            m_itemsAreaShape = areas;
        }

        /// <summary>
        /// Constract addition objects for level
        /// </summary>
        /// <param name="instantsCount"> Count of items already placed on the level </param>
        protected void BuildAdditionalObjects(int instantsCount, bool isHeap = false)
        {
            // BuildCristal indexes m_itemGroups from its end, so the subclass must have filled the
            // groups before this call.
            BuildCristal(m_currentModel.CristalCount, m_commonPrefab, m_itemsParent);

            // Example: FakeCount 10 and instantsCount 20 give bomb depths drawn between -5 and
            // -15, inside the depth band of the already placed items.
            if (m_currentModel.CountOfBombs > 0)
                BuildBombs(m_bombSprite, m_commonPrefab, m_itemsParent, ElementType.Bomb, m_currentModel.CountOfBombs,
                    m_currentModel.FakeCount * StepZ, (m_currentModel.FakeCount + instantsCount) * StepZ, false, new Vector3(0.7f, 0.7f));

            // With the same numbers, leaves start at (10 + 20 + 5) * -0.5 = -17.5, five steps past
            // the last item depth, and each leaf cell goes a further step along.
            if (m_currentModel.CountOfLeaves > 0)
            {
                var scale = Vector3.one * Singleton<ApplicationContainer>.Instance.GlobalConst.LEAVES_SCALE_FACTOR;
                // Exact float comparison; only an aspect ratio stored as exactly 4f/3 triggers the
                // 0.7 shrink.
                if (Singleton<ApplicationContainer>.Instance.AspectRatio == 4f / 3)
                {
                    scale *= 0.7f;
                }
                BuildLeaves(m_leavesPrefab, m_itemsParent, m_currentModel.CountOfLeaves,
                    (m_currentModel.FakeCount + instantsCount + 5) * StepZ,
                    scale
                );
            }
        }


        /// <summary>
        /// setup field area
        /// </summary>
        protected void SetUpField(bool hasBoottomField = false)
        {
            // A bottom field removes the lowest row of the leaves grid and disables area 2, so at
            // least three area rectangles are required.
            m_leavesShift = hasBoottomField ? 1 : 0;
            m_itemsAreaShape[2].OptianalDisabled = hasBoottomField;

            // Starts from the extreme float values so the first active rectangle sets both bounds;
            // if every area is disabled the bounds stay inverted.
            m_Ymin = float.MaxValue;
            m_Ymax = float.MinValue;

            for (int i = 0; i < m_itemsAreaShape.Count; i++)
            {
                // The cache refresh is called with the current screen size in pixels for every
                // area, including the disabled ones.
                m_itemsAreaShape[i].UpdateCashe(new Vector2(Screen.width, Screen.height));
                if (!m_itemsAreaShape[i].OptianalDisabled)
                {
                    if (m_itemsAreaShape[i].MinPoint.y < m_Ymin)
                    {
                        m_Ymin = m_itemsAreaShape[i].MinPoint.y;
                    }

                    if (m_itemsAreaShape[i].MaxPoint.y > m_Ymax)
                    {
                        m_Ymax = m_itemsAreaShape[i].MaxPoint.y;
                    }

                }
            }
        }

        /// <summary>
        /// Build items position as grid for heap type level
        /// </summary>
        protected List<Vector3> BuildHeapItemsGrid(int count, float startZ)
        {
            var heapItemPositions = new List<Vector3>();

            Vector2 randomPos;
            float randomZ;

            // Produces more slots than items, count * 2 + 10, so a caller can pick or skip slots
            // freely; count 3 gives 16 points.
            for (int i = 0; i < (count * 2 + 10); i++)
            {
                randomPos = UnityEngine.Random.insideUnitCircle * 1.2f;
                // Depth grows by half a step per slot: with startZ 0 the 16 points run from 0 to
                // -3.75.
                randomZ = startZ + (i * (StepZ / 2));
                heapItemPositions.Add(new Vector3(randomPos.x, randomPos.y, randomZ));
            }

            return heapItemPositions;
        }

        protected Vector3 GeneratePairPosition(LevelItem prevItem)
        {
            return GeneratePairPosition(prevItem.transform.localPosition);
        }

        protected Vector3 GeneratePairPosition(Vector3 prevItemPos)
        {
            var pos = (Vector3)GetRandomPosition();

            // Only x and y are compared; the candidate from GetRandomPosition has z 0.
            if (Vector3.Distance(new Vector3(prevItemPos.x, prevItemPos.y), pos) < ITEM_MAEN_RADIUS)
            {
                // Too close moves the point 4 units across the centre: x 1.5 becomes -2.5, and x 0
                // becomes -4 because Mathf.Sign(0) is 1. The moved point is not re-tested against
                // the area rectangles.
                pos = new Vector3(pos.x + (ITEM_MAEN_RADIUS * 2) * -Mathf.Sign(pos.x), pos.y);
            }

            return pos;
        }

        /// <summary>
        /// Returns pointC's depth with x and y adjusted for a third item that must avoid two
        /// others.
        /// </summary>
        protected Vector3 CheckTripplePosition(Vector3 prevItemAPos, Vector3 prevItemBPos, Vector3 pointC)
        {
            var a = new Vector3(prevItemAPos.x, prevItemAPos.y);
            var b = new Vector3(prevItemBPos.x, prevItemBPos.y);
            var c = new Vector3(pointC.x, pointC.y);

            // Closeness to A moves c across the x centre by 4 units, as in the pair case.
            if (Vector3.Distance(a, c) < ITEM_MAEN_RADIUS)
            {
                c = new Vector3(c.x + (ITEM_MAEN_RADIUS * 2) * -Mathf.Sign(c.x), c.y);
            }

            // Closeness to B is tested after the x move and shifts y by 2 units toward the
            // opposite vertical side.
            if (Vector3.Distance(b, c) < ITEM_MAEN_RADIUS)
            {
                c = new Vector3(c.x, c.y + (ITEM_MAEN_RADIUS) * -Mathf.Sign(c.y));
            }

            return new Vector3(c.x, c.y, pointC.z);
        }

        public Vector3 GetRandomPosition(float z)
        {
            float y = UnityEngine.Random.Range(m_Ymin, m_Ymax);

            return new Vector3(RandomXFromY(y), y, z);
        }

        public Vector2 GetRandomPosition()
        {
            float y = UnityEngine.Random.Range(m_Ymin, m_Ymax);

            // The z component is dropped by the conversion to Vector2.
            return new Vector3(RandomXFromY(y), y);
        }

        public void GetRandomPosition(out float randomX, out float randomY)
        {
            randomY = UnityEngine.Random.Range(m_Ymin, m_Ymax);
            randomX = RandomXFromY(randomY);
        }

        public Vector2 GetCheckedPosition(LevelItem element)
        {
            Vector3 checkedPos;

            // Trash and bombs have no group, so they only get a new random position at their
            // current depth.
            if (element.CurrentType != ElementType.Trash && element.CurrentType != ElementType.Bomb && m_itemGroups != null)
            {
                // The element must belong to some group; partners are read by wrapping around the
                // group, so with three members element 2 uses members 0 and 1.
                var temp = new List<LevelItem>(m_itemGroups.Find(x => x.Contains(element)));

                if (temp.Count == 2)
                {
                    checkedPos = GeneratePairPosition(temp[(temp.IndexOf(element) + 1) % temp.Count]);
                }
                else
                {
                    checkedPos = GeneratePairPosition(temp[(temp.IndexOf(element) + 1) % temp.Count]);
                    // The third position is first spaced from the next member by
                    // GeneratePairPosition, then checked against both other members.
                    checkedPos = CheckTripplePosition(temp[(temp.IndexOf(element) + 1) % temp.Count].transform.localPosition, temp[(temp.IndexOf(element) + 2) % temp.Count].transform.localPosition, checkedPos);
                }
            }
            else
            {
                checkedPos = GetRandomPosition(element.transform.localPosition.z);
            }

            return checkedPos;
        }

        public List<LevelItem> GetBombList() => m_bombsList;
        /// <summary>
        /// Generate x depends on value y
        /// </summary>
        /// <param name="y">Targeted Y</param>
        protected float RandomXFromY(float y)
        {
            // When no active rectangle covers y, the loop ends and x stays 0, which is the centre
            // line.
            float x = 0;
            var i = 0;
            do
            {
                if (!m_itemsAreaShape[i].OptianalDisabled)
                {
                    // Bounds are half-open: y equal to BoundY.x belongs to the rectangle below, if
                    // any, and y equal to BoundY.y stays in this one.
                    if (y > m_itemsAreaShape[i].BoundY.x && y <= m_itemsAreaShape[i].BoundY.y)
                    {
                        x = (float)UnityEngine.Random.Range(m_itemsAreaShape[i].BoundX.x, m_itemsAreaShape[i].BoundX.y);
                        break;
                    }
                }
                i++;
            } while (i < m_itemsAreaShape.Count);
            return x;
        }

        protected float RandomXFromYBW(float y, bool BWflag)
        {
            float x = 0;
            var i = 0;
            do
            {
                if (!m_itemsAreaShape[i].OptianalDisabled)
                {
                    if (y > m_itemsAreaShape[i].BoundY.x && y <= m_itemsAreaShape[i].BoundY.y)
                    {
                        // A false flag picks x from the rectangle's left edge to 0; true picks
                        // from 0 to its right edge.
                        if (!BWflag)
                        {
                            x = (float)UnityEngine.Random.Range(m_itemsAreaShape[i].BoundX.x, 0);
                        }
                        else
                        {
                            x = (float)UnityEngine.Random.Range(0, m_itemsAreaShape[i].BoundX.y);
                        }
                        break;
                    }
                }
                i++;
            } while (i < m_itemsAreaShape.Count);
            return x;
        }

        protected Vector3 RandomPosBW(bool flag)
        {
            float y = UnityEngine.Random.Range(m_Ymin, m_Ymax);

            return new Vector3(RandomXFromYBW(y, flag), y);
        }

        /// <summary>
        /// Generate z-depth that was not used before
        /// </summary>
        protected float RandomZ(float min, float max)
        {
            float z = -1;

            // Repeats until the value is new; with a narrow range many repeats are possible, and
            // min equal to max loops forever once that value is used.
            do
            {
                z = UnityEngine.Random.Range(min, max);
            } while (m_usedZdepth.Contains(z));

            m_usedZdepth.Add(z);

            return z;
        }

        protected void BuildCristal(int count, GameObject prefab, Transform parent)
        {
            for (int i = 0; i < count; i++)
            {
                // Crystals attach to every other group counted from the end: with 10 groups, i =
                // 0, 1, 2 use groups 8, 6 and 4, so m_itemGroups needs at least 2 * count groups.
                var index = m_itemGroups.Count - ((i * 2) + 2);

                var cristal = GameObject.Instantiate(prefab, parent).GetComponent<HO_Element>();

                cristal.Initialize(m_getCristal.Invoke(), ElementType.Cristal, BoxType.none, false, false, m_itemsAreaShape);
                // Subtracting a negative StepZ adds 0.25, placing the crystal half a step behind
                // the group's first item.
                cristal.transform.position = new Vector3(m_itemGroups[index][0].transform.position.x, m_itemGroups[index][0].transform.position.y, m_itemGroups[index][0].transform.position.z - StepZ / 2);
                // The integer overload gives whole angles from 0 to 360.
                float randAngle = UnityEngine.Random.Range(0, 361);
                cristal.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, randAngle));
                cristal.transform.localScale = new Vector3(0.5f, 0.5f, 1);
                cristal.name = "Crystal";
            }
        }

        protected void BuildCristalRandom(int count, GameObject prefab, Transform parent, float minZ, float maxZ, bool isHeap)
        {
            for (int i = 0; i < count; i++)
            {
                var cristal = GameObject.Instantiate(prefab, parent).GetComponent<HO_Element>();

                cristal.Initialize(m_getCristal.Invoke(), ElementType.Cristal, BoxType.none, false, false, m_itemsAreaShape);
                float randAngle = UnityEngine.Random.Range(0, 361);

                float ranX = 0;
                float ranY = 0;

                var ranZ = RandomZ(minZ, maxZ);

                // In heap mode x and y stay 0, so only the depth differs between crystals.
                if (!isHeap)
                {
                    GetRandomPosition(out ranX, out ranY);
                }

                cristal.transform.localPosition = new Vector3(ranX, ranY, ranZ);
                cristal.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, randAngle));
                cristal.transform.localScale = new Vector3(0.5f, 0.5f, 1);
            }
        }

        protected void BuildBombs(Sprite texture, GameObject obj, Transform parent, ElementType type, int count,
            float zStart, float zEnd, bool isDrag, Vector3 scale)
        {
            // Each call replaces the bomb list, so GetBombList returns only the bombs from the
            // latest call.
            m_bombsList = new List<LevelItem>();
            for (int i = 0; i < count; i++)
            {
                var temp = GameObject.Instantiate(obj, parent).GetComponent<HO_Element>();

                temp.Initialize(texture, type, BoxType.none, isDrag, false, m_itemsAreaShape);
                // Bombs ignore the area rectangles and are placed anywhere on screen inset by 1
                // unit from each edge.
                var randPos = new Vector3(
                    UnityEngine.Random.Range(Singleton<ApplicationContainer>.Instance.ScrenMinPoint.x + 1, Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.x - 1),
                    UnityEngine.Random.Range(Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y + 1, Singleton<ApplicationContainer>.Instance.ScrenMaxPoint.y - 1),
                    UnityEngine.Random.Range(zStart, zEnd));
                temp.transform.localPosition = randPos;
                temp.transform.localScale = scale;
                m_bombsList.Add(temp);
            }
        }

        protected void BuildLeaves(GameObject prefab, Transform parent, int count, float z, Vector3 scale)
        {
            // Appends cells to the shared list each call; cells already in it are kept.
            BuildGridForLeaves();
            for (int i = 0, created = 0; i < m_leavesPositions.Count && created < count; i++)
            {
                if (m_leavesPositions[i].IsEmpty)
                {
                    var temp = GameObject.Instantiate(prefab, parent).GetComponent<LeavesHO>();
                    temp.Initialize();

                    // Depth uses the cell index rather than the count created, so each cell's leaf
                    // keeps a distinct depth even when earlier cells were skipped.
                    var targetPos = new Vector3(m_leavesPositions[i].PosCell.x, m_leavesPositions[i].PosCell.y, z + i * StepZ);
                    m_leavesPositions[i].IsEmpty = false;
                    temp.transform.localPosition = targetPos;

                    var randAngle = UnityEngine.Random.Range(0, 361);
                    temp.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, randAngle));
                    temp.transform.localScale = scale;

                    m_leavesList.Add(temp);
                    created++;
                }
            }
        }

        private void BuildGridForLeaves()
        {
            // A 6 by 3 grid over the screen; e.g. width 12 and height 6 give cells 2 by 2, centred
            // 1 unit in from the left edge.
            float stepX = Singleton<ApplicationContainer>.Instance.Width / 6;
            float stepY = Singleton<ApplicationContainer>.Instance.Height / 3;

            // With a bottom field the first row starts one cell higher and only two rows are
            // built.
            Vector2 startPos = new Vector2(Singleton<ApplicationContainer>.Instance.ScrenMinPoint.x + stepX / 2,
                Singleton<ApplicationContainer>.Instance.ScrenMinPoint.y + stepY * (m_leavesShift + 0.5f));
            for (int i = 0; i < 3 - m_leavesShift; i++)
            {
                for (int j = 0; j < 6; j++)
                {
                    var temp = new CellLeaves(new Vector2(startPos.x + stepX * j, startPos.y));
                    // Without a bottom field the two bottom corner cells start filled, so leaves
                    // never go there.
                    if (m_leavesShift == 0 && i == 0)
                    {
                        if (j == 0 || j == 5)
                        {
                            temp.IsEmpty = false;
                        }
                    }
                    m_leavesPositions.Add(temp);
                }
                startPos = new Vector2(startPos.x, startPos.y + stepY);
            }
        }

        protected List<T> ShuffleList<T>(IEnumerable<T> inputList)
        {
            // OrderBy draws one random key per element, so each call returns a new random order
            // and leaves the input unchanged.
            return inputList.OrderBy(x => UnityEngine.Random.Range(0f, 1f)).ToList();
        }

        /// <summary>
        /// True when every element of second is found in first; an empty second returns true and
        /// duplicates are not counted.
        /// </summary>
        protected bool ContainsSublist<T>(List<T> first, List<T> second)
        {
            foreach (var e in second)
            {
                if (!first.Contains(e))
                {
                    return false;
                }
            }
            return true;
        }


        /// <summary>
        /// True when any element of second is found in first; an empty second returns false.
        /// </summary>
        protected bool ContainsOneOf<T>(List<T> first, List<T> second)
        {
            foreach (var e in second)
            {
                if (first.Contains(e))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
