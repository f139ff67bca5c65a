/*
 * Runs balloons, the checks on neighbouring cells, and the level's win, lose and bomb steps for
 * the match-three level. A balloon is made by turning a chip at or beside a factory cell into a
 * balloon. Balloons climb toward lower row indices by swapping with the item in that cell, and
 * each finished swap chains the balloon that sat below into the freed cell. The shared
 * _balloonsMoving list and each item's IsBalloonMoveEnd flag track which balloons are still
 * animating. _balloonsEndMove is set once every balloon on the field reports done. Completion
 * turns leftover moves into score and stars before the base class finishes the level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using I2.Loc;
using Spine.Unity;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
        #region Balloons
        /// <summary>
        /// Swaps a balloon into EndCell with that cell's item. Both cells are marked Cell_In_Action
        /// and IsSwap for the whole animation, so other checks skip them. When the swap ends, the
        /// callback restores the cells, moves the bomb, rainbow and balloon references, and either
        /// chains the next balloon or checks whether all balloons are done.
        /// </summary>
        void BalloonMoveUp(MatchThreeMoveModel moveModel, bool isLastBalloon = false)
        {
            // The balloon below is looked up now, before the swap, because after the callback
            // StartCell holds the swapped-in item instead.
            var tempCell = CheckNeighborBalloons(moveModel.StartCell);
            moveModel.StartCell.CellModel.CellType = TypeOfCell.Cell_In_Action;
            moveModel.EndCell.CellModel.CellType = TypeOfCell.Cell_In_Action;
            moveModel.StartCell.IsSwap = true;
            moveModel.EndCell.IsSwap = true;
            // The target item is deactivated and both colliders are turned off, so input cannot
            // reach either item while the tween runs.
            moveModel.EndCell.CellModel.ItemOnCell.IsActive = false;
            moveModel.ItemToMove.SetCollider(false);
            moveModel.EndCell.CellModel.ItemOnCell.SetCollider(false);
            // The item stays in this list while it moves. Its IsBalloonMoveEnd flag is cleared so
            // the all-done scan in the callback counts it as still moving.
            _balloonsMoving.Add(moveModel.ItemToMove);
            moveModel.ItemToMove.IsBalloonMoveEnd = false;
            moveModel.ItemToMove.SwapMove(moveModel.ItemToMove, 
                moveModel.EndCell.CellModel.ItemOnCell, 
                delegate
                {
                    // The swap event is raised first. The cell states and the references carried
                    // on the move model are then written back, so StartCell gets the bomb and
                    // rainbow and EndCell gets the balloon.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnSwapTwoCells(moveModel.StartCell, moveModel.EndCell);
                    moveModel.StartCell.CellModel.CellType = TypeOfCell.Cell_Full;
                    moveModel.EndCell.CellModel.CellType = TypeOfCell.Cell_Full;
                    moveModel.StartCell.CellModel.BombOnCell = moveModel.BombOnCell;
                    moveModel.StartCell.CellModel.RainbowOnCell = moveModel.RainbowOnCell;
                    moveModel.EndCell.CellModel.BalloonOnCell = moveModel.BalloonOnCell;
                    moveModel.StartCell.CellModel.BalloonOnCell = null;
                    moveModel.StartCell.IsSwap = false;
                    moveModel.EndCell.IsSwap = false;
                    Debug.Log("FINISH= " + moveModel.ItemToMove.name);
                    moveModel.ItemToMove.IsBalloonMoveEnd = true;
                    _balloonsMoving.Remove(moveModel.EndCell.CellModel.ItemOnCell);
                    moveModel.StartCell.CellModel.ItemOnCell.SetCollider(true) ;
                    moveModel.EndCell.CellModel.ItemOnCell.SetCollider(true);

                    // Chaining: if a balloon sat directly below and its cell is Cell_Full again,
                    // it is moved up into the cell this balloon just left. For example, a balloon
                    // moving from row 5 to row 4 pulls a balloon at row 6 into row 5.
                    if (tempCell != null && tempCell.CellModel.CellType == TypeOfCell.Cell_Full)
                    {
                        MatchThreeMoveModel temp = new MatchThreeMoveModel();
                        temp.ItemToMove = tempCell.CellModel.ItemOnCell;
                        temp.StartCell = tempCell;
                        temp.EndCell = moveModel.StartCell;
                        // The bomb and rainbow are read from StartCell after the assignments
                        // above, so they carry forward into the chained move.
                        temp.BombOnCell = moveModel.StartCell.CellModel.BombOnCell;
                        temp.RainbowOnCell = moveModel.StartCell.CellModel.RainbowOnCell;
                        temp.BalloonOnCell = tempCell.CellModel.BalloonOnCell;
                        BalloonMoveUp(temp);
                    } else
                    {
                        // No chain follows, so every balloon on the field is scanned.
                        // _balloonsEndMove becomes true only if none of them has IsBalloonMoveEnd
                        // still false. An empty balloon list also counts as done.
                        bool last = true;
                        foreach (var balloon in MatchThreeLineModel.AllBalloonsOnField)
                        {
                            if (!balloon.IsBalloonMoveEnd)
                            {
                                last = false;
                                break;
                            }
                        }
                        if (last)
                            _balloonsEndMove = true;
                    }

                    // The collapse runs after the chain or the done check, with EndCell first
                    // because it now holds the balloon.
                    SwapCollapse(moveModel.EndCell, moveModel.StartCell, true, true);
                },
                2f, 1f);
        }

        /// <summary>
        /// Walks the same column from the row just above the item down to row 0. It returns false
        /// as soon as any cell there is in action, in wind, fogged or in a fog zone. An item on row
        /// 0 has nothing to scan, so the result is true.
        /// </summary>
        bool CheckForLastCellOnRow(MatchThreeItem matchThreeItem)
        {
            for (int i = matchThreeItem.CurrentCell.Row - 1; i >= 0; i--)
            {
                var cell = m_fieldCellsArray[i, matchThreeItem.CurrentCell.Column];
                if (cell.CellModel.CellType == TypeOfCell.Cell_In_Action ||
                    cell.CellModel.CellType == TypeOfCell.Cell_In_Wind ||
                    cell.CellModel.CellType == TypeOfCell.Cell_With_Fog ||
                    cell.CellModel.CellType == TypeOfCell.Cell_With_Fog_In_Zone
                    )
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the cell one row index lower, so the item must not be on row 0. The move is
        /// allowed only into an empty or full cell whose item is not a balloon type and which is
        /// not mid-swap. Every refusal also sets IsBalloonMoveEnd, so the all-done scan in
        /// BalloonMoveUp treats this balloon as finished.
        /// </summary>
        bool BalloonCanMoveUp(MatchThreeItem matchThreeItem)
        {
            var cell = m_fieldCellsArray[matchThreeItem.CurrentCell.Row - 1, matchThreeItem.CurrentCell.Column];

            switch (cell.CellModel.CellType)
            {
                case TypeOfCell.Cell_Emty:
                case TypeOfCell.Cell_Full:
                    {
                        // The type is matched by its enum name containing "Balloon", so any
                        // balloon variant blocks the move, whatever its colour.
                        if (cell.CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Balloon")
                            )
                        {
                            matchThreeItem.IsBalloonMoveEnd = true;
                            return false;
                        }
                        if (cell.IsSwap)
                        {
                            matchThreeItem.IsBalloonMoveEnd = true;
                            return false;
                        }
                        return true;
                    }
                // Any other cell state, such as in action, blocks the balloon.
                default:
                    {
                        matchThreeItem.IsBalloonMoveEnd = true;
                        return false;
                    }
            }
        }
        
        /// <summary>
        /// Returns the cell one row index higher in the same column when its item's type name
        /// contains "Balloon". This is the balloon that follows into a freed cell. On the last row,
        /// or when that cell has no item, the result is null.
        /// </summary>
        MatchThreeCell CheckNeighborBalloons(MatchThreeCell matchThreeCell)
        {
            //down cell check
            if (matchThreeCell.Row < m_levelModel.ModelForMatchTree.RowsCount - 1 &&
                m_fieldCellsArray[matchThreeCell.Row + 1, matchThreeCell.Column].CellModel.ItemOnCell != null)
            {
                if (m_fieldCellsArray[matchThreeCell.Row + 1, matchThreeCell.Column].CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Balloon")
                    )
                {
                    return m_fieldCellsArray[matchThreeCell.Row + 1, matchThreeCell.Column];
                }
            }

            return null;
        }

        /// <summary>
        /// Picks where to spawn a balloon in two passes. The factory cells themselves are tried
        /// first, and only if none qualifies are their left and right neighbours tried. One
        /// qualifying cell is chosen at random, turned into a balloon, and then collapsed.
        /// </summary>
        void CheckAddNewBalloon()
        {
            // Both passes share this list. It is empty when the second pass starts, because the
            // first pass returns whenever it found anything.
            var tempSpawnCells = new List<MatchThreeCell>();
            //check directly for add
            foreach (var item in MatchThreeLineModel.AllBalloonsFactoryOnField)
            {
                if (CheckItemForBalloons(item) != null)
                {
                    tempSpawnCells.Add(item);
                }
            }

            // A factory cell that qualifies directly always wins over the neighbours, so the side
            // pass runs only when no factory cell qualified.
            if (tempSpawnCells.Count > 0)
            {
                var tempCell = AddNewBalloon(tempSpawnCells);
                SwapCollapse(tempCell, null, false, true);
                return;
            }

            //check side for add
            foreach (var item in MatchThreeLineModel.AllBalloonsFactoryOnField)
            {
                //left side
                if (item.Column == 0)
                {
                    if (CheckItemForBalloons(m_fieldCellsArray[item.Row, item.Column + 1]) != null)
                    {
                        tempSpawnCells.Add(m_fieldCellsArray[item.Row, item.Column + 1]);
                    }
                }
                else if (item.Column == m_levelModel.ModelForMatchTree.ColumnsCount - 1)
                {
                    if (CheckItemForBalloons(m_fieldCellsArray[item.Row, item.Column - 1]) != null)
                    {
                        tempSpawnCells.Add(m_fieldCellsArray[item.Row, item.Column - 1]);
                    }
                }
                //center side
                else
                {
                    if (CheckItemForBalloons(m_fieldCellsArray[item.Row, item.Column + 1]) != null)
                    {
                        tempSpawnCells.Add(m_fieldCellsArray[item.Row, item.Column + 1]);
                    }

                    if (CheckItemForBalloons(m_fieldCellsArray[item.Row, item.Column - 1]) != null)
                    {
                        tempSpawnCells.Add(m_fieldCellsArray[item.Row, item.Column - 1]);
                    }
                }
            }

            // The same spawn-and-collapse step as the direct pass. If no neighbour qualifies
            // either, nothing is spawned.
            if (tempSpawnCells.Count > 0)
            {
                var tempCell = AddNewBalloon(tempSpawnCells);
                SwapCollapse(tempCell, null, false, true);
            }
        }

        /// <summary>
        /// A cell qualifies for a balloon only if it is Cell_Full, has no ice, and its item's type
        /// name contains "Chip". Otherwise the result is null.
        /// </summary>
        MatchThreeCell CheckItemForBalloons(MatchThreeCell matchThreeCell)
        {
            if (matchThreeCell.CellModel.CellType == TypeOfCell.Cell_Full)
            {
                if (matchThreeCell.CellModel.IceOnCell == null)
                {
                    if (matchThreeCell.CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Chip")
                    )
                    {
                        return matchThreeCell;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Turns the item on one randomly chosen cell into a balloon in place and registers it with
        /// the balloon lists. It returns that cell so the caller can collapse it. The list must not
        /// be empty, because Next(0) returns 0 and indexing an empty list throws.
        /// </summary>
        MatchThreeCell AddNewBalloon(List<MatchThreeCell> matchThreeCells)
        {
            global::System.Random rnd = new global::System.Random();
            var index = rnd.Next(matchThreeCells.Count);
            var tempItem = matchThreeCells[index].CellModel.ItemOnCell;
            MatchThreeElementType type = MatchThreeElementType.M3_None;
            int randomNum = 0;
            int colorName = 0;

            // With more than three level colours, the colour is redrawn until BalloonNaighborColor
            // finds no matching neighbour. With three or fewer, the first colour drawn is used
            // without that check.
            if (m_levelModel.ModelForMatchTree.LevelColors.Count > 3)
            {
                MatchItemColor randomColor = MatchItemColor.NONE;
                do
                {
                    randomNum = 0;
                    colorName = 0;
                    // Draws balloon types until one's numeric value minus 100 is in LevelColors.
                    // No draw can succeed if the level lists no matching colour, and then the loop
                    // never ends.
                    while (!m_levelModel.ModelForMatchTree.LevelColors.Contains(colorName - 100))
                    {
                        randomNum = rnd.Next(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_BALLOONS_TYPES.Count);
                        type = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_BALLOONS_TYPES[randomNum];
                        colorName = (int)type;
                    }

                    tempItem.MorphingRenderer.offset = new Vector2(-1, -1);

                    // The colour is the MatchItemColor member whose value is the drawn list index
                    // plus one. For example, index 0 gives the member with value 1. This needs a
                    // member for every index in MATCHTHREE_BALLOONS_TYPES, because GetName returns
                    // null for a missing value and Parse then throws.
                    string name = Enum.GetName(typeof(MatchItemColor), randomNum + 1);
                    MatchItemColor enumItemColor = MatchItemColor.NONE;
                    enumItemColor = (MatchItemColor)Enum.Parse(typeof(MatchItemColor), name);
                    // The type and colour are written to the item inside the loop, so the
                    // neighbour check judges the colour currently applied.
                    tempItem.CurrentMatchThreeType = type;
                    tempItem.IsItemColor = enumItemColor;

                    randomColor = enumItemColor;
                } while (!BalloonNaighborColor(matchThreeCells[index], randomColor));
                
                // A new balloon starts as not finished moving. Registering it makes the all-done
                // scan in BalloonMoveUp wait for it.
                tempItem.IsBalloonMoveEnd = false;
                MatchThreeLineModel.AddToAllBalloonsOnField(tempItem);
                MatchThreeLineModel.CreateBalloonsObject(tempItem.CurrentMatchThreeType, tempItem);
            }
            else
            {
                // The same draw as the branch above, with no neighbour-colour retry.
                while (!m_levelModel.ModelForMatchTree.LevelColors.Contains(colorName - 100))
                {
                    randomNum = rnd.Next(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_BALLOONS_TYPES.Count);
                    type = ApplicationContainer.Instance.GlobalConst.MATCHTHREE_BALLOONS_TYPES[randomNum];
                    colorName = (int)type;
                }

                tempItem.MorphingRenderer.offset = new Vector2(-1, -1);
                string name = Enum.GetName(typeof(MatchItemColor), randomNum + 1);
                MatchItemColor enumItemColor = MatchItemColor.NONE;
                enumItemColor = (MatchItemColor)Enum.Parse(typeof(MatchItemColor), name);
                tempItem.CurrentMatchThreeType = type;
                tempItem.IsItemColor = enumItemColor;
                tempItem.IsBalloonMoveEnd = false;
                MatchThreeLineModel.AddToAllBalloonsOnField(tempItem);
                MatchThreeLineModel.CreateBalloonsObject(tempItem.CurrentMatchThreeType, tempItem);
            }

            return matchThreeCells[index];
        }

        /// <summary>
        /// Returns false if a neighbour of the cell already has the given colour. Column 0 checks
        /// the right cell and the one above, the last column checks the left cell and the one
        /// above, and any other column checks right, left and above, where above means one row
        /// index lower. In the edge columns, the cell above is compared only when the side
        /// neighbour exists and holds an item.
        /// </summary>
        bool BalloonNaighborColor(MatchThreeCell matchThreeCell, MatchItemColor matchItemColor)
        {
            var temp = true;
            if (matchThreeCell.Column == 0)
            {
                if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column + 1] != null)
                {
                    if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column + 1].CellModel.ItemOnCell != null)
                    {
                        if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column + 1].CellModel.ItemOnCell.IsItemColor == matchItemColor ||
                        m_fieldCellsArray[matchThreeCell.Row - 1, matchThreeCell.Column].CellModel.ItemOnCell.IsItemColor == matchItemColor)
                            return temp = false;
                    }
                }
            }
            // This is a separate if, not an else, so a one-column field runs both edge checks.
            if (matchThreeCell.Column == m_currentLevelModel.ModelForMatchTree.ColumnsCount - 1)
            {
                if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column - 1] != null)
                {
                    if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column - 1].CellModel.ItemOnCell != null)
                    {
                        if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column - 1].CellModel.ItemOnCell.IsItemColor == matchItemColor ||
                        m_fieldCellsArray[matchThreeCell.Row - 1, matchThreeCell.Column].CellModel.ItemOnCell.IsItemColor == matchItemColor)
                            return temp = false;
                    }
                }
            }
            if (matchThreeCell.Column > 0 && matchThreeCell.Column < m_currentLevelModel.ModelForMatchTree.ColumnsCount - 1)
            {
                if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column + 1] != null)
                {
                    if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column + 1].CellModel.ItemOnCell != null)
                    {
                        if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column + 1].CellModel.ItemOnCell.IsItemColor == matchItemColor)
                            return temp = false;
                    }
                }
                if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column - 1] != null)
                {
                    if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column - 1].CellModel.ItemOnCell != null)
                    {
                        if (m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column - 1].CellModel.ItemOnCell.IsItemColor == matchItemColor)
                            return temp = false;
                    }
                }
                if (m_fieldCellsArray[matchThreeCell.Row - 1, matchThreeCell.Column] != null)
                {
                    if (m_fieldCellsArray[matchThreeCell.Row - 1, matchThreeCell.Column].CellModel.ItemOnCell != null)
                    {
                        if (m_fieldCellsArray[matchThreeCell.Row - 1, matchThreeCell.Column].CellModel.ItemOnCell.IsItemColor == matchItemColor)
                            return temp = false;
                    }
                }
            }
            return temp;
        }

        /// <summary>
        /// Lifts the balloon one world unit while it fades over 3 seconds. The cell is kept flagged
        /// as swapping until the move ends. The completion callback then frees the cell, hides the
        /// sprite, marks that something collapsed, and restarts moves.
        /// </summary>
        void BalloonFlyAway(MatchThreeItem matchThreeItem)
        {
            _balloonsMoving.Add(matchThreeItem);
            // The start position is saved now, so the target is one unit above where the balloon
            // was when it was released.
            var endPosition = matchThreeItem.transform.position;
            matchThreeItem.FadeIn(3f);
            matchThreeItem.CurrentCell.IsSwap = true;
            matchThreeItem.MoveToMatchThree(endPosition + new Vector3(0, 1, 0), null, delegate (float t)
            {
                matchThreeItem.CurrentCell.IsSwap = false;
                m_collapsedSomething = true;
                SetMoveStart(true);
                // The cell becomes empty and the sprite alpha drops to 0. The item object itself
                // is kept, and only the balloon object on the cell is destroyed.
                matchThreeItem.CurrentCell.CellModel.CellType = TypeOfCell.Cell_Emty;
                matchThreeItem.SpriteRenderer.color = new Color(matchThreeItem.SpriteRenderer.color.r, matchThreeItem.SpriteRenderer.color.g, matchThreeItem.SpriteRenderer.color.b, 0);
                matchThreeItem.MorphingRenderer.offset = new Vector2(-1, -1);
                // Leaving _balloonsMoving here marks the balloon as no longer animating for code
                // that checks the list.
                _balloonsMoving.Remove(matchThreeItem);
                Destroy(matchThreeItem.CurrentCell.CellModel.BalloonOnCell);
            }, 3f, 1f);
        }
        
        #endregion

        #region Cells without automatic blocks
        /// <summary>
        /// True when any of the four orthogonal neighbours is a full cell without ice. The checks
        /// run below, above, right and left, stopping at the first hit. Neighbours that would fall
        /// outside the field are skipped by the bounds checks, so a corner cell tests only two.
        /// </summary>
        bool CheckNeighborsForAllBlocks(MatchThreeCell matchThreeCell)
        {
            //light below
            if (matchThreeCell.Row >= 0 &&
                matchThreeCell.Row < m_levelModel.ModelForMatchTree.RowsCount - 1 &&
                CheckNeighborsForLeftSideBlocks(m_fieldCellsArray[matchThreeCell.Row + 1, matchThreeCell.Column]))
            {
                return true;
            }

            //light above
            if (matchThreeCell.Row > 0 &&
                matchThreeCell.Row <= m_levelModel.ModelForMatchTree.RowsCount - 1 &&
                CheckNeighborsForLeftSideBlocks(m_fieldCellsArray[matchThreeCell.Row - 1, matchThreeCell.Column]))
            {
                return true;
            }

            //light right
            if (matchThreeCell.Column >= 0 &&
                matchThreeCell.Column < m_levelModel.ModelForMatchTree.ColumnsCount - 1 &&
                CheckNeighborsForLeftSideBlocks(m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column + 1]))
            {
                return true;
            }

            //light left
            if (matchThreeCell.Column > 0 &&
                matchThreeCell.Column <= m_levelModel.ModelForMatchTree.ColumnsCount - 1 &&
                CheckNeighborsForLeftSideBlocks(m_fieldCellsArray[matchThreeCell.Row, matchThreeCell.Column - 1]))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// A cell passes only when it is Cell_Full and has no ice. Every other state fails, empty
        /// included.
        /// </summary>
        bool CheckNeighborsForLeftSideBlocks(MatchThreeCell matchThreeCell)
        {
            var type = matchThreeCell.CellModel.CellType;

            if (type != TypeOfCell.Cell_Full ||
                matchThreeCell.CellModel.IceOnCell != null)
            {
                return false;
            }

            return true;
        }
        #endregion

        #region Level controller

        /// <summary>
        /// Ends a won level. Leftover moves are scored, stars are worked out from the final score,
        /// hammers are granted, and the results are stored in m_levelData before events are
        /// unhooked and the base class completes.
        /// </summary>
        public override void OnComplete()
        {
            StopCheckForPotentialMatches();
            // With a profile mode above 0, the remaining moves are scored directly. In mode 0, the
            // moves left from the timeless allowance are scored when any remain. For example, an
            // allowance of 30 with 22 used sets m_movesCount to 8 before MovesToScore. Otherwise
            // the per-move bonus of MovesToScoreLevelComplete is used.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode > 0)
                MovesToScore();
            else
            {
                if ((Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TIMELESS_MOVES_COUNT - m_movesCount) > 0)
                {
                    m_movesCount = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TIMELESS_MOVES_COUNT - m_movesCount;
                    MovesToScore();
                }
                else
                    MovesToScoreLevelComplete();
            }
            // Stars use strict thresholds scaled by TotalScore. For example, if TotalScore times
            // the three-star factor is 1500 and the score is 1500, the level does not get three
            // stars and falls to the two-star test. Profile mode 0 then overrides the result to 3.
            int stars = (m_currentLevelModel.TotalScore * ApplicationContainer.Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR < m_score) ? 3 :
                (m_currentLevelModel.TotalScore * ApplicationContainer.Instance.GlobalConst.NEEDE_SCORE_FOR_TWO_STAR < m_score) ? 2 : 1;
            
            
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 0)
                stars = 3;
            
            // One hammer for each star above the first, so 0 to 2 are added to the erase count.
            int hammersEarned = stars - 1;

            m_eraseCount += hammersEarned;

            ApplicationContainer.Instance.EventHolder.OnInventoryCounterChanged();

            // BaseScore keeps the unrounded score, and Score stores it rounded to the nearest
            // integer.
            m_levelData.BaseScore = m_score;

            m_levelData.Score = Mathf.RoundToInt(m_score);
            m_levelData.LevelNumber = m_levelModel.LevelNumber;
            m_levelData.StarCount = stars;
            m_levelData.HammerCount = m_eraseCount;
            m_levelData.EnabledNonconsumableBoosts = m_nonConsumableLevelBoosts;

            // If erase mode is still active, the cursor is reset before the events are unhooked.
            if (m_eraseActive) ApplicationContainer.Instance.SetDefaultCursor();
            UnInitEvent();
            base.OnComplete();
        }

        /// <summary>
        /// Adds a bonus for each move not used, out of the level's movesCount. The first half plus
        /// one of the ticks earn V1 and the rest earn V2, with one extra V2 when the count is odd.
        /// For example, 5 ticks give 3 V1 and 3 V2, while 4 ticks give 3 V1 and 1 V2. Zero or
        /// negative ticks add nothing.
        /// </summary>
        void MovesToScoreLevelComplete()
        {
            int ticks = m_currentLevelModel.movesCount - m_movesCount;
            if (ticks > 0)
            {
                int v1 = ticks / 2;
                for (int i = 0; i < ticks; i++)
                {
                    if (i <= v1)
                        m_score += ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_ONE_MOVE_V1;
                    else
                        m_score += ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_ONE_MOVE_V2;
                }
                if (ticks % 2 > 0)
                    m_score += ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_ONE_MOVE_V2;
            }

        }
        #endregion

        #region Lose level

        /// <summary>
        /// Shows the localized lose message, counts the loss, and raises the lose post-action
        /// event. The count is raised right after the dialog opens, not when it closes.
        /// </summary>
        void OnLoseLevel()
        {
            LoseLevel(LocalizationManager.GetTranslation("common/M3_Lose_level"));
            MatchThreeLineModel.LoseLevelCount++;
            ApplicationContainer.Instance.EventHolder.OnLevelLosePostAction();

        }

        /// <summary>
        /// Shows a message dialog whose action returns to the map.
        /// </summary>
        void LoseLevel(string message)
        {
            ApplicationContainer.Instance.UIController.ShowMessageDialog(message,
                   null, null, new Action(OnExitToMap));
        }
        #endregion

        #region Explosion

        /// <summary>
        /// On certain level numbers, the first bomb explosion records its tutorial step in the game
        /// state. It then closes the tutorial step, re-enables the match controls and restarts the
        /// potential-match check. The state key stops this from running again in later plays. After
        /// that, the explosion sound plays and the bomb's cells are collected and collapsed.
        /// </summary>
        void BombCollaps(MatchThreeCell currentCell, MatchThreeCell bCell = null)
        {
            if (m_currentLevelModel.LevelNumber == 4)
            {
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 103.ToString()))
                {

                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 103.ToString(), 1);
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                    ApplicationContainer.Instance.EventHolder.OnToggleMatchControls(true);
                    ApplicationContainer.Instance.EventHolder.OnStartCheckForPotentialMatches();
                }
            }

            if (m_currentLevelModel.LevelNumber == 9)
            {
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 107.ToString()))
                {

                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 107.ToString(), 1);
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                    ApplicationContainer.Instance.EventHolder.OnToggleMatchControls(true);
                    ApplicationContainer.Instance.EventHolder.OnStartCheckForPotentialMatches();
                }
            }
            if (m_currentLevelModel.LevelNumber == 19)
            {
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 111.ToString()))
                {

                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 111.ToString(), 1);
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                    ApplicationContainer.Instance.EventHolder.OnToggleMatchControls(true);
                    ApplicationContainer.Instance.EventHolder.OnStartCheckForPotentialMatches();
                }
            }
            if (m_currentLevelModel.LevelNumber == 54)
            {
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 129.ToString()))
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 129.ToString(), 1);
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                    ApplicationContainer.Instance.EventHolder.OnToggleMatchControls(true);
                    ApplicationContainer.Instance.EventHolder.OnStartCheckForPotentialMatches();
                }
            }

            ApplicationContainer.Instance.AudioController.PlaySound("m3/vzryv_bomby");

            // sortAction captures this variable, not the list it holds now. The list assigned in
            // the switch is the one TotalCollapse receives when the explosion animation calls
            // back.
            var tempExplosionList = new List<MatchThreeCell>();
            Action sortAction = delegate
            {
                TotalCollapse(tempExplosionList, true, false);
            };

            // Only full or empty cells explode. Any other cell state, or an item that is not one
            // of the four bomb types, leaves only the sound and tutorial step above.
            if (currentCell.CellModel.CellType == TypeOfCell.Cell_Full ||
                currentCell.CellModel.CellType == TypeOfCell.Cell_Emty)
            {
                switch (currentCell.CellModel.ItemOnCell.CurrentMatchThreeType)
                {
                    // Bomb level N collects cells within radius N and passes N + 0.5 to the
                    // explosion animation. It adds the rainbow score and the regular score for
                    // that level, and m_boostBeOnCloud is overwritten with the cloud check for
                    // this cell and bCell.
                    case MatchThreeElementType.M3_Bomb_1:
                        {
                            tempExplosionList = BombExplosion(currentCell, 1);
                            AddRainbowScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_1);
                            CreateBombAnimExplosion(currentCell, 1.5f, sortAction);
                            CalculateScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_BOMB_1);
                            m_boostBeOnCloud = CheckCellForClouds(currentCell, bCell);
                            break;
                        }
                    case MatchThreeElementType.M3_Bomb_2:
                        {
                            tempExplosionList = BombExplosion(currentCell, 2);
                            AddRainbowScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_2);
                            CreateBombAnimExplosion(currentCell, 2.5f, sortAction);
                            CalculateScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_BOMB_2);
                            m_boostBeOnCloud = CheckCellForClouds(currentCell, bCell);
                            break;
                        }
                    case MatchThreeElementType.M3_Bomb_3:
                        {
                            tempExplosionList = BombExplosion(currentCell, 3);
                            AddRainbowScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_3);
                            CreateBombAnimExplosion(currentCell, 3.5f, sortAction);
                            CalculateScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_BOMB_3);
                            m_boostBeOnCloud = CheckCellForClouds(currentCell, bCell);
                            break;
                        }
                    case MatchThreeElementType.M3_Bomb_4:
                        {
                            tempExplosionList = BombExplosion(currentCell, 4);
                            AddRainbowScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_4);
                            CreateBombAnimExplosion(currentCell, 4.5f, sortAction);
                            CalculateScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_BOMB_4);
                            m_boostBeOnCloud = CheckCellForClouds(currentCell, bCell);
                            break;
                        }
                }
            }
        }

        #endregion
    }
}
