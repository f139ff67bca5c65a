/*
 * Handles the end of each move on a match-three field and the sequence that closes a won or lost
 * level. GetPotentialMathes trial-swaps adjacent playable items and asks m_matchThreeAnalyzer for
 * matches. FindMaxAmountPotentionalMatch picks the largest candidate, and NoMorePotentionalMatches
 * falls back to a bomb or rainbow when no swap works. ShuffleNoMorePotentionalMatches reorders
 * chips until no ready match stands. MoveEnd acts once movement, matching and factory work have
 * settled: it resets per-move flags, spreads tiles, restarts the potential-match check and calls
 * CheckWinLevel. After the goals are met, ShowLevelCompletePanel, LastBombing, MoveToBomb and
 * MoveEnd hand control around until no bonus is left and m_onComplete lets MoveEnd call
 * OnComplete; all of them share m_fieldCellsArray, indexed [row, column].
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Level;
using Assets.Scripts.Core.Level.MatchThree;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
        /// <summary>
        /// Tries every unfrozen full cell against each of its four neighbours that is also
        /// unfrozen, full and of a different type. The two items are swapped, the analyzer is asked
        /// for matches at the neighbour cell, and the swap is undone. Each hit becomes a candidate
        /// list. The method returns the chosen candidate, a one-item bomb or rainbow list, or null.
        /// </summary>
        private List<MatchThreeItem> GetPotentialMathes()
        {
            // Each inner list is one candidate swap: the matched items plus the swap partner.
            List<List<MatchThreeItem>> allPotentionalMatchesList = new List<List<MatchThreeItem>>();
            List<MatchThreeItem> matchItems = new List<MatchThreeItem>();

            // Array.Copy copies the cell references in row-major order, so tempCells holds the
            // same cell objects as the field. AnalyzSwap therefore changes the live cell models,
            // which is why every trial swap below is reversed before the next one.
            MatchThreeCell[,] tempCells = new MatchThreeCell[m_currentLevelModel.rowsCount, m_currentLevelModel.columnsCount];
            global::System.Array.Copy(m_fieldCellsArray, tempCells, m_fieldCellsArray.Length);

            for (int i = 0; i < m_currentLevelModel.rowsCount; i++)
            {
                for (int j = 0; j < m_currentLevelModel.columnsCount; j++)
                {
                    // Frozen cells (IceOnCell set) and non-full cells take no part, either as
                    // source or as neighbour. Same-type neighbours are skipped because swapping
                    // them changes nothing.
                    if (tempCells[i, j].CellModel.IceOnCell == null && tempCells[i, j].CellModel.CellType == TypeOfCell.Cell_Full)
                    {
                        // Upward neighbour; i > 0 keeps the index in range. The three blocks below
                        // repeat this for row i + 1, column j - 1 and column j + 1, each with its
                        // own bounds test.
                        if (i > 0 && tempCells[i - 1, j].CellModel.IceOnCell == null && tempCells[i - 1, j].CellModel.CellType == TypeOfCell.Cell_Full && tempCells[i, j].CellModel.ItemOnCell.CurrentMatchThreeType != tempCells[i - 1, j].CellModel.ItemOnCell.CurrentMatchThreeType)
                        {
                            AnalyzSwap(tempCells[i, j], tempCells[i - 1, j]);
                            // After the swap, the item from [i, j] sits in the neighbour cell, so
                            // that cell is where a match is looked for.
                            List<MatchThreeCell> tempTempList = m_matchThreeAnalyzer.GetAllMatches(tempCells[i - 1, j], tempCells, false);
                            if (tempTempList.Count > 0)
                            {
                                List<MatchThreeItem> tempListOfMatchItem = new List<MatchThreeItem>();
                                foreach (MatchThreeCell x in tempTempList)
                                {
                                    tempListOfMatchItem.Add(x.CellModel.ItemOnCell);
                                }
                                // This is the item that moved into [i, j], the other half of the
                                // swap, so a candidate has its match cells plus one entry.
                                tempListOfMatchItem.Add(tempCells[i, j].CellModel.ItemOnCell);
                                allPotentionalMatchesList.Add(tempListOfMatchItem);
                            }
                            // Swapping back restores both cells and the items' CurrentCell links
                            // before the next direction is tried.
                            AnalyzSwap(tempCells[i - 1, j], tempCells[i, j]);
                        }
                        if (i != m_currentLevelModel.rowsCount - 1 && tempCells[i + 1, j].CellModel.IceOnCell == null && tempCells[i + 1, j].CellModel.CellType == TypeOfCell.Cell_Full && tempCells[i, j].CellModel.ItemOnCell.CurrentMatchThreeType != tempCells[i + 1, j].CellModel.ItemOnCell.CurrentMatchThreeType)
                        {
                            AnalyzSwap(tempCells[i, j], tempCells[i + 1, j]);
                            List<MatchThreeCell> tempTempList1 = m_matchThreeAnalyzer.GetAllMatches(tempCells[i + 1, j], tempCells, false);
                            if (tempTempList1.Count > 0)
                            {
                                List<MatchThreeItem> tempListOfMatchItem = new List<MatchThreeItem>();
                                foreach (MatchThreeCell y in tempTempList1)
                                {
                                    tempListOfMatchItem.Add(y.CellModel.ItemOnCell);
                                }
                                tempListOfMatchItem.Add(tempCells[i, j].CellModel.ItemOnCell);
                                allPotentionalMatchesList.Add(tempListOfMatchItem);
                            }

                            AnalyzSwap(tempCells[i + 1, j], tempCells[i, j]);
                        }

                        if (j > 0 && tempCells[i, j - 1].CellModel.IceOnCell == null && tempCells[i, j - 1].CellModel.CellType == TypeOfCell.Cell_Full && tempCells[i, j].CellModel.ItemOnCell.CurrentMatchThreeType != tempCells[i, j - 1].CellModel.ItemOnCell.CurrentMatchThreeType)
                        {
                            AnalyzSwap(tempCells[i, j], tempCells[i, j - 1]);
                            List<MatchThreeCell> tempTempList2 = m_matchThreeAnalyzer.GetAllMatches(tempCells[i, j - 1], tempCells, false);
                            if (tempTempList2.Count > 0)
                            {
                                List<MatchThreeItem> tempListOfMatchItem = new List<MatchThreeItem>();
                                foreach (MatchThreeCell x in tempTempList2)
                                {
                                    tempListOfMatchItem.Add(x.CellModel.ItemOnCell);
                                }
                                tempListOfMatchItem.Add(tempCells[i, j].CellModel.ItemOnCell);
                                allPotentionalMatchesList.Add(tempListOfMatchItem);
                            }

                            AnalyzSwap(tempCells[i, j - 1], tempCells[i, j]);
                        }

                        if (j != m_currentLevelModel.columnsCount - 1 && tempCells[i, j + 1].CellModel.IceOnCell == null && tempCells[i, j + 1].CellModel.CellType == TypeOfCell.Cell_Full && tempCells[i, j].CellModel.ItemOnCell.CurrentMatchThreeType != tempCells[i, j + 1].CellModel.ItemOnCell.CurrentMatchThreeType)
                        {
                            AnalyzSwap(tempCells[i, j], tempCells[i, j + 1]);
                            List<MatchThreeCell> tempTempList3 = m_matchThreeAnalyzer.GetAllMatches(tempCells[i, j + 1], tempCells, false);
                            if (tempTempList3.Count > 0)
                            {
                                List<MatchThreeItem> tempListOfMatchItem = new List<MatchThreeItem>();
                                foreach (MatchThreeCell x in tempTempList3)
                                {
                                    tempListOfMatchItem.Add(x.CellModel.ItemOnCell);
                                }
                                tempListOfMatchItem.Add(tempCells[i, j].CellModel.ItemOnCell);
                                allPotentionalMatchesList.Add(tempListOfMatchItem);
                            }

                            AnalyzSwap(tempCells[i, j + 1], tempCells[i, j]);
                        }
                    }
                }
            }

            // In collecting mode, a candidate counts as preferred when its first item's type
            // equals a task type whose counter is zero or more. If at least one candidate is
            // preferred, all the others are removed; if none is, the full list goes on unchanged.
            if (m_isСollectingMatch)
            {
                bool markerForFindSpecificMathch = false;
                foreach (List<MatchThreeItem> matchThreeItemsList in allPotentionalMatchesList.ToList())
                {
                    if ((matchThreeItemsList.First().CurrentMatchThreeType == m_taskOneType && m_taskOneCounter >= 0) || (matchThreeItemsList.First().CurrentMatchThreeType == m_taskTwoType && m_taskTwoCounter >= 0))
                    {
                        markerForFindSpecificMathch = true;
                        break;
                    }
                }
                if (markerForFindSpecificMathch)
                {
                    // ToList iterates over a snapshot, so removing from the original list inside
                    // the loop is allowed.
                    foreach (List<MatchThreeItem> matchThreeItemsList in allPotentionalMatchesList.ToList())
                    {
                        if ((matchThreeItemsList.First().CurrentMatchThreeType != m_taskOneType || m_taskOneCounter < 0) && (matchThreeItemsList.First().CurrentMatchThreeType != m_taskTwoType || m_taskTwoCounter < 0))
                        {
                            allPotentionalMatchesList.Remove(matchThreeItemsList);
                        }
                    }
                }
                matchItems = FindMaxAmountPotentionalMatch(allPotentionalMatchesList);
            }
            else
            {
                matchItems = FindMaxAmountPotentionalMatch(allPotentionalMatchesList);
            }
            return matchItems;
        }

        /// <summary>
        /// Keeps only the largest candidates and edits the passed list in place. numberToStart
        /// starts at 4 and rises to each larger count seen, and lists shorter than the current
        /// threshold are dropped along the way. Example with counts 4, 6, 5, 4: the first 4 stays,
        /// 6 raises the threshold to 6, and the 5 and the last 4 are dropped. The second pass then
        /// drops the first 4, and the 6-item list is returned.
        /// </summary>
        private List<MatchThreeItem> FindMaxAmountPotentionalMatch(List<List<MatchThreeItem>> allPotentionalMatchesList)
        {
            List<MatchThreeItem> matchItems = new List<MatchThreeItem>();
            int numberToStart = 4;
            foreach (List<MatchThreeItem> tempList in allPotentionalMatchesList.ToList())
            {
                if (tempList.Count > numberToStart)
                {
                    numberToStart = tempList.Count;
                }
                if (tempList.Count < numberToStart)
                {
                    allPotentionalMatchesList.Remove(tempList);
                }
            }
            // A second pass is needed because lists seen before the threshold rose survived the
            // first one. If no count exceeded 4, every survivor has exactly 4 items.
            if (numberToStart > 4)
            {
                foreach (List<MatchThreeItem> tempList in allPotentionalMatchesList.ToList())
                {
                    if (tempList.Count < numberToStart)
                    {
                        allPotentionalMatchesList.Remove(tempList);
                    }
                }
                matchItems = allPotentionalMatchesList.First();
            }
            else if (allPotentionalMatchesList.Count != 0)
            {
                // Unity's integer Random.Range excludes its maximum, so any index from 0 to Count
                // - 1 can be drawn.
                int tempInt = Random.Range(0, allPotentionalMatchesList.Count);
                matchItems = allPotentionalMatchesList[tempInt];
            }
            else
            {
                // Only reached with an empty list, so the argument here is always 0.
                matchItems = NoMorePotentionalMatches(allPotentionalMatchesList.Count);
                return matchItems;
            }
            return matchItems;
        }

        /// <summary>
        /// Fallback when no swap makes a match. It scans the live field row by row for full cells
        /// holding a Bomb type without ice, or a Rainbow type without ice for which
        /// CheckNeighborsForAllBlocks is true. The check after each cell returns as soon as one
        /// entry exists, so the list never holds more than one item and Random.Range(0, 0) yields
        /// 0. The result is the first such item in scan order, or null if there is none.
        /// </summary>
        private List<MatchThreeItem> NoMorePotentionalMatches(int tempInt)
        {
            List<List<MatchThreeItem>> allBombRainbowList = new List<List<MatchThreeItem>>();
            for (int i = 0; i < m_currentLevelModel.rowsCount; i++)
            {
                for (int j = 0; j < m_currentLevelModel.columnsCount; j++)
                {
                    if (m_fieldCellsArray[i, j] != null && m_fieldCellsArray[i, j].CellModel.CellType == TypeOfCell.Cell_Full)
                    {
                        // The type is matched on its enum name text, so any member whose name
                        // contains Bomb or Rainbow qualifies.
                        string tempString = m_fieldCellsArray[i, j].CellModel.ItemOnCell.CurrentMatchThreeType.ToString();
                        if (tempString.Contains("Bomb"))
                        {
                            if (m_fieldCellsArray[i, j].CellModel.IceOnCell == null)
                            {
                                allBombRainbowList.Add(new List<MatchThreeItem> { m_fieldCellsArray[i, j].CellModel.ItemOnCell });
                            }
                        }
                        else if (tempString.Contains("Rainbow"))
                        {
                            if (m_fieldCellsArray[i, j].CellModel.IceOnCell == null && CheckNeighborsForAllBlocks(m_fieldCellsArray[i, j]))
                            {
                                allBombRainbowList.Add(new List<MatchThreeItem> { m_fieldCellsArray[i, j].CellModel.ItemOnCell });
                            }
                        }
                        if (allBombRainbowList.Count() > 0)
                        {
                            return allBombRainbowList[Random.Range(0, allBombRainbowList.Count - 1)];
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Exchanges the items of two cells and points each item's CurrentCell at its new cell. The
        /// exchange is symmetric, so a second call on the same pair, in either order, restores the
        /// original state; GetPotentialMathes relies on this. Both cells must hold an item, since
        /// CurrentCell is set on each.
        /// </summary>
        private void AnalyzSwap(MatchThreeCell Acell, MatchThreeCell Bcell)
        {
            var temp = Bcell.CellModel.ItemOnCell;
            Bcell.CellModel.ItemOnCell = Acell.CellModel.ItemOnCell;
            Bcell.CellModel.ItemOnCell.CurrentCell = Bcell;
            Acell.CellModel.ItemOnCell = temp;
            Acell.CellModel.ItemOnCell.CurrentCell = Acell;
        }

        /// <summary>
        /// Coroutine that reshuffles the field when no move is left. Hint checks and item colliders
        /// are turned off first, so nothing acts on the field while items are lifted out.
        /// </summary>
        private IEnumerator ShuffleNoMorePotentionalMatches()
        {
            StopCheckForPotentialMatches();
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(false);

            yield return new WaitForSeconds(2f);
            bool stopAction = false;
            List<MatchThreeItem> allItemList = new List<MatchThreeItem>();
            MatchThreeCell[,] helpArray;

            // Row 0 is left out here and in the refill and animation loops, so its items never
            // take part in the shuffle. Only chips without ice are pooled; bombs, rainbows and
            // frozen items stay where they are.
            for (int i = 1; i < m_currentLevelModel.rowsCount; i++)
            {
                for (int j = 0; j < m_currentLevelModel.columnsCount; j++)
                {
                    if (m_fieldCellsArray[i, j].CellModel.CellType == TypeOfCell.Cell_Full)
                    {
                        if (m_fieldCellsArray[i, j].CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Chip") && m_fieldCellsArray[i, j].CellModel.IceOnCell == null)
                        {
                            allItemList.Add(m_fieldCellsArray[i, j].CellModel.ItemOnCell);
                            // The cell is left empty so the refill loop can recognise it by its
                            // null item.
                            m_fieldCellsArray[i, j].CellModel.ItemOnCell = null;
                        }
                    }
                }
            }

            helpArray = new MatchThreeCell[m_currentLevelModel.rowsCount, m_currentLevelModel.columnsCount];
            // Clone is a shallow copy: helpArray holds the same cell objects, so filling it fills
            // m_fieldCellsArray too. The array created on the line above is replaced at once.
            helpArray = (MatchThreeCell[,])m_fieldCellsArray.Clone();
            List<MatchThreeItem> tempTempList = new List<MatchThreeItem>();

            var random = new global::System.Random(global::System.DateTime.Now.Millisecond);
            while (!stopAction)
            {
                stopAction = true;
                // Each attempt orders the pool by a fresh random key. The refill then walks rows 1
                // and up in row-major order and gives each empty full cell the next item. The
                // number of emptied cells equals the pool size, so j ends exactly at the end of
                // the pool.
                tempTempList = allItemList.OrderBy(x => random.Next()).ToList();
                int iRow = 1, j = 0;
                for (; iRow < m_currentLevelModel.rowsCount; iRow++)
                {
                    for (int jColumn = 0; jColumn < m_currentLevelModel.columnsCount; jColumn++)
                    {
                        if (helpArray[iRow, jColumn].CellModel.CellType == TypeOfCell.Cell_Full && helpArray[iRow, jColumn].CellModel.ItemOnCell == null)
                        {
                            helpArray[iRow, jColumn].CellModel.ItemOnCell = tempTempList[j++];
                        }
                    }
                }
                // If any cell now forms a match, every pooled item is lifted out again and the
                // loop retries with a new order. The loop ends only on an arrangement with no
                // ready match.
                foreach (var item in helpArray)
                {
                    if (m_matchThreeAnalyzer.GetAllMatches(item, helpArray, false).Count > 0)
                    {
                        stopAction = false;
                        foreach (var t in helpArray)
                        {
                            if (t.CellModel.CellType == TypeOfCell.Cell_Full)
                            {
                                if (allItemList.Contains(t.CellModel.ItemOnCell))
                                {
                                    t.CellModel.ItemOnCell = null;
                                }
                            }
                        }
                        break;
                    }
                }
            }

            // Animates every full cell from row 1, pooled or not. The item's fade is stopped and
            // restarted, the item moves to its cell's local position shifted by -3 on z, and on
            // arrival FadeOut(0.01f) is called.
            for (int i = 1; i < m_currentLevelModel.rowsCount; i++)
            {
                for (int j = 0; j < m_currentLevelModel.columnsCount; j++)
                {
                    if (m_fieldCellsArray[i, j].CellModel.CellType == TypeOfCell.Cell_Full)
                    {
                        // The for-loop counters are shared by all the closures, so the callback
                        // must use this per-iteration copy of the cell.
                        MatchThreeCell tempObject = m_fieldCellsArray[i, j];
                        m_fieldCellsArray[i, j].CellModel.ItemOnCell.CurrentCell = m_fieldCellsArray[i, j];
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnStopFade(m_fieldCellsArray[i, j].CellModel.ItemOnCell);
                        m_fieldCellsArray[i, j].CellModel.ItemOnCell.FadeInTo(0.3f, null, 0.4f);
                        m_fieldCellsArray[i, j].CellModel.ItemOnCell.MoveToMatchThreeLocal(m_fieldCellsArray[i, j].transform.localPosition + new Vector3(0, 0, -3f), null, t =>
                        {
                            // Each arrival removes its item from the shuffled pool; items that
                            // were never pooled are not in it, so their Remove changes nothing.
                            // Once the pool is empty, colliders come back on, the no-more-matches
                            // flag is cleared and hint checking restarts.
                            tempTempList.Remove(tempObject.CellModel.ItemOnCell);
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnStopFade(tempObject.CellModel.ItemOnCell);
                            tempObject.CellModel.ItemOnCell.FadeOut(0.01f);
                            if (tempTempList.Count() == 0)
                            {
                                Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(true);
                                _noMorePotentionalMatches = false;
                                StartCheckForPotentialMatches();
                            }
                        }, 6f, 1f);
                    }
                }
            }
        }

        int GetCurrentLevel()
        {
            return m_levelModel.LevelNumber;
        }

        /// <summary>
        /// Unity calls this when the object is destroyed. Tiles on every cell are destroyed, and
        /// the handlers of this class, the analyzer and the factory are unregistered. The cursor is
        /// then reset and coroutines are stopped, so none of them keeps running on a torn-down
        /// field.
        /// </summary>
        void OnDestroy()
        {
            foreach (var item in m_fieldCellsArray)
            {
                foreach (var tile in item.CellModel.TilesOnCell)
                {
                    if (tile != null)
                        tile.Destroy();
                }
            }

            UnInitEvent();
            Singleton<ApplicationContainer>.Instance.SetDefaultCursor();
            StopAllCoroutines();
            m_matchThreeAnalyzer.UnInitEvents();
            m_factory.UnInitEvents();
        }

        /// <summary>
        /// Does nothing unless no item is moving or matching, no factory request is pending and a
        /// move was started. The end-of-level chain also re-enters here: see m_needLastBombing and
        /// m_onComplete below.
        /// </summary>
        void MoveEnd()
        {
            if (m_listOfMovingItems.Count == 0 && m_listOfMatchingItems.Count == 0 && m_factoryRequestCounter <= 0 && m_startMove)
            {
                // While balloons are on the field and goals remain, the balloon step comes first.
                // A balloon move that has started but not ended defers everything else. When no
                // balloon move has started, BalloonsMoveEndAction returning true defers it as
                // well.
                if (MatchThreeLineModel.AllBalloonsOnField.Count > 0 && !MatchThreeLineModel.IsAllGoalsComplete)
                {
                    if (_balloonsStartMove && !_balloonsEndMove)
                    {
                        return;
                    }
                    if (!_balloonsStartMove && !_balloonsEndMove && BalloonsMoveEndAction())
                    {
                        return;
                    }
                }
                // These flags describe the move just finished; clearing them here makes the next
                // move start from a fresh state.
                _balloonsStartMove = false;
                _balloonsEndMove = false;
                m_collapsedSomething = false;
                m_factoryRequestCounter = 0;
                m_isMoving = false;
                m_moveFromFactory = false;
                // Both are counted once before the loop, so tiles reloaded inside it don't change
                // the decision for later cells.
                bool needAddRockOre = GetTileCount(MatchThreeElementType.M3_Rock_Ore_1) > 0 || GetTileCount(MatchThreeElementType.M3_Rock_Ore_2) > 0;
                bool needReloadCloud = GetTileCount(MatchThreeElementType.M3_Clouds) > 0;
                bool showMoreRainbow = false;

                // The loop ends only when AddRainbowToField lowers m_rainbowWhenMoveEnd.
                // showMoreRainbow then keeps colliders off at the end of this method.
                while (m_rainbowWhenMoveEnd > 0)
                {
                    showMoreRainbow = true;
                    AddRainbowToField();
                }

                foreach (var item in m_fieldCellsArray)
                {
                    // m_isBalloonsGoneUp is cleared once no balloon is moving; while it stays set,
                    // items keep their current transform instead of being snapped.
                    if (_balloonsMoving.Count() == 0)
                    {
                        m_isBalloonsGoneUp = false;
                    }
                    if (item.CellModel.ItemOnCell != null && !m_isBalloonsGoneUp)
                    {
                        // Puts each item on its cell's position plus m_itemPosCorrection at scale
                        // 0.7, so every item ends the move aligned to the grid.
                        item.CellModel.ItemOnCell.transform.localPosition = item.transform.localPosition + m_itemPosCorrection;
                        item.CellModel.ItemOnCell.transform.localScale = new Vector3(0.7f, 0.7f, 0.7f);
                    }

                    if (needAddRockOre)
                    {
                        ReloadTileOnCell(item, MatchThreeElementType.M3_Rock_Ore_1, true);

                    }
                    if (needReloadCloud)
                    {
                        ReloadTileOnCell(item, MatchThreeElementType.M3_Clouds, true);
                    }
                }

                // A set m_eraseMove stops darkness and slime from spreading; the flag is consumed
                // here, so it covers only one move.
                if (!m_eraseMove)
                {
                    // Darkness or slime spreads to a random cell only if this move destroyed none
                    // of it and some is still on the field. The priority constant from GlobalConst
                    // is passed through.
                    if (!m_destroyedDakness && GetTileCount(MatchThreeElementType.M3_Darkness) > 0)
                    {
                        AddTileToRandomCell(MatchThreeElementType.M3_Darkness, Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_DARKNESS_PRIORITY);
                    }

                    if (!m_destroyedSlime && GetTileCount(MatchThreeElementType.M3_Slim) > 0)
                    {
                        AddTileToRandomCell(MatchThreeElementType.M3_Slim, Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SLIME_PRIORITY);
                    }
                }
                else
                {
                    m_eraseMove = false;
                }

                // Cleared so the next move judges spreading afresh.
                m_destroyedDakness = false;
                m_destroyedSlime = false;

                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMoveStart(false);
                m_blockedTileDestroyed = false;
                AddAnchorWhenMoveEnd();
                SetMoveStart(false);
                ShowMatchThreeTutorial(null, false);
                StartCheckForPotentialMatches();

                // Win and loss are judged only while goals are open. Once ShowLevelCompletePanel
                // has set IsAllGoalsComplete, CheckWinLevel is not run again.
                if (!MatchThreeLineModel.IsAllGoalsComplete)
                {
                    CheckWinLevel();
                }

                // LastBombing sets this when it fires bonuses. Starting it again here, after the
                // resulting cascade settles, repeats the bombing until no bomb or rainbow is left.
                if (m_needLastBombing)
                {
                    StartCoroutine(LastBombing());
                }
                // MoveToBomb sets this when the end-of-level chain is over; OnComplete then
                // replaces the normal end-of-move work below.
                if (m_onComplete)
                {
                    OnComplete();

                }
                else
                {
                    // CheckAddNewBalloon is called once for each missing balloon up to
                    // BalloonsOnField, but only while a task whose type name contains Balloon
                    // still has a positive counter. Example: 1 balloon on the field, 3 wanted and
                    // a balloon task at 2 give two calls.
                    if (MatchThreeLineModel.AllBalloonsOnField.Count < m_levelModel.ModelForMatchTree.BalloonsOnField)
                    {
                        for (int j = MatchThreeLineModel.AllBalloonsOnField.Count; j < m_levelModel.ModelForMatchTree.BalloonsOnField; j++)
                        {
                            if ((m_taskOneType.ToString().Contains("Balloon") && m_taskOneCounter > 0) || (m_taskTwoType.ToString().Contains("Balloon") && m_taskTwoCounter > 0))
                            {
                                CheckAddNewBalloon();
                            }
                        }
                    }
                    // Input is re-enabled only if the level goes on, no extra rainbow was placed
                    // in this call and the no-more-matches flag is clear.
                    // ShuffleNoMorePotentionalMatches clears that flag and turns colliders on
                    // itself when it finishes.
                    if (!MatchThreeLineModel.IsAllGoalsComplete && !showMoreRainbow && !_noMorePotentionalMatches)
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs once all goals are met. Input stops, and IsAllGoalsComplete is set so that MoveEnd
        /// skips balloon handling and CheckWinLevel. The panel and the completion event follow,
        /// then LastBombing after two seconds, then OnStartBombing(true) after two more.
        /// LastBombing runs in its own coroutine, so the final event can fire while it is still
        /// going.
        /// </summary>
        private IEnumerator ShowLevelCompletePanel()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColiders(false);

            MatchThreeLineModel.IsAllGoalsComplete = true;

            yield return new WaitForSeconds(1);

            Singleton<ApplicationContainer>.Instance.UIController.ShowMatchThreeLevelComplete(I2.Loc.LocalizationManager.GetTranslation("common/All_goals_complete"), null, 1.5f);

            Singleton<ApplicationContainer>.Instance.EventHolder.OnAllGoalsComplete();

            yield return new WaitForSeconds(2);

            StartCoroutine(LastBombing());

            yield return new WaitForSeconds(2);

            Singleton<ApplicationContainer>.Instance.EventHolder.OnStartBombing(true);
        }

        /// <summary>
        /// Fires the bonuses left on the field after the win. Cells without an item, or with a tile
        /// of Priority 200 or more, are skipped. If a bomb or rainbow is found, m_onComplete is
        /// cleared, each bomb not marked IsSwap collapses, and each rainbow acts on a random chip.
        /// m_needLastBombing then makes the next settled MoveEnd call this again. With nothing left
        /// to fire, MoveToBomb takes over.
        /// </summary>
        private IEnumerator LastBombing()
        {
            // Raises the move-start event with true; MoveEnd raises it with false when the cascade
            // has settled.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMoveStart(true);
            yield return new WaitForSeconds(0.5f);
            List<MatchThreeCell> tempBombsRainbowsList = new List<MatchThreeCell>();

            foreach (MatchThreeCell item in m_fieldCellsArray)////////////Temp bomb list
            {
                bool needBreak = false;
                if (item.CellModel.TilesOnCell.Count > 0)
                {
                    foreach (var tile in item.CellModel.TilesOnCell)
                    {
                        // MoveToBomb applies the same cut-off of 200 when choosing chip cells.
                        if (tile.Priority >= 200)
                        {
                            needBreak = true;
                            break;
                        }
                    }
                }
                if (needBreak == false && item.CellModel.ItemOnCell != null)
                {
                    MatchThreeElementType i = item.CellModel.ItemOnCell.CurrentMatchThreeType;
                    // The range test relies on the bomb types lying between M3_Bomb_1 and
                    // M3_Bomb_4 in the enum order.
                    if ((i >= MatchThreeElementType.M3_Bomb_1 && i <= MatchThreeElementType.M3_Bomb_4) || i == MatchThreeElementType.M3_Rainbow)
                    {
                        tempBombsRainbowsList.Add(item);
                    }
                    

                }
                   
            }
            yield return new WaitForSeconds(0.5f);
            if (tempBombsRainbowsList.Count > 0)///////////////if there are bonus
            {
               
                m_onComplete = false;

                foreach (MatchThreeCell cell in tempBombsRainbowsList)
                {
                    MatchThreeElementType i = cell.CellModel.ItemOnCell.CurrentMatchThreeType;
                    if (i >= MatchThreeElementType.M3_Bomb_1 && i <= MatchThreeElementType.M3_Bomb_4)
                    {
                        if (cell.IsSwap == false)
                        {
                            BombCollaps(cell);
                        }
                       
                        // The pause follows every bomb, including one skipped because IsSwap is
                        // set.
                        yield return new WaitForSeconds(0.3f);
                    }
                    else if (i == MatchThreeElementType.M3_Rainbow)//////// rainbow action
                    {
                        List<MatchThreeItem> shakeList = new List<MatchThreeItem>();
                        foreach (MatchThreeCell tempCell in m_fieldCellsArray)
                        {
                            if (tempCell.CellModel.ItemOnCell != null)
                            {
                                if (tempCell.CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Chip"))
                                {
                                    shakeList.Add(tempCell.CellModel.ItemOnCell);
                                }
                            }
                        }

                        if (shakeList.Count() > 0)
                        {
                            // Any chip on the field may be chosen. The rainbow runs in its own
                            // coroutine, and this loop does not wait for it.
                            int temp = Random.Range(0, shakeList.Count);
                            StartCoroutine(RainbowAction(cell.CellModel.ItemOnCell, shakeList[temp],false));
                        }
                    }
                }
                m_needLastBombing = true;
                MatchThreeLineModel.LastBombing = true;
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
                StartCoroutine(MoveToBomb());
            }

            yield return null;
        }

        /// <summary>
        /// Turns unused moves into bombs, only in profile mode 1. While moves and eligible chip
        /// cells remain, each step spends one move, updates the moves text and calls CreateBomb on
        /// a random chip cell with bombType 4 or 5 (integer Random.Range excludes 6), 0.15 s apart.
        /// LastBombing is then started once to fire the new bombs. Example: 3 moves and 2 chip
        /// cells give two bombs, leave 1 move and take the early exit. With no moves, or in another
        /// mode, the chain ends: the flags are cleared, m_onComplete is set and MoveEnd completes
        /// the level.
        /// </summary>
        private IEnumerator MoveToBomb()
        {
            StopCheckForPotentialMatches();
            if (m_movesCount > 0 && Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1)
            {
                List<MatchThreeCell> tempCellList = new List<MatchThreeCell>();
                foreach (MatchThreeCell item in m_fieldCellsArray)
                {
                    if (item.CellModel.ItemOnCell != null)
                    {
                        if (item.CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Chip"))
                        {
                            // Chips under a tile of Priority 200 or more are not turned into
                            // bombs.
                            bool needBreak = false;
                            if (item.CellModel.TilesOnCell.Count > 0)
                            {
                                foreach (var tile in item.CellModel.TilesOnCell)
                                {
                                    if (tile.Priority >= 200)
                                    {
                                        needBreak = true;
                                        break;
                                    }
                                }
                            }
                            if (!needBreak)
                            {
                                tempCellList.Add(item);
                            }
                        }
                    }
                }
                while (m_movesCount > 0 && tempCellList.Count() > 0)
                {
                    m_movesCount--;
                    ChangeMovesText(m_movesCount);
                    int temp = Random.Range(0, tempCellList.Count);
                    int bombType = Random.Range(4, 6);
                    CreateBomb(tempCellList[temp], bombType);
                    tempCellList.Remove(tempCellList[temp]);
                    yield return new WaitForSeconds(0.15f);

                    // Out of chip cells with moves left: LastBombing is started here and the
                    // coroutine stops, so it is not started a second time after the loop.
                    if (m_movesCount > 0 && tempCellList.Count() == 0)
                    {
                        StartCoroutine(LastBombing());
                        yield break;
                    }
                }

                StartCoroutine(LastBombing());
            }
            else
            {
                yield return new WaitForSeconds(0.5f);
                m_needLastBombing = false;
                MatchThreeLineModel.LastBombing = false;
                m_onComplete = true;
                MoveEnd();
            }

            yield return new WaitForSeconds(0.1f);
        }

        /// <summary>
        /// Win is tested before loss, so both task counters at zero win even if the last move
        /// brought m_movesCount to 0. A set m_onComplete blocks the win branch once the ending has
        /// run. Loss by running out of moves applies only in profile mode 1.
        /// </summary>
        private void CheckWinLevel()
        {
            if (m_taskOneCounter == 0 && m_taskTwoCounter == 0 && !m_onComplete)
            {
                StopCheckForPotentialMatches();
                Singleton<ApplicationContainer>.Instance.EventHolder.OnToggleMatchControls(false);
                StartCoroutine(ShowLevelCompletePanel());
            }
            else if (m_movesCount == 0 && Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1)
            {
                StopCheckForPotentialMatches();
                LoseLevel(I2.Loc.LocalizationManager.GetTranslation("common/M3_Lose_level"));
            }
        }
    }
}
