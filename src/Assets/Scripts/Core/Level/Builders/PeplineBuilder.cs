/*
 * Turns the level's grid of text cells into placed pieces. Each cell reads as value:colour: the
 * integer part of the value selects the prefab and the piece type, and the fractional part is a
 * fraction of a full turn. Pieces are laid out row by row from a start position at a fixed
 * spacing. While building, it records start and finish pieces and counts colour changes along the
 * grid, then gives every piece that count. Position and colour state live in fields and are never
 * reset, so a second Build continues below the last row.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Assets.Scripts.Core.Level.Pepline;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;

namespace Assets.Scripts.Core.Level.Builders {
    public class PeplineBuilder {
        private LevelModel m_currentLevelModel;
        private Vector3 m_startPos;
        private float m_shift;
        private List<float> m_angle;
        private Func<Sprite> GetBack;
        private int m_colorCount;
        private Color32 m_prevColor;

        /// <summary>
        /// Stores the model and the sprite getter; getBack is called once for each placed piece.
        /// </summary>
        public void Build(
            LevelModel levelModel, 
            List<GameObject> pepletsObject, 
            Transform transform, 
            List<PeplineItem> fild, 
            List<PeplineItem> startItem, 
            Dictionary<PeplineItem, bool> finishItem,
            Func<Sprite> getBack
        ) {
            this.m_currentLevelModel = levelModel;
            this.GetBack = getBack;
            this.BuildLevel(pepletsObject, transform, fild, startItem, finishItem);
        }

        /// <summary>
        /// Fills fild with every placed piece, startItem with the pieces flagged IsStart, and
        /// finishItem with the IsFinish pieces mapped to false.
        /// </summary>
        private void BuildLevel(
            List<GameObject> pepletsObject, 
            Transform transform, 
            List<PeplineItem> fild, 
            List<PeplineItem> startItem, 
            Dictionary<PeplineItem, bool> finishItem
        ) {
            string[] array = null;
            var cellNumber = 0;

            for (var i = 0; i < m_currentLevelModel.ItemsPepline.Length; i++) {
                for (var j = 0; j < m_currentLevelModel.ItemsPepline[i].Length; j++) {
                    ++cellNumber;
                    var colorIndex = -1;
                    var cellValue = -1f;

                    array = m_currentLevelModel.ItemsPepline[i][j].Split(':');

                    // Parsed with the invariant culture so a '.' decimal reads the same under any
                    // locale; for example, "3.25:2" gives value 3.25 and colour 2.
                    float.TryParse(array[0], NumberStyles.Float, CultureInfo.InvariantCulture, out cellValue);

                    // A negative piece value, or a cell that fails to parse (cellValue stays -1),
                    // leaves a gap: cellNumber is still counted, so the item names keep their grid index.
                    if (cellValue < 0.0) {
                        continue;
                    }

                    if (array.Length > 1) {
                        // A bad or missing colour leaves colorIndex at -1, which gives the default
                        // Color32 and no change to the colour count.
                        int.TryParse(array[1], out colorIndex);
                    }

                    var prefabIndex = (int)cellValue;
                    var item = new PeplineItem();
                        
                    item = UnityEngine.Object.Instantiate(pepletsObject[prefabIndex], transform, false).GetComponent<PeplineItem>();

                    // Counts changes between consecutive coloured cells rather than distinct
                    // colours: colours 1, 1, 2, 1 in order count 3 when colour 1 differs from the
                    // starting default. Gaps and uncoloured cells do not reset the comparison.
                    if (colorIndex >= 0) {
                        Color32 white2 = m_prevColor;
                        Color32 color32 = ApplicationContainer.Instance.GlobalConst.COLORS[colorIndex];

                        if (white2.ToString() != color32.ToString()) {
                            ++m_colorCount;
                            this.m_prevColor = ApplicationContainer.Instance.GlobalConst.COLORS[colorIndex];
                        }            
                    }

                    var color = colorIndex < 0 ? new Color32() : ApplicationContainer.Instance.GlobalConst.COLORS[colorIndex];
                    // The type is the enum member whose value equals the prefab index.
                    var type = (PepletsType) Enum.Parse(typeof(PepletsType), Enum.GetName(typeof(PepletsType), prefabIndex));

                    // x grows by m_shift per column; y comes from the row offset held in
                    // m_startPos.
                    item.transform.localPosition = new Vector3(m_startPos.x + (m_shift * j), m_startPos.y, m_startPos.z);

                    item.Initialize(GetBack(), type, color);

                    item.name = "item_" + cellNumber.ToString();
                    fild.Add(item);

                    if (item.IsStart) {
                        startItem.Add(item);
                    }

                    if (item.IsFinish) {
                        finishItem.Add(item, false);
                    }

                    var angleDegrees = -1;
                    var turnFraction = cellValue - prefabIndex;

                    // Except for prefab 0 and the second-to-last prefab, the given fraction is
                    // replaced by a random one from m_angle other than itself: "3.25" gets 0, 0.5
                    // or 0.75, while "0.5" keeps 0.5.
                    if (prefabIndex != 0 && prefabIndex != pepletsObject.Count - 2) {
                        var list = new List<float>();
                        
                        for (var k = 0; k < m_angle.Count; ++k) {
                            if (m_angle[k] != turnFraction) {
                                list.Add(m_angle[k]);
                            }
                        }
                        
                        var index = UnityEngine.Random.Range(0, list.Count);
                        turnFraction = list[index];
                    }

                    // Rotation is clockwise in whole degrees; for example, fraction 0.75 gives
                    // -270.
                    angleDegrees = (int) (360f * turnFraction) * -1;
                    
                    item.SetRotate(turnFraction);
                        
                    item.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, angleDegrees));
                }

                // Each finished row moves the start down by one shift, and the field keeps this
                // offset after the build.
                m_startPos = new Vector3(
                    m_startPos.x,
                    m_startPos.y - m_shift,
                    m_startPos.z
                );
            }

            // Every piece receives the final count, which is only known once the whole grid has
            // been read.
            foreach (var peploseItem in fild) {
                peploseItem.ColorCount = m_colorCount;
            }
        }
            
        /// <summary>
        /// Sets the grid origin and spacing: with shift 1.2, columns 0 to 6 fall at x -3.6 to 3.6,
        /// and rows descend from y 3.6. m_angle holds the turn fractions a rotated piece can be
        /// given.
        /// </summary>
        public PeplineBuilder() {
            this.m_startPos = new Vector3(-3.6f, 3.6f, -1f);
            this.m_shift = 1.2f;
            var floatList = new List<float>();
            floatList.Add(0.0f);
            floatList.Add(0.5f);
            floatList.Add(0.25f);
            floatList.Add(0.75f);
            this.m_angle = floatList;
        }
    }
}
