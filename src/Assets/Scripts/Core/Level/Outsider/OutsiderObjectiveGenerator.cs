/*
 * Builds outsider puzzle objectives offline in Start and writes a sample of them as C# array text
 * to preset.txt under streaming assets. Cells are (x, y) property pairs, and the answer pool is
 * fixed. Every other cell of the grid is a candidate card element, and objectives are all ordered
 * pairs (normal) or triples (hard) of candidates. An objective is kept only when exactly one pool
 * entry shares neither x nor y with any of its members.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
namespace Assets.Scripts.Core.Level.Outsider
{
    internal class OutsiderObjectiveGenerator : MonoBehaviour
    {
        /// <summary>
        /// A diagonal pool, so each answer has its own x and its own y.
        /// </summary>
        readonly Vector2Int[] NORMAL_POOL = new []
        {
            new Vector2Int( 0,  0), new Vector2Int(1, 1), new Vector2Int(2, 2), new Vector2Int(3, 3), new Vector2Int(4, 4)
        };
        /// <summary>
        /// Pairs x from 0 to 8 with y = x / 2, so most y values are shared by two answers.
        /// </summary>
        readonly Vector2Int[] HARD_POOL = new []
        {
            new Vector2Int( 0,  0), new Vector2Int(1, 0), new Vector2Int(2, 1), new Vector2Int(3, 1), new Vector2Int(4, 2),
            new Vector2Int(5,  2), new Vector2Int(6, 3), new Vector2Int(7, 3), new Vector2Int(8, 4)
        };

        [SerializeField]private bool hard;

        private Vector2Int[] m_pool;
        private List<List<Vector2Int>> m_objectivList;

        private void Start()
        {
            var genDS = global::System.DateTime.Now;
            m_objectivList = new List<List<Vector2Int>>();
            int vertic;
            int horiz;
            if (hard)
            {
                m_pool = HARD_POOL;
                // The normal grid is 5 x 5 less 5 pool cells, giving 20 candidates and 400 pairs.
                // The hard grid is 9 x 5 less 9, giving 36 candidates and 46,656 triples, with
                // repeats and every order included.
                vertic = 9;
                horiz = 5;
            }
            else
            {
                m_pool = NORMAL_POOL;
                vertic = 5;
                horiz = 5;
            }
            
            var comb = new List<Vector2Int>();
            for (int i = 0; i < vertic; i++)
            {
                for (int j = 0; j < horiz; j++)
                {
                    var o = new Vector2Int(i, j);
                    if (!comb.Contains(o) && !global::System.Array.Exists(m_pool, x => x == o))
                        comb.Add(o);
                }
            }

            Debug.Log("Generate combinations complete.");
            Debug.Log(comb.Count + " combinations generated");
            Debug.Log("Time - " + (global::System.DateTime.Now - genDS));

            if (hard)
            {
                for (int i = 0; i < comb.Count; i++)
                {
                    for (int j = 0; j < comb.Count; j++)
                    {
                        for (int k = 0; k < comb.Count; k++)
                        {
                            var helpList = new List<Vector2Int>();
                            helpList.Add(comb[i]);
                            helpList.Add(comb[j]);
                            helpList.Add(comb[k]);
                            m_objectivList.Add(helpList);
                        }
                    }
                }
            }
            else
            {
                for (int i = 0; i < comb.Count; i++)
                {
                    for (int j = 0; j < comb.Count; j++)
                    {
                        var helpList = new List<Vector2Int>();
                        helpList.Add(comb[i]);
                        helpList.Add(comb[j]);
                        m_objectivList.Add(helpList);
                    }
                }
            }
            

            Debug.Log("Generate hard pool complete.");
            Debug.Log(m_objectivList.Count + " objectives generated");
            Debug.Log("Time - " + (global::System.DateTime.Now - genDS));

            // Runs from the end so removals do not shift unvisited indices. In normal mode,
            // {(0,1),(2,3)} rules out (0,0), (1,1), (2,2) and (3,3) and leaves only (4,4), so it
            // is kept; {(0,1),(1,0)} leaves three answers and is dropped.
            for (int i = m_objectivList.Count - 1; i >= 0; i--)
            {
                if (FindAnsvers(m_objectivList[i]).Count != 1)
                {
                    m_objectivList.Remove(m_objectivList[i]);
                }
            }

            Debug.Log("Clean pool complete");
            Debug.Log(m_objectivList.Count + " objectives generated");
            Debug.Log("Time - " + (global::System.DateTime.Now - genDS));
            var sBuilder = new StringBuilder();
            // Writes about 50 evenly spaced objectives. With 120 kept the step is 2, giving 60
            // lines, and fewer than 50 kept gives step 1, so all of them are written.
            var sampleStep = Mathf.Max(1, m_objectivList.Count / 50);
            for (int i = 0; i < m_objectivList.Count; i+= sampleStep)
            {
                if (hard)
                {
                    sBuilder.Append(
                        "\r\n new Vector2Int[] { "
                        + "new Vector2Int ( " + m_objectivList[i][0].x + ", " + m_objectivList[i][0].y + "), "
                        + "new Vector2Int(" + m_objectivList[i][1].x + ", " + m_objectivList[i][1].y + "), "
                        + "new Vector2Int(" + m_objectivList[i][2].x + ", " + m_objectivList[i][2].y + ") },");
                }
                else
                {
                    sBuilder.Append(
                        "\r\n new Vector2Int[] { "
                        + "new Vector2Int ( " + m_objectivList[i][0].x + ", " + m_objectivList[i][0].y + "), "
                        + "new Vector2Int(" + m_objectivList[i][1].x + ", " + m_objectivList[i][1].y + ") },");
                }
            }
            File.WriteAllText(Application.streamingAssetsPath + "/preset.txt", sBuilder.ToString());
        }

        private List<Vector2Int> FindAnsvers(List<Vector2Int> objective)
        {
            var result = new List<Vector2Int>();
            for (int i = 0; i < m_pool.Length; i++)
            {
                if (HaveUnickProperties(m_pool[i], objective))
                {
                    result.Add(m_pool[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// True only when no objective member has the answer's x and none has its y, the same rule
        /// LevelOutsider applies to sprite and color.
        /// </summary>
        private bool HaveUnickProperties(Vector2Int ansver, List<Vector2Int> objective)
        {
            bool propOne = objective.FindAll((item) =>
            {
                return (item.x == ansver.x);
            }).Count == 0;
                
            bool propTwo = objective.FindAll((item) =>
            {
                return (item.y == ansver.y);
            }).Count == 0;

            return propOne && propTwo;
        }

    }
}
