/*
 * Connects the match-three level to the global event holder, builds tile sprites from neighbour
 * checks, and turns swaps into collapses. When an item moves, SwapCollapse asks the analyzer for
 * the matches around both cells. It then fires bomb or rainbow boosts, charges moves, and hands
 * groups of three or more to TotalCollapse. Otherwise it animates the swap back. TotalCollapse
 * scores items, spreads clouds, updates tiles and may create a bomb. These methods share
 * m_listOfMatchingItems, m_listOfMovingItems, m_factoryRequestCounter, m_boostBeOnCloud and
 * m_AnalysisCoroutine, which a hand move stops and later branches restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models;
using Assets.Scripts.System.DataBase.Models.Level;
using DG.Tweening;
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
        #region Init
        /// <summary>
        /// Subscribes every level handler to the shared EventHolder. Each += here has a matching -=
        /// in UnInitEvent, and the two must stay paired. Calling InitEvent twice without
        /// UnInitEvent would add each handler a second time, so each event would run it twice.
        /// </summary>
        private void InitEvent()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwapCollapseEvent += SwapCollapse;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwapTwoCellsEnvent += SwapTwoCells;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseActivateEvent += EraseToggle;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseDeactivateEvent += EraseDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseCellEvent += EraseCell;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombCollapsEvent += BombCollaps;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowMatchThreeTutorialEvent += ShowMatchThreeTutorial;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnReloadButtonClickEvent += OnRestart;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStartCheckForPotentialMatchesEvent += StartCheckForPotentialMatches;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStopCheckForPotentialMatchesEvent += StopCheckForPotentialMatches;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMoveEndEvent += MoveEnd;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColidersEvent += ActivityChangeColiders;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowHammerHighLightEvent += ShowHammerHighLight;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemMatchFactoryEvent += DecreaseFactoryRequest;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGenerateSquareTileEvent += GenerateSquareTile;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetIsFallingEvent += SetIsFalling;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMoveStartEvent += SetMoveStart;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelLoseEvent += OnLoseLevel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWinLevelCommandEvent += ConsoleWinLevel;
        }

        private void UnInitEvent()
        {
            // Teardown can run when the singleton instance is already null, so the method returns
            // before it touches EventHolder.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwapCollapseEvent -= SwapCollapse;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwapTwoCellsEnvent -= SwapTwoCells;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseActivateEvent -= EraseToggle;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseDeactivateEvent -= EraseDeactivate;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnEraseCellEvent -= EraseCell;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBombCollapsEvent -= BombCollaps;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowMatchThreeTutorialEvent -= ShowMatchThreeTutorial;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnReloadButtonClickEvent -= OnRestart;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStartCheckForPotentialMatchesEvent -= StartCheckForPotentialMatches;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnStopCheckForPotentialMatchesEvent -= StopCheckForPotentialMatches;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMoveEndEvent -= MoveEnd;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMatchThreeItemsActivityChangeColidersEvent -= ActivityChangeColiders;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowHammerHighLightEvent -= ShowHammerHighLight;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemMatchFactoryEvent -= DecreaseFactoryRequest;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGenerateSquareTileEvent -= GenerateSquareTile;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetIsFallingEvent -= SetIsFalling;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMoveStartEvent -= SetMoveStart;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelLoseEvent -= OnLoseLevel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWinLevelCommandEvent -= ConsoleWinLevel;
            MatchThreeLineModel.InitMatchThreeLineModel();
        }

        #endregion
        #region LineLevelSprite
        /// <summary>
        /// The atlas lookup uses the enum member name as the sprite name, so M3_Generator looks up
        /// a sprite named "M3_Generator".
        /// </summary>
        public Sprite GetSprite(MatchThreeElementType currentType)
        {
            return m_spriteAtlas.GetSprite(currentType.ToString());
        }
        #endregion
        #region Level_Build

        /// <summary>
        /// Resets the moving-item list and the per-level counters so a rebuilt level starts with
        /// zero moves, rainbow score and pending factory requests.
        /// </summary>
        private void ResetVariables()
        {
            m_listOfMovingItems.Clear();
            m_rainbowScore = 0;
            m_movesCount = 0;
            m_rainbowScore = 0;
            m_factoryRequestCounter = 0;
        }

        private void LevelBuildComplete()
        {

        }
        #endregion
        #region ButtonsAction

        /// <summary>
        /// Generate sprites for current item, use this atlas
        /// </summary>
        /// <param name="coords">Row & column in current cell</param>
        /// <param name="spritePrefix">Same prefix as on sprite, start name for match three item</param>
        /// <returns>List of four sprites in order of quarter item</returns>
        public List<Sprite> GenerateTiledSprites(Vector2 coords, string spritePrefix,
            MatchThreeElementType currentType,
            LevelModel levelModel)
        {
            // Forwards to the full overload with fromMarkup set to true.
            return GenerateTiledSprites(coords, spritePrefix, currentType, levelModel, true);
        }

        /// <summary>
        /// Returns eight entries, two for each quarter 1 to 4. The first entry of each pair is the
        /// quarter sprite and the second is the corner sprite prefix + "_C" + quarter, or null. For
        /// quarter i the sprite sits at index 2(i-1) and the corner at 2(i-1)+1. For example,
        /// quarter 3 with a corner fills index 4 with its quarter sprite and index 5 with prefix +
        /// "_C3".
        /// </summary>
        public List<Sprite> GenerateTiledSprites(Vector2 coords, string spritePrefix, MatchThreeElementType currentType, LevelModel levelModel,bool fromMarkup)
        {
            var returnList = new List<Sprite>();
            var needAngle = false;
            for (var i = 1; i <= 4; i++)
            {
                returnList.Add(GenerateQuarterSprite(i, (int)coords.x, (int)coords.y
                    , spritePrefix
                    , currentType, levelModel,fromMarkup, false, out needAngle));
                if (needAngle)
                {
                    // needAngle is the out value that GenerateQuarterSprite set for this quarter,
                    // so the corner is chosen from that quarter's neighbour checks.
                    returnList.Add(m_spriteAtlas.GetSprite(spritePrefix + "_C" + i));
                }
                else
                {
                    returnList.Add(null);
                }
            }

            return returnList;
        }

        /// <summary>
        /// Builds a tile that ignores its neighbours. forceMakeSquare skips every neighbour check,
        /// so each quarter falls through to the "_HV" sprite and every corner slot is null.
        /// Coordinates 0,0 and fromMarkup false are never read on that path. M3_None and M3_Factory
        /// still yield nulls, and M3_Generator still yields its single sprite.
        /// </summary>
        public List<Sprite> GenerateSquareTile(string spritePrefix, MatchThreeElementType currentType)
        {
            var returnList = new List<Sprite>();
            var needAngle = false;
            for (var i = 1; i <= 4; i++)
            {
                returnList.Add(GenerateQuarterSprite(i, 0, 0
                    , spritePrefix
                    , currentType, m_currentLevelModel, false, true, out needAngle));
                returnList.Add(null);
            }
            
            return returnList;
        }
        
        /// <summary>
        /// Picks one quarter of a cell's tile from three neighbour tests: the diagonal neighbour,
        /// the horizontal neighbour and the vertical neighbour on that quarter's side. The vectors
        /// map quarter 1 to top-left, 2 to top-right, 3 to bottom-left and 4 to bottom-right. Each
        /// test asks the analyzer whether that neighbour has the same type.
        /// </summary>
        private Sprite GenerateQuarterSprite(int quarter, int row, int column, string spritePrefix,
            MatchThreeElementType currentType,
            LevelModel levelModel,bool fromMarkup, bool forceMakeSquare,out bool needAngle)
        {
            // These types have no tile graphics, so the quarter is null and there is no corner.
            if (currentType == MatchThreeElementType.M3_None ||
                currentType == MatchThreeElementType.M3_Factory)
            {
                needAngle = false;
                return null;
            }

            // A generator uses one whole sprite named after its type for every quarter, with no
            // neighbour checks.
            if (currentType == MatchThreeElementType.M3_Generator)
            {
                needAngle = false;
                return GetSprite(currentType);
            }

            var firstVector = Vector2.zero;
            var secondVector = Vector2.zero;
            var thirdVector = Vector2.zero;
            // Only quarters 1 to 4 are passed in. Any other value would leave all three vectors at
            // zero.
            switch (quarter)
            {
                case 1:
                    firstVector = Vector2.left + Vector2.up;
                    secondVector = Vector2.left;
                    thirdVector = Vector2.up;
                    break;
                case 2:
                    firstVector = Vector2.right + Vector2.up;
                    secondVector = Vector2.right;
                    thirdVector = Vector2.up;
                    break;
                case 3:
                    firstVector = Vector2.left + Vector2.down;
                    secondVector = Vector2.left;
                    thirdVector = Vector2.down;
                    break;
                case 4:
                    firstVector = Vector2.right + Vector2.down;
                    secondVector = Vector2.right;
                    thirdVector = Vector2.down;
                    break;
            }

            var firstCheck = false;
            var secondCheck = false;
            var thirdCheck = false;
            if (!forceMakeSquare)
            {
                firstCheck = m_matchThreeAnalyzer.CheckNeighbourForCell(row, column, currentType, firstVector,
                    m_fieldCellsArray,fromMarkup, levelModel);
                secondCheck = m_matchThreeAnalyzer.CheckNeighbourForCell(row, column, currentType, secondVector,
                    m_fieldCellsArray,fromMarkup, levelModel);
                thirdCheck = m_matchThreeAnalyzer.CheckNeighbourForCell(row, column, currentType, thirdVector,
                    m_fieldCellsArray,fromMarkup, levelModel);
            }

            // By default a corner is needed when the diagonal neighbour matches but the horizontal
            // one does not. The darkness branch below narrows this.
            needAngle = (firstCheck && !secondCheck);

            // Enclosed quarters are those whose diagonal matches or whose horizontal and vertical
            // neighbours both match; they get "_N". Example for a non-darkness type: diagonal and
            // vertical match, horizontal does not. The result is "_N"+quarter plus the "_C"
            // corner.
            if (firstCheck || (secondCheck && thirdCheck))
            {
                // Darkness overrides the enclosed case with edge sprites. Diagonal only gives
                // "_HV". Diagonal and vertical without horizontal give "_V" with a corner.
                // Diagonal and horizontal without vertical give "_H". Horizontal and vertical both
                // give "_N".
                if (currentType == MatchThreeElementType.M3_Darkness)
                {
                    needAngle = firstCheck && !secondCheck && thirdCheck;
                    if (firstCheck && !secondCheck && !thirdCheck)
                    {
                        return m_spriteAtlas.GetSprite(spritePrefix + "_HV" + quarter);
                    }

                    if (!secondCheck)
                    {
                        return m_spriteAtlas.GetSprite(spritePrefix + "_V" + quarter);
                    }

                    if (!thirdCheck)
                    {
                        return m_spriteAtlas.GetSprite(spritePrefix + "_H" + quarter);
                    }
                }

                return m_spriteAtlas.GetSprite(spritePrefix + "_N" + quarter);
            }

            // Not enclosed here. Only the vertical neighbour matching gives "_V", only the
            // horizontal one gives "_H", and neither gives "_HV".
            if (thirdCheck)
            {
                return m_spriteAtlas.GetSprite(spritePrefix + "_V" + quarter);
            }

            if (secondCheck)
            {
                return m_spriteAtlas.GetSprite(spritePrefix + "_H" + quarter);
            }

            return m_spriteAtlas.GetSprite(spritePrefix + "_HV" + quarter);
        }


        #endregion
        #region CorutineActions

        /// <summary>
        /// Resolves the result of a move between aCell and bCell. Either cell may be null, but the
        /// later branches dereference aCell, so it must be set for hand moves and balloon moves.
        /// isMovedByHand turns on boosts, move costs and the undo animation path. isBalloonMove
        /// skips boost detection and the undo, and always restarts analysis at the end.
        /// </summary>
        private void SwapCollapse(MatchThreeCell aCell, MatchThreeCell bCell = null, bool isMovedByHand = false,
            bool isBalloonMove = false)
        {
            bool changeCollapse = false;
            if (isMovedByHand)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMoveStart(true);
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/swap_fishek");

                // Potential-match analysis is paused while a hand move resolves. The rainbow pair,
                // undo and success branches start m_AnalysisCoroutine again.
                StopCoroutine(m_AnalysisCoroutine);
            }

            var aList = new List<MatchThreeCell>();
            var bList = new List<MatchThreeCell>();
            MatchThreeCell explosionCell = null;

            var bombCheck = false;
            if (aCell != null)
            {
                // Only aCell's query receives isMovedByHand. bCell's query uses the analyzer's
                // default for that argument.
                aList = m_matchThreeAnalyzer.GetAllMatches(aCell, m_fieldCellsArray, isMovedByHand);
                if (bCell != null)
                {
                    bList = m_matchThreeAnalyzer.GetAllMatches(bCell, m_fieldCellsArray);
                }

                if (!isBalloonMove)
                {
                    // A bomb is detected by "Bomb" in the item type's name, so every bomb variant
                    // qualifies. bombCheck records that aCell is the bomb, which later makes bCell
                    // the partner passed to OnBombCollaps.
                    if (isMovedByHand && aCell.CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Bomb"))
                    {
                        bombCheck = true;
                        explosionCell = aCell;
                    }
                    else if (isMovedByHand &&
                             aCell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Rainbow &&
                             bCell != null &&
                             bCell.CellModel.ItemOnCell.CurrentMatchThreeType !=
                             MatchThreeElementType.M3_Emty_Item
                             && bCell.CellModel.ItemOnCell.CurrentMatchThreeType !=
                             MatchThreeElementType.M3_Anchor
                             && bCell.CellModel.ItemOnCell.CurrentMatchThreeType !=
                             MatchThreeElementType.M3_ItemAddMove)
                    {
                        // A rainbow swapped by hand onto an ordinary item fires right away and
                        // returns, so none of the move-cost, collapse or undo code below runs for
                        // it. m_boostBeOnCloud keeps the cloud result for the explosion path in
                        // TotalCollapse.
                        m_boostBeOnCloud = CheckCellForClouds(aCell, bCell);

                        if (bCell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Rainbow)
                        {
                            StartCoroutine(TwoRainbowsCollapseAction(aCell.CellModel.ItemOnCell,
                                bCell.CellModel.ItemOnCell));
                            if (isMovedByHand)
                            {
                                StartCoroutine(m_AnalysisCoroutine);
                            }
                        }
                        else
                        {
                            // A separate item records the partner's type, colour and cell before
                            // anything collapses, because TotalCollapse may clear the partner's
                            // item first. RainbowAction then gets the target colour from this
                            // copy.
                            var matchThreeItem = new MatchThreeItem();
                            matchThreeItem.CurrentMatchThreeType = bCell.CellModel.ItemOnCell.CurrentMatchThreeType;
                            matchThreeItem.IsItemColor = bCell.CellModel.ItemOnCell.IsItemColor;
                            matchThreeItem.CurrentCell = bCell;
                            // More than three cells means the partner formed a group of four or
                            // more on its own. That group collapses first as a hand move, so
                            // TotalCollapse runs one pass and may create a bomb. changeCollapse
                            // tells RainbowAction about it and releases bCell's swap flag.
                            if (bList.Count() > 3)
                            {
                                changeCollapse = true;
                                TotalCollapse(bList, false, false, true);
                            }

                            StartCoroutine(RainbowAction(aCell.CellModel.ItemOnCell, matchThreeItem, changeCollapse));

                            if (changeCollapse)
                            {
                                bCell.IsSwap = false;
                            }
                        }

                        return;
                    }
                }

                // Matched items are queued once each in m_listOfMatchingItems. TotalCollapse
                // removes each item as it processes it.
                foreach (var cell in aList)
                {
                    if (!m_listOfMatchingItems.Contains(cell.CellModel.ItemOnCell))
                    {
                        m_listOfMatchingItems.Add(cell.CellModel.ItemOnCell);
                    }
                }
            }

            if (bCell != null)
            {
                // Both lists are queried again, so these results replace whatever the aCell block
                // computed.
                bList = m_matchThreeAnalyzer.GetAllMatches(bCell, m_fieldCellsArray);
                if (aCell != null)
                {
                    aList = m_matchThreeAnalyzer.GetAllMatches(aCell, m_fieldCellsArray, isMovedByHand);
                }

                if (!isBalloonMove)
                {
                    // When only bCell is the bomb, bombCheck stays false and aCell becomes the
                    // partner in OnBombCollaps.
                    if (isMovedByHand && bCell.CellModel.ItemOnCell.CurrentMatchThreeType
                            .ToString().Contains("Bomb"))
                    {
                        explosionCell = bCell;
                    }
                    else if (isMovedByHand &&
                             bCell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Rainbow &&
                             aCell != null &&
                             aCell.CellModel.ItemOnCell.CurrentMatchThreeType !=
                             MatchThreeElementType.M3_Emty_Item
                             && aCell.CellModel.ItemOnCell.CurrentMatchThreeType !=
                             MatchThreeElementType.M3_Anchor
                             && aCell.CellModel.ItemOnCell.CurrentMatchThreeType !=
                             MatchThreeElementType.M3_ItemAddMove)
                    {
                        // This mirrors the rainbow branch above with the roles swapped: bCell
                        // holds the rainbow and aCell's item supplies the colour.
                        m_boostBeOnCloud = CheckCellForClouds(bCell, aCell);
                        if (aCell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Rainbow)
                        {
                            StartCoroutine(TwoRainbowsCollapseAction(bCell.CellModel.ItemOnCell,
                                aCell.CellModel.ItemOnCell));
                            if (isMovedByHand)
                            {
                                StartCoroutine(m_AnalysisCoroutine);
                            }
                        }
                        else
                        {
                            var matchThreeItem = new MatchThreeItem();

                            matchThreeItem.CurrentMatchThreeType = aCell.CellModel.ItemOnCell.CurrentMatchThreeType;
                            matchThreeItem.IsItemColor = aCell.CellModel.ItemOnCell.IsItemColor;
                            matchThreeItem.CurrentCell = aCell;
                            if (aList.Count() > 3)
                            {
                                changeCollapse = true;
                                TotalCollapse(aList, false, false, true);
                            }

                            StartCoroutine(RainbowAction(bCell.CellModel.ItemOnCell, matchThreeItem, changeCollapse));

                            if (changeCollapse)
                            {
                                aCell.IsSwap = false;
                            }
                        }

                        return;
                    }
                }

                // An anchor is collected only when the item swapped with it made a match of three
                // or more, or when a bomb went off.
                if (aCell != null && aCell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Anchor)
                {
                    if (bList.Count >= 3 || explosionCell != null)
                    {
                        AnchorCollector(aCell);
                    }
                }

                // The anchor's item came from the other cell, so the anchor counts as collected
                // when aList, the other cell's group, reaches three or a bomb fired.
                if (bCell.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Anchor)
                {
                    if (aList.Count >= 3 || explosionCell != null)
                    {
                        AnchorCollector(bCell);
                    }
                }

                foreach (var cell in bList)
                {
                    if (!m_listOfMatchingItems.Contains(cell.CellModel.ItemOnCell))
                    {
                        m_listOfMatchingItems.Add(cell.CellModel.ItemOnCell);
                    }
                }
            }

            // A bomb fired by hand costs a move here. If the same swap also gives a list of three
            // or more, the check below calls DecreaseMove again.
            if (explosionCell != null)
            {
                if (isMovedByHand && !isBalloonMove)
                {
                    DecreaseMove();
                }

                // The second argument is always the other cell of the swap: bCell when aCell held
                // the bomb, otherwise aCell.
                if (bombCheck)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnBombCollaps(explosionCell, bCell);
                }
                else
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnBombCollaps(explosionCell, aCell);
                }
            }

            if (aList.Count >= 3 || bList.Count >= 3)
            {
                if (isMovedByHand && !isBalloonMove)
                {
                    DecreaseMove();
                }
            }

            // Combo score is added only for moves not made by hand, such as cascades, and only for
            // aCell's group. The other cell is passed on as the partner for cloud checks and
            // ItemMatch.
            if (aList.Count >= 3)
            {
                if (!isMovedByHand)
                {
                    CalculateScore(Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SCORE_COMBO);
                }

                TotalCollapse(aList, false, false, isMovedByHand, bCell);
            }

            if (bList.Count >= 3)
            {
                TotalCollapse(bList, false, false, isMovedByHand, aCell);
            }

            // && binds tighter than ||, so this reads as (isMovedByHand && aList.Count > 0) ||
            // bList.Count > 0. A move not made by hand still merges when bList is non-empty. The
            // merged count feeds the aList.Count < 3 test below.
            if (isMovedByHand && aList.Count > 0 || bList.Count > 0)
            {
                aList.AddRange(bList);
            }

            if (!isBalloonMove)
            {
                // With no group of three and no bomb, the swap is animated back. The callback then
                // swaps the items back in the model, restores colliders and swap flags, and checks
                // both cells again.
                if (aList.Count < 3 && bList.Count < 3 && explosionCell == null)
                {
                    if (aCell != null && bCell != null)
                    {
                        aCell.CellModel.ItemOnCell.UndoSwapMove(aCell.CellModel.ItemOnCell,
                            bCell.CellModel.ItemOnCell, () =>
                            {
                                aCell.CellModel.ItemOnCell.SuperSwap(aCell.CellModel.ItemOnCell,
                                    bCell.CellModel.ItemOnCell);
                                // Only bCell is reset to Cell_Full here, and aCell keeps its
                                // current cell type.
                                bCell.CellModel.CellType = TypeOfCell.Cell_Full;

                                aCell.CellModel.ItemOnCell.SetCollider(true);
                                bCell.CellModel.ItemOnCell.SetCollider(true);

                                aCell.IsSwap = false;
                                bCell.IsSwap = false;

                                aList = m_matchThreeAnalyzer.GetAllMatches(aCell, m_fieldCellsArray, false);
                                bList = m_matchThreeAnalyzer.GetAllMatches(bCell, m_fieldCellsArray, false);
                                // If either cell now forms a group after the swap back, that group
                                // collapses. Analysis restarts and the callback returns, so no
                                // potential-match check starts from here.
                                if (aList.Count >= 3 || bList.Count >= 3)
                                {
                                    if (aList.Count >= 3)
                                    {
                                        if (!isMovedByHand)
                                        {
                                            CalculateScore(Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SCORE_COMBO);
                                        }

                                        TotalCollapse(aList, false, false, isMovedByHand, bCell);
                                    }

                                    if (bList.Count >= 3)
                                    {
                                        TotalCollapse(bList, false, false, isMovedByHand, aCell);
                                    }

                                    StartCoroutine(m_AnalysisCoroutine);
                                    return;
                                }

                                if (isMovedByHand)
                                {
                                    StartCoroutine(m_AnalysisCoroutine);
                                }

                                // The potential-match check starts only when nothing is moving,
                                // nothing waits to be matched and no factory request is pending.
                                if (m_listOfMovingItems.Count == 0 && m_listOfMatchingItems.Count == 0 &&
                                    m_factoryRequestCounter <= 0)
                                {
                                    StartCheckForPotentialMatches();
                                }
                            }, 2f, 1f);
                    }
                }
                else
                {
                    // A successful hand move clears both swap flags and resumes analysis. The
                    // implicit bool test on bCell skips it when it is null.
                    if (isMovedByHand)
                    {
                        aCell.IsSwap = false;
                        if (bCell)
                        {
                            bCell.IsSwap = false;
                        }

                        StartCoroutine(m_AnalysisCoroutine);
                    }
                }
            }
            else
            {
                // Balloon moves always clear the flags, restart analysis and start the
                // potential-match check, whatever matched.
                aCell.IsSwap = false;
                if (bCell)
                {
                    bCell.IsSwap = false;
                }

                StartCoroutine(m_AnalysisCoroutine);
                StartCheckForPotentialMatches();
            }
        }

        /// <summary>
        /// Collapses one group of cells. explosionMatch marks collapses from a blast and
        /// rainbowMatch those from a rainbow, and each changes the tile handling below. When the
        /// move is not by hand, the body repeats until a pass finds a cell with no ice on it. A
        /// hand move runs exactly one pass.
        /// </summary>
        private void TotalCollapse(List<MatchThreeCell> aList, bool explosionMatch = false,
            bool rainbowMatch = false, bool isMovedByHand = false, MatchThreeCell bCell = null)
        {
            var clouds = false;
            if (aList != null)
            {
                var isAllBlocked = true;
                while (isAllBlocked)
                {
                    if (!isMovedByHand)
                    {
                        foreach (var cell in aList)
                        {
                            if (cell.CellModel.IceOnCell == null)
                            {
                                isAllBlocked = false;
                                break;
                            }
                        }
                    }
                    else
                    {
                        isAllBlocked = false;
                    }

                    m_collapsedSomething = true;
                    // Random.Range with int bounds excludes the upper bound, so one of three
                    // sounds with suffix 1, 2 or 3 plays.
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("m3/sobrali_match_" +
                        UnityEngine.Random.Range(1, 4));

                    // In a normal match, any cell still marked Cell_In_Action stops the whole
                    // collapse. It releases one factory request and clears the matching queue
                    // first. In an explosion, each such cell releases one request and the collapse
                    // goes on. For example, two in-action cells call DecreaseFactoryRequest twice.
                    if (!explosionMatch)
                    {
                        foreach (var ImatchThreeCell in aList)
                        {
                            if (ImatchThreeCell.CellModel.CellType == TypeOfCell.Cell_In_Action)
                            {
                                DecreaseFactoryRequest();
                                m_listOfMatchingItems.Clear();
                                
                                return;
                            }
                        }
                    }
                    else
                    {
                        foreach (var ImatchThreeCell in aList)
                        {
                            if (ImatchThreeCell.CellModel.CellType == TypeOfCell.Cell_In_Action)
                            {
                                DecreaseFactoryRequest();
                                m_listOfMatchingItems.Clear();
                            }
                        }
                    }

                    foreach (var I_cell in aList)
                    {
                        var isEmptyItem = I_cell.CellModel.ItemOnCell.CurrentMatchThreeType ==
                                             MatchThreeElementType.M3_Emty_Item;
                        // Rainbow collapses skip ItemMatch and the cloud detection. The clouds
                        // flag stays true once set, until a spread uses it up.
                        if (!rainbowMatch)
                        {
                            if (!clouds)
                            {
                                clouds = CheckCellForClouds(I_cell, bCell);
                            }

                            ItemMatch(I_cell.CellModel.ItemOnCell, explosionMatch, bCell);
                        }

                        // Clouds spread onto the group's filtered cells when a cloud was found and
                        // the collapse is normal, or is an explosion whose boost started on a
                        // cloud. An explosion uses up m_boostBeOnCloud so it spreads once.
                        // Otherwise an item flagged StayOnCloud spreads clouds once and loses the
                        // flag.
                        if (clouds && (!explosionMatch || m_boostBeOnCloud))
                        {
                            if (explosionMatch)
                            {
                                m_boostBeOnCloud = false;
                            }
                            AddTileToCells(MatchThreeElementType.M3_Clouds, FilteringCellsForClouds(aList));
                            clouds = false;
                        }
                        else
                        {
                            if (I_cell.CellModel.ItemOnCell.StayOnCloud)
                            {
                                I_cell.CellModel.ItemOnCell.StayOnCloud = false;
                                AddTileToCells(MatchThreeElementType.M3_Clouds, FilteringCellsForClouds(aList));
                            }
                        }

                        // In normal and rainbow collapses, neighbour tiles are checked only when
                        // this cell's tile did not change. The item must also be non-empty, or the
                        // collapse a rainbow one. Plain explosions update the cell's tiles
                        // instead. m_blockedTileDestroyed is only ever set to true here, never
                        // cleared.
                        var isChanged = ChangeTileOnMatch(I_cell);
                        if (!explosionMatch || rainbowMatch)
                        {
                            if (!isChanged && (!isEmptyItem | rainbowMatch))
                            {
                                NeighborTilesChecker(I_cell);
                            }

                            if (I_cell.CellModel.ItemOnCell.IsCanDestroyNeighbor)
                            {
                                CheckItemNeighbors(I_cell);
                            }
                        }
                        else
                        {
                            var isBlokedTileDestroyed = ChangeTilesOncell(I_cell);
                            if (isBlokedTileDestroyed)
                            {
                                m_blockedTileDestroyed = isBlokedTileDestroyed;
                            }
                        }

                        m_listOfMatchingItems.Remove(I_cell.CellModel.ItemOnCell);
                    }

                    // A normal group larger than three becomes a bomb on its first cell, with the
                    // size capped at 7. A group of 4 passes 4, and a group of 9 passes 7. No bomb
                    // is made while every cell is iced, yet the first item still leaves the moving
                    // list.
                    if (!explosionMatch && aList.Count > 3)
                    {
                        var count = aList.Count;
                        if (count > 7)
                        {
                            count = 7;
                        }

                        if (!isAllBlocked)
                        {
                            CreateBomb(aList[0], count);
                        }

                        m_listOfMovingItems.Remove(aList[0].CellModel.ItemOnCell);
                    }
                }
            }
        }

        /// <summary>
        /// Keeps cells with no tiles and cells whose tiles all have Priority below
        /// MATCHTHREE_CLOUDS_PRIORITY. For example, a cell holding one tile at or above that
        /// priority gets no clouds.
        /// </summary>
        private List<MatchThreeCell> FilteringCellsForClouds(List<MatchThreeCell> aList)
        {
            var finalCloudsList = new List<MatchThreeCell>();
            foreach (var I_Cell in aList)
            {
                if (I_Cell.CellModel.TilesOnCell.Count > 0)
                {
                    var findCloudTile = true;
                    foreach (var tile in I_Cell.CellModel.TilesOnCell)
                    {
                        if (tile.Priority >= Singleton<ApplicationContainer>.Instance.GlobalConst.
                                MATCHTHREE_CLOUDS_PRIORITY)
                        {
                            findCloudTile = false;
                            break;
                        }
                    }

                    if (findCloudTile)
                    {
                        finalCloudsList.Add(I_Cell);
                    }
                }
                else
                {
                    finalCloudsList.Add(I_Cell);
                }
            }

            return finalCloudsList;
        }

        /// <summary>
        /// Exchanges the items of two cells and points each item's CurrentCell at its new cell.
        /// Both cells must hold an item. Both are marked Cell_In_Action, which TotalCollapse treats
        /// as mid-move, except that a factory cell in Acell keeps its type. Bcell's item is saved
        /// first because it is overwritten before Acell receives it.
        /// </summary>
        public void SwapTwoCells(MatchThreeCell Acell, MatchThreeCell Bcell)
        {
            var tempMatchCell = Bcell.CellModel.ItemOnCell;
            Bcell.CellModel.CellType = TypeOfCell.Cell_In_Action;
            Bcell.CellModel.ItemOnCell = Acell.CellModel.ItemOnCell;
            Bcell.CellModel.ItemOnCell.CurrentCell = Bcell;
            if (Acell.CellModel.CellType != TypeOfCell.Cell_Factory)
            {
                Acell.CellModel.CellType = TypeOfCell.Cell_In_Action;
            }

            Acell.CellModel.ItemOnCell = tempMatchCell;
            Acell.CellModel.ItemOnCell.CurrentCell = Acell;
        }

        #endregion
    }
}
