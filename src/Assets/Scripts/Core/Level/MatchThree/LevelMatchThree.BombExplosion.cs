/*
 * Resolves a bomb detonation on the match-three board. BombExplosion takes a bomb cell and a
 * radius, reads a square pattern of that size from the level's explosion markup, and walks the
 * board cells the pattern covers, clamped to the board edges. Marked cells are collected and their
 * item colliders turned off. Any bomb item among them is set off by a recursive call with its own
 * radius, adding its score and animation. Covered cells with items also get a directional
 * animation from BombExplosionEffect, and the collected items are queued in m_listOfMatchingItems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models;
using Assets.Scripts.System.DataBase.Models.Level;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
        /// <summary>
        /// Returns the cells destroyed by a bomb of radius coef, including those from chained
        /// bombs, so a cell can appear more than once. coef is a 1-based index into
        /// ExplosionsMarkup, so it must be at least 1, and that entry must hold at least
        /// (2*coef+1)^2 values.
        /// </summary>
        private List<MatchThreeCell> BombExplosion(MatchThreeCell currentCell, int coef)
        {
            List<MatchThreeCell> result = new();

            int row = currentCell.Row;
            int column = currentCell.Column;
            
            // The square is clamped to the board. For example, coef 2 at row 1, column 5 on an 8x8
            // board gives rows 0..3 and columns 3..7.
            int startColumn = column - coef;
            if (startColumn < 0)
            {
                startColumn = 0;
            }
            int startRow = row - coef;
            if (startRow < 0)
            {
                startRow = 0;
            }
            
            int endColumn = column + coef;
            if (endColumn >= m_currentLevelModel.columnsCount)
            {
                endColumn = m_currentLevelModel.columnsCount - 1;
            }
            int endRow = row + coef;
            if (endRow >= m_currentLevelModel.rowsCount)
            {
                endRow = m_currentLevelModel.rowsCount - 1;
            }

            // The flat mask is copied row by row into a (2*coef+1)-sided square. For coef 1 that
            // is 9 values, with index 4 as the center.
            int explosionExtraLength = coef * 2 + 1;
            int[,] explosionMarkup = new int[explosionExtraLength, explosionExtraLength];
            List<int> explosionMask = m_bombsExplosionsModel.ExplosionsMarkup[coef - 1];
            int i = 0, k = 0;
            for (; i < explosionExtraLength; i++)
            {
                for (int j = 0; j < explosionExtraLength; j++)
                {
                    explosionMarkup[i, j] = explosionMask[k++];
                }
            }

            if (currentCell.CellModel.BombOnCell != null)
            {
                Destroy(currentCell.CellModel.BombOnCell.gameObject);
            }
            // The bomb cell is cleared before the scan. If the mask covers it, it is collected as
            // an empty cell whose item type is M3_None, so it cannot set itself off again.
            currentCell.IsSwap = false;

            currentCell.CellModel.CellType = TypeOfCell.Cell_Emty;
            currentCell.CellModel.ItemOnCell.CurrentMatchThreeType = MatchThreeElementType.M3_None;
            for (int model = startRow, n = 0; model <= endRow; model++, n++)
            {
                for (int mark = startColumn, m = 0; mark <= endColumn; mark++, m++)
                {
                    // These map a board cell into the mask square, which is centred on the bomb.
                    // With the example above, board cell (0,3) reads mask entry [1,0]; clamping
                    // means the trimmed mask rows and columns are never read.
                    int xMatrix = model - row + coef;
                    int yMatrix = mark - column + coef;

                    // A positive mask value marks a cell for destruction.
                    if (explosionMarkup[xMatrix, yMatrix] > 0)
                    {
                        var cell = m_fieldCellsArray[model, mark];
                        
                        // Only these cell types are collected; any other type under a positive
                        // mask value is left untouched.
                        switch (cell.CellModel.CellType)
                        {
                            case TypeOfCell.Cell_Emty:
                            case TypeOfCell.Cell_Full:
                            case TypeOfCell.Cell_Virtual_Hold:
                            case TypeOfCell.Cell_Virtual_Hold_Matching:
                            case TypeOfCell.Cell_Ore:
                                result.Add(cell);
                                if (cell.CellModel.ItemOnCell != null)
                                {
                                    cell.CellModel.ItemOnCell.SetCollider(false);
                                }
                                // Virtual hold cells are collected but never chain. Other cells
                                // chain only when their item allows bomb destruction.
                                if (cell.CellModel.CellType != TypeOfCell.Cell_Virtual_Hold_Matching && cell.CellModel.CellType != TypeOfCell.Cell_Virtual_Hold && 
                                    cell.CellModel.ItemOnCell != null && cell.CellModel.ItemOnCell.IsDestroyByBomb)
                                {
                                    switch (cell.CellModel.ItemOnCell.CurrentMatchThreeType)
                                    {
                                        // Each bomb level triggers a recursive explosion of the
                                        // same radius, 1 to 4, and an animation scaled to radius
                                        // plus 0.5. Because the chained cell was cleared inside
                                        // that call, a later pass over it no longer sees a bomb.
                                        case MatchThreeElementType.M3_Bomb_1:
                                            DecreaseFactoryRequest();
                                            result.AddRange(BombExplosion(cell, 1));
                                            CreateBombAnimExplosion(cell,1.5f);
                                            AddRainbowScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_1 + ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_1);
                                            CalculateScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_BOMB_1);
                                            break;
                                        case MatchThreeElementType.M3_Bomb_2:
                                            DecreaseFactoryRequest();
                                            result.AddRange(BombExplosion(cell, 2));
                                            CreateBombAnimExplosion(cell,2.5f);
                                            AddRainbowScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_2 + ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_1);
                                            CalculateScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_BOMB_2);
                                            break;
                                        case MatchThreeElementType.M3_Bomb_3:
                                            DecreaseFactoryRequest();
                                            result.AddRange(BombExplosion(cell, 3));
                                            CreateBombAnimExplosion(cell,3.5f);
                                            AddRainbowScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_3 + ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_1);
                                            CalculateScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_BOMB_3);
                                            break;
                                        case MatchThreeElementType.M3_Bomb_4:
                                            DecreaseFactoryRequest();
                                            result.AddRange(BombExplosion(cell, 4));
                                            CreateBombAnimExplosion(cell,4.5f);
                                            AddRainbowScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_4 + ApplicationContainer.Instance.GlobalConst.MATCHTHREE_RAINBOW_SCORE_BOMB_1);
                                            CalculateScore(ApplicationContainer.Instance.GlobalConst.MATCHTHREE_SCORE_BOMB_4);
                                            break;
                                    }
                                }
                                break;
                        }
                    }

                    // Zero and positive mask values both get the visual effect, so a zero marks a
                    // cell that only animates. Negative values are skipped entirely.
                    if (explosionMarkup[xMatrix, yMatrix] >= 0)
                    {
                        var cell = m_fieldCellsArray[model, mark];
                        BombExplosionEffect(currentCell, cell, coef);
                    }
                }
            }
            
            // Items from cells still flagged IsSwap are left out. Contains keeps an item from
            // being queued twice when chained explosions overlap.
            foreach (var cell in result)
            {
                if (!m_listOfMatchingItems.Contains(cell.CellModel.ItemOnCell) && !cell.IsSwap)
                    m_listOfMatchingItems.Add(cell.CellModel.ItemOnCell);
            }

            return result;
        }

        /// <summary>
        /// Picks a knock-back animation for the item on explodedCell from its position relative to
        /// the bomb; cells without an item are ignored. explosionCoef is not read here.
        /// </summary>
        private void BombExplosionEffect(MatchThreeCell bombCell, MatchThreeCell explodedCell, int explosionCoef)
        {
            if (explodedCell.CellModel.ItemOnCell == null)
                return;

            int x = bombCell.Row;
            int y = bombCell.Column;

            int x2 = explodedCell.Row;
            int y2 = explodedCell.Column;

            var animator =  explodedCell.CellModel.ItemOnCell.MorphingRenderer.GetComponent<Animator>();
            // Idle is played first. A cell in the bomb's own row and column matches no branch, so
            // it ends in Idle.
            animator.Play("Idle");
            // A smaller row index than the bomb plays the Up set, and a larger one the Bottom set.
            // A smaller column picks the left-hand animation and a larger one the right-hand
            // animation.
            if (x > x2)
            {
                if (y == y2)
                {
                    animator.Play("Up");
                    
                }
                else if (y > y2)
                {
                    animator.Play("LT_diagonal");
                }
                else if (y < y2)
                {
                    animator.Play("RT_diagonal");
                }
            }
            else if (x == x2)
            {
                if (y > y2)
                {
                    animator.Play("Left");
                }
                else if (y < y2)
                {
                    animator.Play("Right");
                }
            }
            else if (x < x2)
            {
                if (y == y2)
                {
                    animator.Play("Bottom");
                }
                else if (y > y2)
                {
                    animator.Play("LB_diagonal");
                }
                else if (y < y2)
                {
                    animator.Play("RB_diagonal");
                }
            }
        }
        
        
        private Vector3 m_itemPosCorrection = new(0, 0, -3);
        private Vector3 m_hammerAnimOffset = new(0.55f, -0.35f, -50);
        
        private MatchThreeElementType m_taskOneType = MatchThreeElementType.M3_None;
        private MatchThreeElementType m_taskTwoType = MatchThreeElementType.M3_None;

        private List<MatchThreeItem> m_listOfMovingItems = new();
        /// <summary>
        /// Filled by BombExplosion with the items of destroyed cells, one entry per item.
        /// </summary>
        private List<MatchThreeItem> m_listOfMatchingItems = new();

        private int _movesToAnotherAnchor = 2;
        private List<MatchThreeItem> _balloonsMoving = new List<MatchThreeItem>();
    }
}
