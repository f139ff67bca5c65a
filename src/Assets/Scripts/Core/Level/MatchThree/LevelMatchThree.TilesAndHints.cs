/*
 * Maps board element types to tile and item prefabs, applies hits to the obstacle tiles on or
 * beside a cell, and drives the idle hint that points out a possible move. Hammer erases and
 * neighbour checks both lead to ChangeTilesOncell. That method steps layered obstacles down,
 * decrements the two task counters and, when a tile is fully removed, lets the item move
 * diagonally and calls ChangeFactoryConnectOnColumn and IncreaseFactoryrequest. Move, erase and
 * rainbow counters live in fields shared with the rest of the partial class.
 * StartCheckForPotentialMatches first calls StopCheckForPotentialMatches, which stops any running
 * hint coroutines and resets item scales, then starts a loop that nudges and pulses the items in
 * m_potentialMatches; when no match exists outside a tutorial, it shows a message and starts a
 * shuffle.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.DataTools;
using Assets.Scripts.UI;
using System.Linq;

using UnityEngine;
using UnityEngine.EventSystems;

using I2.Loc;
using Random = System.Random;


namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
        #region TileMethods

        /// <summary>
        /// Several levels of one obstacle share a prefab (all four box types return m_tileBox), so
        /// the level is carried by the element type and its sprite, not by the prefab. Any type
        /// without a tile prefab returns null, and callers must handle that.
        /// </summary>
        public GameObject GetTilePrefab(MatchThreeElementType currentType)
        {
            switch (currentType)
            {
                case MatchThreeElementType.M3_Anchor_Getter: return m_tileAnchorGetter;

                case MatchThreeElementType.M3_Box_1: return m_tileBox;
                case MatchThreeElementType.M3_Box_2: return m_tileBox;
                case MatchThreeElementType.M3_Box_3: return m_tileBox;
                case MatchThreeElementType.M3_Box_4: return m_tileBox;

                case MatchThreeElementType.M3_Ice_1: return m_tileIce;
                case MatchThreeElementType.M3_Ice_2: return m_tileIce;

                case MatchThreeElementType.M3_Chain_1: return m_tileChains;
                case MatchThreeElementType.M3_Chain_2: return m_tileChains;

                case MatchThreeElementType.M3_Grass_3: return m_tileGrass;
                case MatchThreeElementType.M3_Grass_1: return m_tileGrass;
                case MatchThreeElementType.M3_Grass_2: return m_tileGrass;

                case MatchThreeElementType.M3_Clouds: return m_tileClouds;
                case MatchThreeElementType.M3_Slim: return m_tileSlime;

                case MatchThreeElementType.M3_Darkness: return m_tileDarkness;

                case MatchThreeElementType.M3_Gnome: return m_tileGnomes;

                case MatchThreeElementType.M3_Rock_Ore_3: return m_tileOre;
                case MatchThreeElementType.M3_Rock_Ore_2: return m_tileOre;
                case MatchThreeElementType.M3_Rock_Ore_1: return m_tileOre;

                default: return null;
            }
        }

        /// <summary>
        /// Returns prefabs for elements placed as items rather than tiles. All three carton levels
        /// share one prefab, and both portal ends share m_portalPrefab. Every other type returns
        /// null.
        /// </summary>
        public GameObject GetMatchElementPrefab(MatchThreeElementType currentType)
        {
            switch (currentType)
            {
                case MatchThreeElementType.M3_ItemAddMove:
                    {
                        return m_itemAddMove;
                    }

                case MatchThreeElementType.M3_Carton_Box_1:
                    return m_tileCartonBox;
                case MatchThreeElementType.M3_Carton_Box_2:
                    return m_tileCartonBox;
                case MatchThreeElementType.M3_Carton_Box_3:
                    return m_tileCartonBox;

                case MatchThreeElementType.M3_Portal_IN:
                    return m_portalPrefab;
                case MatchThreeElementType.M3_Portal_OUT:
                    return m_portalPrefab;

                default: return null;
            }
        }

        /// <summary>
        /// Spends one erase charge on a cell. The charge is taken and broadcast at once, but the
        /// cell is only collapsed after the hammer animation finishes. The pending flag raised here
        /// holds other actions back until then.
        /// </summary>
        private void EraseCell(MatchThreeCell cell)
        {
            ApplicationContainer.Instance.EventHolder.OnActionPending(true);
            m_eraseCount--;
            ApplicationContainer.Instance.EventHolder.OnChangeEraseCount(m_eraseCount);
            GameObject hammer = CreateHammerAnimation(cell);
            // The handler runs once the AnimationEventHolder on the spawned hammer raises
            // OnFinish. It clears the pending flag, signals the start of a move and collapses only
            // this single cell through TotalCollapse.
            hammer.GetComponent<AnimationEventHolder>().OnFinish += delegate
            {
                ApplicationContainer.Instance.EventHolder.OnActionPending(false);
                List<MatchThreeCell> cells = new List<MatchThreeCell>();
                ApplicationContainer.Instance.EventHolder.OnSetMoveStart(true);
                cells.Add(cell);
                TotalCollapse(cells, true, false);
            };
        }

        /// <summary>
        /// Stores the move-start flag in m_startMove.
        /// </summary>
        private void SetMoveStart(bool coef)
        {
            m_startMove = coef;
        }

        /// <summary>
        /// Spawns the hammer prefab from HammerPath as a child of the cell. Its name is prefixed
        /// with the cell's name, and m_hammerAnimOffset is added to whatever local position it was
        /// created with.
        /// </summary>
        GameObject CreateHammerAnimation(MatchThreeCell currentCell)
        {
            GameObject createdAnim = ObjectCreator<GameObject>.CreateGameObject(ApplicationContainer.Instance.GlobalConst.HammerPath, currentCell.transform);
            createdAnim.name = currentCell.name + "_" + createdAnim.name;
            createdAnim.transform.localPosition += m_hammerAnimOffset;
            return createdAnim;
        }

        /// <summary>
        /// Collects an anchor only when the cell has an anchor getter and the item on it is an
        /// anchor. It plays the collect sound and then hands the item to ItemMatch as if it had
        /// been matched.
        /// </summary>
        private void AnchorCollector(MatchThreeCell cell)
        {
            if (cell.CellModel.AnchorGetter != null && cell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Anchor)
            {
                ApplicationContainer.Instance.AudioController.PlaySound("m3/sobrali_yakor");
                ItemMatch(cell.CellModel.ItemOnCell);
            }
        }

        /// <summary>
        /// Applies a hit to the up to four orthogonal neighbours of a cell that exist and are not
        /// Cell_Emty, checking bounds against the level's rowsCount and columnsCount. For example,
        /// a cell at row 0, column 0 can only reach column 1 and row 1. The candidates are
        /// collected first and changed afterwards.
        /// </summary>
        private void NeighborTilesChecker(MatchThreeCell cell)
        {
            List<MatchThreeCell> neighborCells = new List<MatchThreeCell>();
            // For a cell destroyed by a bomb, no neighbours are collected, so the loop below does
            // nothing and the hit does not spread to adjacent tiles.
            if (!cell.DestroyWithBomb)
            {
                if (cell.Column != 0 && m_fieldCellsArray[cell.Row, cell.Column - 1] != null && m_fieldCellsArray[cell.Row, cell.Column - 1].CellModel.CellType != TypeOfCell.Cell_Emty)
                {
                    neighborCells.Add(m_fieldCellsArray[cell.Row, cell.Column - 1]);
                }
                if (cell.Column != m_currentLevelModel.columnsCount - 1 && m_fieldCellsArray[cell.Row, cell.Column + 1] != null && m_fieldCellsArray[cell.Row, cell.Column + 1].CellModel.CellType != TypeOfCell.Cell_Emty)
                {
                    neighborCells.Add(m_fieldCellsArray[cell.Row, cell.Column + 1]);
                }
                if (cell.Row != m_currentLevelModel.rowsCount - 1 && m_fieldCellsArray[cell.Row + 1, cell.Column] != null && m_fieldCellsArray[cell.Row + 1, cell.Column].CellModel.CellType != TypeOfCell.Cell_Emty)
                {
                    neighborCells.Add(m_fieldCellsArray[cell.Row + 1, cell.Column]);
                }
                if (cell.Row != 0 && m_fieldCellsArray[cell.Row - 1, cell.Column] != null && m_fieldCellsArray[cell.Row - 1, cell.Column].CellModel.CellType != TypeOfCell.Cell_Emty)
                {
                    neighborCells.Add(m_fieldCellsArray[cell.Row - 1, cell.Column]);
                }
            }

            foreach (MatchThreeCell newCell in neighborCells)
            {
                ChangeTilesOncell(newCell);
            }
        }

        /// <summary>
        /// Applies one hit to every tile on a cell and reports whether a tile changed. In the
        /// carton branch, the flag takes the result of TileDestroyAction for the current tile. The
        /// box, darkness and ore branches set it to true only when the tile is fully removed.
        /// </summary>
        private bool ChangeTilesOncell(MatchThreeCell cell)
        {
            bool changed = false;

            // Loops over a ToArray copy because the branches remove tiles from TilesOnCell.
            // Removing from the list while enumerating it directly would throw
            // InvalidOperationException.
            foreach (MatchThreeTile tileOnCell in cell.CellModel.TilesOnCell.ToArray())
            {

                // Carton levels are recognised by the prefix of the enum name, so all three are
                // handled in this branch.
                if (tileOnCell.CurrentMatchThreeType.ToString().Contains("M3_Carton_Box_"))
                {
                    // A hit counts toward the first task whose type matches and whose counter is
                    // still above zero, otherwise toward the second. At most one counter drops per
                    // tile.
                    if (m_taskOneType == tileOnCell.CurrentMatchThreeType && m_taskOneCounter > 0)
                    {
                        ItemData tasksDataNew = new ItemData();
                        tasksDataNew.Texture = GetSprite(tileOnCell.CurrentMatchThreeType);
                        tasksDataNew.Position = cell.transform.position;
                        m_taskOneCounter--;
                    }
                    else if (m_taskTwoType == tileOnCell.CurrentMatchThreeType && m_taskTwoCounter > 0)
                    {
                        ItemData tasksDataNew = new ItemData();
                        tasksDataNew.Texture = GetSprite(tileOnCell.CurrentMatchThreeType);
                        tasksDataNew.Position = cell.transform.position;
                        m_taskTwoCounter--;
                    }
                    // Each hit shows the next lower sprite: carton 3 becomes 2, 2 becomes 1, and 1
                    // becomes the empty item sprite. Only the last step calls SwapCollapse, so
                    // items can fall into the cleared cell.
                    if (tileOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Carton_Box_1)
                    {
                        changed = tileOnCell.TileDestroyAction(GetSprite(MatchThreeElementType.M3_Emty_Item));
                        CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.CartonBox_1_DestroyAnimPath, cell);
                        SwapCollapse(cell, null, false, false);
                    }
                    else if (tileOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Carton_Box_2)
                    {
                        changed = tileOnCell.TileDestroyAction(GetSprite(MatchThreeElementType.M3_Carton_Box_1));
                        CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.CartonBox_2_DestroyAnimPath, cell);
                    }
                    else if (tileOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Carton_Box_3)
                    {
                        changed = tileOnCell.TileDestroyAction(GetSprite(MatchThreeElementType.M3_Carton_Box_2));
                        CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.CartonBox_3_DestroyAnimPath, cell);
                    }
                    // Once TileDestroyAction reports a change, the tile is dropped from the cell
                    // and destroyed. The item is freed to move diagonally, and the column's
                    // factory link and the factory request are updated.
                    if (changed)
                    {
                        cell.CellModel.TilesOnCell.Remove(tileOnCell);
                        cell.CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                        tileOnCell.Destroy();
                        ChangeFactoryConnectOnColumn(cell.Column);
                        IncreaseFactoryrequest();
                    }
                }
                else
                {
                    // Non-carton tiles are handled by type. Chain tiles are left unchanged by this
                    // method.
                    switch (tileOnCell.CurrentMatchThreeType)
                    {
                        case MatchThreeElementType.M3_Carton_Box_1:
                            {
                                break;
                            }
                        case MatchThreeElementType.M3_Carton_Box_2:
                            {
                                break;
                            }
                        case MatchThreeElementType.M3_Carton_Box_3:
                            {
                                break;
                            }
                        case MatchThreeElementType.M3_Chain_1:
                            {
                                break;
                            }
                        case MatchThreeElementType.M3_Chain_2:
                            {
                                break;
                            }

                        // Box 1 is the last box level. The tile is blanked, removed and destroyed,
                        // the cell becomes Cell_Emty and the item may move diagonally. The
                        // column's factory connection is refreshed and one more item is requested.
                        case MatchThreeElementType.M3_Box_1:
                            {
                                
                                tileOnCell.CurrentMatchThreeType = MatchThreeElementType.M3_Emty_Item;
                                tileOnCell.SpriteRenderer.sprite = GetSprite(MatchThreeElementType.M3_Emty_Item);
                                cell.CellModel.TilesOnCell.Remove(tileOnCell);
                                cell.CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                cell.CellModel.CellType = TypeOfCell.Cell_Emty;
                                tileOnCell.Destroy();
                                ChangeFactoryConnectOnColumn(cell.Column);
                                CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.BoxDestroyAnimPath, cell);

                                changed = true;
                                IncreaseFactoryrequest();

                                break;
                            }
                        // Box 2 is removed exactly like Box 1, but it also counts toward a Box_2
                        // task. Box 1 never counts toward a task.
                        case MatchThreeElementType.M3_Box_2:
                            {
                                if (m_taskOneType == MatchThreeElementType.M3_Box_2 && m_taskOneCounter > 0)
                                {
                                    ItemData tasksDataNew = new ItemData();
                                    tasksDataNew.Texture = GetSprite(MatchThreeElementType.M3_Main_Feather);
                                    tasksDataNew.Position = cell.transform.position;
                                    m_taskOneCounter--;
                                }
                                else if (m_taskTwoType == MatchThreeElementType.M3_Box_2 && m_taskTwoCounter > 0)
                                {
                                    ItemData tasksDataNew = new ItemData();
                                    tasksDataNew.Texture = GetSprite(MatchThreeElementType.M3_Main_Feather);
                                    tasksDataNew.Position = cell.transform.position;
                                    m_taskTwoCounter--;
                                }
                                tileOnCell.CurrentMatchThreeType = MatchThreeElementType.M3_Emty_Item;
                                tileOnCell.SpriteRenderer.sprite = GetSprite(MatchThreeElementType.M3_Emty_Item);
                                cell.CellModel.TilesOnCell.Remove(tileOnCell);
                                cell.CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                cell.CellModel.CellType = TypeOfCell.Cell_Emty;
                                tileOnCell.Destroy();
                                ChangeFactoryConnectOnColumn(cell.Column);
                                CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.BoxDestroyAnimPath, cell);
                                
                                changed = true;
                                IncreaseFactoryrequest();


                                break;
                            }
                        // Box 3 only drops to Box 1 and plays the open-empty animation. The tile
                        // stays on the cell, changed stays false and the factory is not touched.
                        case MatchThreeElementType.M3_Box_3:
                            {
                                

                                tileOnCell.CurrentMatchThreeType = MatchThreeElementType.M3_Box_1;
                                tileOnCell.SpriteRenderer.sprite = GetSprite(MatchThreeElementType.M3_Box_1);
                                CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.BoxOpenEmptyAnimPath, cell);


                                break;
                            }
                        // Box 4 drops to Box 2 with the feather animation. Traced: Box_4 hit
                        // becomes Box_2, and the next hit counts toward a Box_2 task and removes
                        // it. By contrast, Box_3 becomes Box_1, which is then removed without
                        // counting toward a task.
                        case MatchThreeElementType.M3_Box_4:
                            {
                              
                                tileOnCell.CurrentMatchThreeType = MatchThreeElementType.M3_Box_2;
                                tileOnCell.SpriteRenderer.sprite = GetSprite(MatchThreeElementType.M3_Box_2);
                                CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.BoxOpenFeatherAnimPath, cell);


                                break;
                            }

                        // Darkness is removed in one hit. It counts toward a darkness task and
                        // marks the item with IsDestroyByBomb. It sets m_destroyedDakness, lets
                        // the item move diagonally, updates neighbouring darkness tiles and then
                        // lets items fall through SwapCollapse.
                        case MatchThreeElementType.M3_Darkness:
                            {
                                if (m_taskOneType == MatchThreeElementType.M3_Darkness && m_taskOneCounter > 0)
                                {
                                    m_taskOneCounter--;
                                }
                                else if (m_taskTwoType == MatchThreeElementType.M3_Darkness && m_taskTwoCounter > 0)
                                {
                                    m_taskTwoCounter--;
                                }

                                cell.CellModel.ItemOnCell.IsDestroyByBomb = true;
                                m_destroyedDakness = true;
                                cell.CellModel.TilesOnCell.Remove(tileOnCell);
                                cell.CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;

                                // The cell type is chosen from what was under the darkness: an
                                // empty item leaves Cell_Emty, and any other item leaves
                                // Cell_Full.
                                if (cell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Emty_Item)
                                {
                                    cell.CellModel.CellType = TypeOfCell.Cell_Emty;
                                }
                                else
                                {
                                    cell.CellModel.CellType = TypeOfCell.Cell_Full;
                                }

                                tileOnCell.Destroy();
                                ReloadTileOnNeighbours(cell, MatchThreeElementType.M3_Darkness, true);
                                ChangeFactoryConnectOnColumn(cell.Column);
                                CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.DarknessDestroyAnimPath, cell);
                                changed = true;
                                // A new item is requested only when the uncovered cell has no
                                // item, because a real item already fills it.
                                if (cell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Emty_Item)
                                {
                                    IncreaseFactoryrequest();
                                }
                                SwapCollapse(cell, null, false, false);

                                break;
                            }

                        // Ore 1 destroys the ore object and clears the OreOnCell reference before
                        // removing the tile. ReloadTileOnNeighbours reads the tile's type, so it
                        // runs before the tile's GameObject is destroyed. Ore 1 does not count
                        // toward a task.
                        case MatchThreeElementType.M3_Rock_Ore_1:
                            {
                                cell.CellModel.OreOnCell.Destroy();
                                cell.CellModel.OreOnCell = null;
                                cell.CellModel.TilesOnCell.Remove(tileOnCell);
                                cell.CellModel.CellType = TypeOfCell.Cell_Emty;

                                ReloadTileOnNeighbours(cell, tileOnCell.CurrentMatchThreeType, true);
                                UnityEngine.Object.Destroy(tileOnCell.gameObject);
                                CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.OreDestroyAnimPath, cell);
                                changed = true;
                                IncreaseFactoryrequest();

                                break;
                            }

                        // Ore 2 is removed in one hit, like Ore 1. It also counts toward an Ore_2
                        // task and sets the item to move diagonally.
                        case MatchThreeElementType.M3_Rock_Ore_2:
                            {
                                if (m_taskOneType == MatchThreeElementType.M3_Rock_Ore_2 && m_taskOneCounter > 0)
                                {
                                    ItemData tasksDataNew = new ItemData();
                                    tasksDataNew.Texture = GetSprite(MatchThreeElementType.M3_Ore_Icon);
                                    tasksDataNew.Position = cell.transform.position;
                                    m_taskOneCounter--;
                                }
                                else if (m_taskTwoType == MatchThreeElementType.M3_Rock_Ore_2 && m_taskTwoCounter > 0)
                                {
                                    ItemData tasksDataNew = new ItemData();
                                    tasksDataNew.Texture = GetSprite(MatchThreeElementType.M3_Ore_Icon);
                                    tasksDataNew.Position = cell.transform.position;
                                    m_taskTwoCounter--;
                                }

                                cell.CellModel.OreOnCell.Destroy();
                                cell.CellModel.OreOnCell = null;
                                cell.CellModel.TilesOnCell.Remove(tileOnCell);
                                ReloadTileOnNeighbours(cell, tileOnCell.CurrentMatchThreeType, true);
                                cell.CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                                cell.CellModel.CellType = TypeOfCell.Cell_Emty;
                                UnityEngine.Object.Destroy(tileOnCell.gameObject);
                                CreateDestroyAnimation(ApplicationContainer.Instance.GlobalConst.OreDestroyAnimPath, cell);
                                
                                changed = true;
                                IncreaseFactoryrequest();


                                break;
                            }
                        default:
                            break;
                    }
                }


            }

            // Callers use this result to know whether the hit changed the board.
            return changed;
        }
        #endregion

        #region Actions

        /// <summary>
        /// Rainbow progress builds only while goals remain and the level number is not negative.
        /// Each time the total reaches MATCHTHREE_SCORE_FOR_RAINBOW, that amount is subtracted and
        /// one rainbow is queued in m_rainbowWhenMoveEnd. With a threshold of 100, a total of 90
        /// plus 25 becomes 15 and queues one rainbow. Only one threshold is subtracted per call, so
        /// adding 250 to 0 leaves 150 for the next call.
        /// </summary>
        private void AddRainbowScore(float score)
        {
            if (!MatchThreeLineModel.IsAllGoalsComplete && m_currentLevelModel.LevelNumber >= 0)
            {
                m_rainbowScore += score;
                if (m_rainbowScore >= ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_RAINBOW)
                {
                    m_rainbowScore -= ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_RAINBOW;
                    m_rainbowWhenMoveEnd++;
                    RainbowProgressLineChange(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_RAINBOW);
                }
                RainbowProgressLineChange(m_rainbowScore);
            }

        }

        /// <summary>
        /// In profile mode 1, moves count down from a budget and are reduced only while above zero,
        /// for example 3 to 2. In any other mode the counter counts moves used upward. The text is
        /// refreshed in both cases.
        /// </summary>
        private void DecreaseMove(int decreaseCount = 1)
        {
            if (ApplicationContainer.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1)
            {
                if (m_movesCount > 0)
                {
                    m_movesCount -= decreaseCount;
                }
            }
            else
            {
                m_movesCount += decreaseCount;
            }
            ChangeMovesText(m_movesCount);
        }

        /// <summary>
        /// Adds moves and refreshes the text without regard to the profile mode.
        /// </summary>
        private void IncreaseMove(int increaseCount)
        {
            m_movesCount += increaseCount;
            ChangeMovesText(m_movesCount);
        }

        private void ChangeTaskCounter(int counterIndex)
        {
            if (counterIndex == 1)
            {

            }
        }

        private void RainbowProgressLineChange(float coef)
        {
            
        }

        /// <summary>
        /// Stops the three hint coroutines if they were started. Because ActionMoveHintChip and
        /// SizeUpCoroutine hand work to item callbacks that outlive them, this also halts motion
        /// and scaling on every item that is not mid-swap, then snaps scales back.
        /// </summary>
        private void StopCheckForPotentialMatches()
        {
            if (m_AnimatePotentialMatchesCoroutine != null)
            {
                StopCoroutine(m_AnimatePotentialMatchesCoroutine);
            }
            if (m_CheckPotentialMatchesCoroutine != null)
            {
                StopCoroutine(m_CheckPotentialMatchesCoroutine);
            }
            if (m_MovePotentialMatchesCoroutine != null)
            {
                StopCoroutine(m_MovePotentialMatchesCoroutine);
            }



            // GetUpperBound is inclusive, so both loops use <= to visit every cell of the
            // two-dimensional array.
            var len1 = m_fieldCellsArray.GetUpperBound(0);
            var len2 = m_fieldCellsArray.GetUpperBound(1);
            for (var i = m_fieldCellsArray.GetLowerBound(0); i <= len1; i++)
                for (var j = m_fieldCellsArray.GetLowerBound(1); j <= len2; j++)
                {
                    MatchThreeCell itemBlock = m_fieldCellsArray[i, j];
                    // Items on cells being swapped are skipped, so the swap animation is not
                    // interrupted.
                    if (itemBlock.CellModel.ItemOnCell != null && !itemBlock.IsSwap)
                    {
                        itemBlock.CellModel.ItemOnCell.StopMoveToMatchThree();
                        ApplicationContainer.Instance.EventHolder.OnStopScale(itemBlock.CellModel.ItemOnCell);
                    }
                }


            ResetPositionForPotentialMatches();
        }

        /// <summary>
        /// Stopping first ensures only one hint loop runs at a time. No new loop starts once all
        /// goals are complete.
        /// </summary>
        private void StartCheckForPotentialMatches()
        {
            StopCheckForPotentialMatches();

            if (!MatchThreeLineModel.IsAllGoalsComplete)
            {
                m_CheckPotentialMatchesCoroutine = CheckPotentialMatches();
                StartCoroutine(m_CheckPotentialMatchesCoroutine);
            }
        }

        /// <summary>
        /// Outside a tutorial, the list of potential matches is recomputed; during a tutorial, the
        /// list already stored in m_potentialMatches is reused. If a list exists, the coroutine
        /// waits 10 seconds (1 second in a tutorial) and then repeats the hint every 2 seconds. It
        /// ends only when StopCheckForPotentialMatches stops it.
        /// </summary>
        IEnumerator CheckPotentialMatches()
        {
            if (!ApplicationContainer.Instance.TutorialController.IsActive)
            {
                m_potentialMatches = GetPotentialMathes();
            }

            if (m_potentialMatches != null)
            {
                if (!ApplicationContainer.Instance.TutorialController.IsActive)
                {
                    yield return new WaitForSeconds(10);
                }
                else
                {
                    yield return new WaitForSeconds(1);
                }

                while (true)
                {
                    // A single-item hint has no partner to move toward, so it is only pulsed. With
                    // two or more items, the first is nudged toward the last.
                    if (m_potentialMatches.Count > 1)
                    {
                        m_MovePotentialMatchesCoroutine = ActionMoveHintChip(m_potentialMatches.First(), m_potentialMatches.Last());
                        StartCoroutine(m_MovePotentialMatchesCoroutine);
                    }
                    m_AnimatePotentialMatchesCoroutine = SizeUpCoroutine(m_potentialMatches);
                    StartCoroutine(m_AnimatePotentialMatchesCoroutine);
                    yield return new WaitForSeconds(2);
                    // Each cycle stops the previous nudge and pulse before starting new ones, so
                    // runs never overlap.
                    if (m_potentialMatches.Count > 1 && m_MovePotentialMatchesCoroutine != null)
                    {
                        StopCoroutine(m_MovePotentialMatchesCoroutine);
                    }
                    StopCoroutine(m_AnimatePotentialMatchesCoroutine);
                }
            }
            else if (!ApplicationContainer.Instance.TutorialController.IsActive && !_balloonsEndMove)
            {
                Debug.Log("No more matches!");
                ApplicationContainer.Instance.UIController.ShowMatchThreeLevelComplete(LocalizationManager.GetTranslation("common/no_more_potential_matches"), null, 1.5f);
                _noMorePotentionalMatches = true;
                StartCoroutine(ShuffleNoMorePotentionalMatches());
            }
        }

        /// <summary>
        /// Nudges an item toward its partner and back to hint at a swap. Same row: the item moves
        /// along x by column order. Same column: a higher row moves up in +y. Example: from column
        /// 3 to column 2, the target is home minus 0.16 on x and the midpoint is home minus 0.08.
        /// </summary>
        private IEnumerator ActionMoveHintChip(MatchThreeItem moveMe, MatchThreeItem ToMeMove)
        {
            MatchThreeCell cellFrom = moveMe.CurrentCell;
            MatchThreeCell cellTo = ToMeMove.CurrentCell;
            // Home is recomputed from the cell position plus m_itemPosCorrection rather than read
            // from the item, so an interrupted nudge still returns to the rest spot.
            Vector3 moveMeCurentPos = cellFrom.transform.localPosition + m_itemPosCorrection;
            Vector3 PosForMove = new Vector3();
            float distance = 0.16f;
            float midleDistance = 0.08f;
            Vector3 midlePos = new Vector3();

            if (cellFrom.Row == cellTo.Row)
            {
                if (cellFrom.Column > cellTo.Column)
                {
                    PosForMove = moveMeCurentPos - new Vector3(distance, 0, 0);
                    midlePos = moveMeCurentPos - new Vector3(midleDistance, 0, 0);
                }
                else
                {
                    PosForMove = moveMeCurentPos + new Vector3(distance, 0, 0);
                    midlePos = moveMeCurentPos + new Vector3(midleDistance, 0, 0);
                }
            }
            else if (cellFrom.Column == cellTo.Column)
            {
                if (cellFrom.Row > cellTo.Row)
                {
                    PosForMove = moveMeCurentPos + new Vector3(0, distance, 0);
                    midlePos = moveMeCurentPos + new Vector3(0, midleDistance, 0);
                }
                else
                {
                    PosForMove = moveMeCurentPos - new Vector3(0, distance, 0);
                    midlePos = moveMeCurentPos - new Vector3(0, midleDistance, 0);
                }
            }
            // The z of both targets is copied from the item, so the nudge never changes draw
            // depth.
            PosForMove.z = moveMe.transform.localPosition.z;
            midlePos.z = moveMe.transform.localPosition.z;

            // Each move starts in the previous move's completion callback: out fully, back to
            // half, out again, then home. The inner two moves pass 0.5f.
            moveMe.MoveToMatchThreeLocal(PosForMove, null, (float t) => 
            {
                moveMe.MoveToMatchThreeLocal(midlePos, null, (float mp) => 
                {
                    moveMe.MoveToMatchThreeLocal(PosForMove, null, (float pt) => 
                    {
                        moveMe.MoveToMatchThreeLocal(moveMeCurentPos, null, (float tt) => 
                        {

                        });
                    }, 0.5f);
                }, 0.5f);
            });

            // The coroutine ends right after starting the chain, and the chained motion continues
            // on its own.
            yield return new WaitForSeconds(0);
        }

        /// <summary>
        /// Pulses a hint: scales up, waits four times MATCHTHREE_AUTO_HINT_MOVE_SPEED, scales back,
        /// then waits MATCHTHREE_WAIHT_FOR_AUTO_HINT_REPLAY. With several items, the last one (the
        /// nudge target) is left out; a list of three pulses items 0 and 1.
        /// </summary>
        public IEnumerator SizeUpCoroutine(List<MatchThreeItem> potentialMatches)
        {
            if (potentialMatches.Count == 1)
            {
                SizeUpForPotentialMatches(potentialMatches.First());
            }
            else
            {
                for (int j = 0; j < potentialMatches.Count - 1; j++)
                {
                    SizeUpForPotentialMatches(potentialMatches[j]);
                }
            }
            yield return new WaitForSeconds(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_AUTO_HINT_MOVE_SPEED * 4);
            if (potentialMatches.Count == 1)
            {
                SizeDownForPotentialMatches(potentialMatches.First());
            }
            else
            {
                for (int j = 0; j < potentialMatches.Count - 1; j++)
                {
                    SizeDownForPotentialMatches(potentialMatches[j]);
                }
            }
            yield return new WaitForSeconds(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_WAIHT_FOR_AUTO_HINT_REPLAY);
        }

        /// <summary>
        /// 0.85 is the enlarged hint scale. The rest scale is 0.7.
        /// </summary>
        private void SizeUpForPotentialMatches(MatchThreeItem go)
        {
            go.ScaleTo(new Vector2(0.85f, 0.85f), ApplicationContainer.Instance.GlobalConst.MATCHTHREE_AUTO_HINT_MOVE_SPEED);
        }

        /// <summary>
        /// Returns an item to the 0.7 rest scale over the hint speed, matching the instant reset
        /// below.
        /// </summary>
        private void SizeDownForPotentialMatches(MatchThreeItem go)
        {
            go.ScaleTo(new Vector2(0.7f, 0.7f), ApplicationContainer.Instance.GlobalConst.MATCHTHREE_AUTO_HINT_MOVE_SPEED);
        }

        /// <summary>
        /// Sets each listed item's scale straight back to 0.7, so a pulse cut off midway does not
        /// leave an item enlarged. Null entries are skipped.
        /// </summary>
        private void ResetPositionForPotentialMatches()
        {
            if (m_potentialMatches != null)
            {
                foreach (MatchThreeItem go in m_potentialMatches)
                {
                    if (go != null)
                    {
                        go.transform.localScale = new Vector3(0.7f, 0.7f, 1);
                    }
                }
            }
        }
        #endregion
    }
}
