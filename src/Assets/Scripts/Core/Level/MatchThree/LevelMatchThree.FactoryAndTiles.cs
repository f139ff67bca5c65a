/*
 * Keeps the match-three board consistent between moves: it toggles item colliders, converts
 * leftover moves into score, tracks whether each cell has a factory above it in its column,
 * spreads and re-skins darkness, slime, cloud and ore tiles, turns chips under factories into
 * anchors, and moves balloons up. All of it works on m_fieldCellsArray, indexed [row, column] with
 * row 0 at the top, so "up" means row - 1. The AnalyzAll coroutine polls every column on each pass
 * and ends the move through MoveEnd when a blocked tile was destroyed or something collapsed,
 * unless a factory element is falling; SetIsFalling and the factory request counter feed that
 * state. Tile spawning updates the task counters and then has ReloadTileOnNeighbours rebuild the
 * sprites of matching neighbours.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Level.MatchThree.MatchThreeTiles;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Spine.Unity;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public partial class LevelMatchThree : LevelBase
    {
        /// <summary>
        /// Disable or endable colliders for different types of elements
        /// </summary>
        /// <param name="active"></param>
        private void ActivityChangeColiders(bool active)
        {
            // Only cells that hold an item and are not mid-swap are changed; the item on a
            // swapping cell keeps whatever collider state it already had.
            foreach (var item in m_fieldCellsArray)
            {
                if (item.CellModel.ItemOnCell != null)
                {
                    if (!item.IsSwap)
                        item.CellModel.ItemOnCell.SetCollider(active);
                }

            }

            // The erase-clickable event is raised once after the loop with the same flag, even
            // when no item was changed.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeEraseClickable(active);
        }

        /// <summary>
        /// Сount the score for all moves
        /// </summary>
        private void MovesToScore()
        {
            // Nothing is added when m_movesCount is zero or negative. Moves with index up to
            // m_movesCount / 2 earn V1 and the rest earn V2, and an odd count earns one extra V2.
            // Example: 5 moves give divisionPoint 2, so indices 0..2 add V1 three times and
            // indices 3..4 add V2 twice; the odd bonus then adds a third V2. With 4 moves the
            // result is three V1 and one V2.
            if (m_movesCount > 0)
            {
                int divisionPoint = m_movesCount / 2;
                for (int i = 0; i < m_movesCount; i++)
                {
                    if (i <= divisionPoint)
                    {
                        m_score += Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_ONE_MOVE_V1;
                    }
                    else
                    {
                        m_score += Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_ONE_MOVE_V2;
                    }
                }
                if (m_movesCount % 2 > 0)
                    m_score += Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_SCORE_FOR_ONE_MOVE_V2;
            }
        }
        
        /// <summary>
        /// Set factory on column to look on sky in level loads
        /// </summary>
        private void SetFactoryConnectOnStart()
        {
            // Each cell's flag is computed on its own by scanning its column, so this must run
            // after m_fieldCellsArray is fully filled.
            foreach (var item in m_fieldCellsArray)
            {
                item.SetFactoryConnect(CheckFactoryConnect(item));
            }
        }

        /// <summary>
        /// Check is there factory on column in sky
        /// </summary>
        /// <param name="cell"></param>
        /// <returns></returns>
        private bool CheckFactoryConnect(MatchThreeCell cell)
        {
            MatchThreeCellModel currentModel = null;
            // The scan starts at the cell's own row and walks towards row 0, so a factory cell
            // reports true for itself and an absent cell reports false. The first blocking cell or
            // factory cell that the scan meets decides the result; cells of any other type are
            // passed over, and a null model is skipped. Example: with a factory at row 0, a normal
            // cell at row 1 and the query at row 2, the result is true. If row 1 were
            // Cell_Virtual_Hold, the scan would stop there with false.
            for (int i = cell.Row; i >= 0; i--)
            {
                currentModel = m_fieldCellsArray[i, cell.Column].CellModel;
                if (currentModel != null)
                {

                    if (currentModel.CellType == TypeOfCell.Cell_Absent)
                        return false;

                    if (currentModel.CellType == TypeOfCell.Cell_Virtual_Hold)
                        return false;

                    if (currentModel.CellType == TypeOfCell.Cell_Virtual_Hold_Matching)
                        return false;

                    if (currentModel.CellType == TypeOfCell.Cell_Factory)
                        return true;
                }
            }
            // Row 0 was passed without meeting a factory.
            return false;
        }

        /// <summary>
        /// Recheck connect with sky, after cell destroying
        /// </summary>
        /// <param name="column"></param>
        private void ChangeFactoryConnectOnColumn(int column)
        {
            // Walks from the bottom row up to row 1; row 0 is not re-evaluated. This is used after
            // a cell in the column changes type, for example when darkness turns a cell into
            // Cell_Virtual_Hold, so that cells beneath it lose their connection.
            for (int i = m_currentLevelModel.rowsCount - 1; i > 0; i--)
            {
                var currentCell = m_fieldCellsArray[i, column];
                // Absent cells and factory cells keep their existing flag.
                if (currentCell.CellModel.CellType != TypeOfCell.Cell_Absent && currentCell.CellModel.CellType != TypeOfCell.Cell_Factory)
                {
                    currentCell.SetFactoryConnect(CheckFactoryConnect(currentCell));
                }
            }
        }

        /// <summary>
        /// Draw hammer highlight
        /// </summary>
        /// <param name="currentPos"></param>
        /// <param name="needHide"></param>
        private void ShowHammerHighLight(Vector3 currentPos, bool needHide)
        {
            // The highlight sprite is created on the first call and parked at local (0, 0, 10000).
            // That first call ignores currentPos and needHide, so the highlight only follows the
            // position from the second call on.
            if (m_hammerHlObject == null)
            {
                m_hammerHlObject = ObjectCreator<SpriteRenderer>.Create(Singleton<ApplicationContainer>.Instance.GlobalConst.HammerHighLightPath, m_itemsParent.transform);
                m_hammerHlObject.transform.localPosition = new Vector3(0, 0, 10000);
            }
            else
            {
                if (needHide)
                {
                    // Hiding moves the sprite back to the parking position instead of deactivating
                    // it.
                    m_hammerHlObject.transform.localPosition = new Vector3(0, 0, 10000);
                }
                else
                {
                    m_hammerHlObject.transform.localPosition = currentPos;
                }
            }
        }

        /// <summary>
        /// Coroutine to check the gerarate new tiles and Generator move
        /// </summary>
        /// <returns></returns>
        private IEnumerator AnalyzAll()
        {
            int tempNum = 0;
            // The analyzer receives the cell array once, before polling starts.
            m_matchThreeAnalyzer.GetCellsArray(m_fieldCellsArray);
            while (true)
            {
                // Each pass raises the per-column analysis event with the top cell (row 0) of
                // every column.
                for (int i = 0; i < m_currentLevelModel.columnsCount; i++)
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnAnalyzAllCellsInColumn(m_fieldCellsArray[0, i]);
                    tempNum++;
                }

                // tempNum starts each pass at 0 and is incremented once per column, so this block
                // runs after every pass whenever the board has at least one column.
                if (tempNum >= m_currentLevelModel.columnsCount)
                {
                    tempNum = 0;
                    // While a factory element is falling (m_moveFromFactory), neither flag ends
                    // the move in this pass. The two checks are independent, so a pass with both
                    // flags set calls MoveEnd twice. This block clears m_blockedTileDestroyed but
                    // not m_collapsedSomething; the collapse branch resets the factory request
                    // count instead.
                    if (m_blockedTileDestroyed == true && !m_moveFromFactory)
                    {
                        m_blockedTileDestroyed = false;
                        MoveEnd();
                    }
                    if (m_collapsedSomething == true && !m_moveFromFactory)
                    {
                        m_factoryRequestCounter = 0;
                        MoveEnd();
                    }
                    // The falling flag suppresses only one pass; SetIsFalling must set it again to
                    // hold off later passes.
                    m_moveFromFactory = false;
                }
                // The coroutine never ends on its own and polls every 0.01 seconds, which means at
                // most once per frame.
                yield return new WaitForSeconds(0.01f);
            }
        }

        /// <summary>
        /// Mark factory element that it falling
        /// </summary>
        /// <param name="isfalling"></param>
        private void SetIsFalling(bool isfalling)
        {
            // AnalyzAll reads this flag and clears it after each pass.
            m_moveFromFactory = isfalling;
        }

        /// <summary>
        /// Count down factory feeding request 
        /// </summary>
        private void DecreaseFactoryRequest()
        {
            // The check keeps the count from dropping below zero when there are extra decrements.
            if (m_factoryRequestCounter > 0)
            {
                m_factoryRequestCounter--;
            }
        }

        /// <summary>
        /// Count up factory feeding request  
        /// </summary>
        private void IncreaseFactoryrequest()
        {
            // The count has no upper bound; AnalyzAll resets it to 0 after a collapse.
            m_factoryRequestCounter++;
        }

        #region MatchThreeMethods
        #region Tiles

        /// <summary>
        /// Check can the new random tile born on free cell and and create it
        /// </summary>
        /// <param name="tileType">Tile type for creating</param>
        /// <param name="priority"></param>
        private void AddTileToRandomCell(MatchThreeElementType tileType, int priority)
        {
            // Spreading requires m_tilesArray to be non-empty after GetTilesArray(tileType);
            // otherwise nothing is created.
            GetTilesArray(tileType);

            if (m_tilesArray.Length > 0)
            {
                // Each candidate pairs a target cell with a direction vector.
                // CreateTileMoveAnimation later uses that vector to pick the neighbouring cell the
                // new tile slides in from.
                List<KeyValuePair<MatchThreeCell, Vector2>> list = m_matchThreeAnalyzer.CheckPlaceForNewTiles(m_tilesArray, priority);

                if (tileType == MatchThreeElementType.M3_Darkness)
                {
                    // Darkness may not spread onto a cell whose item is an anchor.
                    list.RemoveAll(t => t.Key.CellModel.ItemOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Anchor);
                }

                if (list.Count > 0)
                {
                    // Picks one remaining candidate uniformly; the int overload of Range excludes
                    // list.Count.
                    int newRand = UnityEngine.Random.Range(0, list.Count);

                    MatchThreeCell folowCell = list[newRand].Key;

                    MatchThreeTile newTile = Instantiate(GetTilePrefab(tileType), m_tilesModesParent.transform).GetComponent<MatchThreeTile>();
                    var name = Enum.GetName(typeof(MatchThreeElementType), tileType);
                    // The name is the element type followed by row and column, for example
                    // M3_Darkness_3_4.
                    newTile.name = name + "_" + folowCell.Row + "_" + folowCell.Column;
                    newTile.transform.localScale = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_NORMAL_TILE_SCALE;
                    newTile.CurrentCell = folowCell;
                    newTile.CurrentMatchThreeType = tileType;

                    switch (tileType)
                    {
                        case MatchThreeElementType.M3_Darkness:
                            // Darkness disables the covered item's collider, hides the item and
                            // turns the cell into Cell_Virtual_Hold. CheckFactoryConnect stops at
                            // that cell type, so the column is rechecked and the cells below lose
                            // their factory connection.
                            folowCell.CellModel.ItemOnCell.SetCollider(false);
                            (newTile as TileDarkness).Initialize(GenerateTiledSprites(new Vector2(folowCell.Row, folowCell.Column), "Darkness", tileType, m_currentLevelModel, false));
                            newTile.transform.position = folowCell.transform.position + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                            CreateTileMoveAnimation(newTile, newTile.transform.position, list[newRand].Value);
                            m_fieldCellsArray[folowCell.Row, folowCell.Column].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Hold_Not_Visible;
                            m_fieldCellsArray[folowCell.Row, folowCell.Column].CellModel.CellType = TypeOfCell.Cell_Virtual_Hold;
                            ChangeFactoryConnectOnColumn(folowCell.Column);
                            break;
                        case MatchThreeElementType.M3_Slim:
                            (newTile as TileSlime).Initialize(GenerateTiledSprites(new Vector2(folowCell.Row, folowCell.Column), "Slime", tileType, m_currentLevelModel, false));
                            // Slime is placed under the item and leaves it in place, but changes
                            // its hold type to Item_Can_Move_Diagonal; the cell type and factory
                            // links stay as they were.
                            newTile.transform.position = folowCell.transform.position + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;
                            CreateTileMoveAnimation(newTile, newTile.transform.position, list[newRand].Value);
                            m_fieldCellsArray[folowCell.Row, folowCell.Column].CellModel.ItemOnCell.ItemHoldType = ItemHoldType.Item_Can_Move_Diagonal;
                            break;
                    }

                    // For types other than darkness and slime, the tile is still named and
                    // registered on the cell, but it is not positioned or animated.
                    folowCell.CellModel.TilesOnCell.Add(newTile);
                    // Neighbouring tiles of the same type regenerate their tiled sprites now that
                    // this cell holds one as well.
                    ReloadTileOnNeighbours(folowCell, tileType, true);

                    // A spreading tile adds one to the first task whose type matches, which raises
                    // the amount left to clear; AddTileToCells does the opposite.
                    if (m_taskOneType == tileType)
                    {
                        m_taskOneCounter++;
                    }
                    else if (m_taskTwoType == tileType)
                    {
                        m_taskTwoCounter++;
                    }
                }
            }
        }

        private void AddTileToCells(MatchThreeElementType tileType, List<MatchThreeCell> cellsList)
        {
            // Only cells with no tiles at all receive a new one; a cell holding any tile, of any
            // type, is skipped.
            foreach (var folowCell in cellsList)
            {
                if (folowCell.CellModel.TilesOnCell.Count <= 0)
                {
                    MatchThreeTile newTile = Instantiate(GetTilePrefab(tileType), m_tilesModesParent.transform).GetComponent<MatchThreeTile>();
                    var name = Enum.GetName(typeof(MatchThreeElementType), tileType);
                    newTile.name = name + "_" + folowCell.Row + "_" + folowCell.Column;
                    newTile.transform.localScale = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_NORMAL_TILE_SCALE;
                    newTile.CurrentCell = folowCell;
                    newTile.CurrentMatchThreeType = tileType;

                    // Only clouds are initialised, placed under the item and scaled in; tiles of
                    // other types are registered without being positioned.
                    if (tileType == MatchThreeElementType.M3_Clouds)
                    {
                        (newTile as TileClouds).Initialize(GenerateTiledSprites(new Vector2(folowCell.Row, folowCell.Column), "RaysOfGoodness", tileType, m_currentLevelModel, false));
                        newTile.transform.position = folowCell.transform.position + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;
                        CreateTileScaleAnimation(newTile);
                    }
                    folowCell.CellModel.TilesOnCell.Add(newTile);
                    ReloadTileOnNeighbours(folowCell, tileType, true);

                    // Each placed tile lowers the first matching task counter, but never below
                    // zero.
                    if (m_taskOneType == tileType && m_taskOneCounter > 0)
                    {
                        m_taskOneCounter--;
                    }
                    else if (m_taskTwoType == tileType && m_taskTwoCounter > 0)
                    {
                        m_taskTwoCounter--;
                    }
                }
            }
        }

        /// <summary>
        /// Count the tiles quantity for task end
        /// </summary>
        /// <param name="tileType"></param>
        /// <returns></returns>
        private int GetTileCount(MatchThreeElementType tileType)
        {
            // Scans every cell within the array bounds and counts exact type matches. Unlike
            // ReloadTileOnCell, this counts the three ore levels separately.
            int currentTileCount = 0;
            var upperX = m_fieldCellsArray.GetUpperBound(0);
            var upperY = m_fieldCellsArray.GetUpperBound(1);
            for (var x = m_fieldCellsArray.GetLowerBound(0); x <= upperX; x++)
            {
                for (var y = m_fieldCellsArray.GetLowerBound(1); y <= upperY; y++)
                {
                    foreach (MatchThreeTile tile in m_fieldCellsArray[x, y].CellModel.TilesOnCell)
                    {
                        if (tile.CurrentMatchThreeType == tileType)
                        {
                            currentTileCount++;
                        }
                    }
                }
            }
            return currentTileCount;
        }

        /// <summary>
        /// Check for neroudings cells and add themn for direction
        /// </summary>
        /// <param name="cell">Current cell for check</param>
        /// <param name="tileType">To write type of border</param>
        /// <param name="needAngles">To check changa angles sprites</param>
        private void ReloadTileOnNeighbours(MatchThreeCell cell, MatchThreeElementType tileType, bool needAngles = true)
        {
            // Each of the eight checks pairs a direction with the index it implies: up and top are
            // row - 1, down and bottom are row + 1, left is column - 1, right is column + 1. Only
            // the neighbours that the analyzer reports for tileType are reloaded.
            if (m_matchThreeAnalyzer.CheckNeighbourForCell(cell.Row, cell.Column, tileType, Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_DIAGONAL_TOP_LEFT, m_fieldCellsArray, false, m_currentLevelModel)) { ReloadTileOnCell(m_fieldCellsArray[cell.Row - 1, cell.Column - 1], tileType, needAngles); }
            if (m_matchThreeAnalyzer.CheckNeighbourForCell(cell.Row, cell.Column, tileType, Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_DIAGONAL_TOP_RIGHT, m_fieldCellsArray, false, m_currentLevelModel)) { ReloadTileOnCell(m_fieldCellsArray[cell.Row - 1, cell.Column + 1], tileType, needAngles); }
            if (m_matchThreeAnalyzer.CheckNeighbourForCell(cell.Row, cell.Column, tileType, Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_DIAGONAL_BOTTOM_LEFT, m_fieldCellsArray, false, m_currentLevelModel)) { ReloadTileOnCell(m_fieldCellsArray[cell.Row + 1, cell.Column - 1], tileType, needAngles); }
            if (m_matchThreeAnalyzer.CheckNeighbourForCell(cell.Row, cell.Column, tileType, Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_DIAGONAL_BOTTOM_RIGHT, m_fieldCellsArray, false, m_currentLevelModel)) { ReloadTileOnCell(m_fieldCellsArray[cell.Row + 1, cell.Column + 1], tileType, needAngles); }
            if (m_matchThreeAnalyzer.CheckNeighbourForCell(cell.Row, cell.Column, tileType, Vector2.left, m_fieldCellsArray, false, m_currentLevelModel)) { ReloadTileOnCell(m_fieldCellsArray[cell.Row, cell.Column - 1], tileType, needAngles); }
            if (m_matchThreeAnalyzer.CheckNeighbourForCell(cell.Row, cell.Column, tileType, Vector2.right, m_fieldCellsArray, false, m_currentLevelModel)) { ReloadTileOnCell(m_fieldCellsArray[cell.Row, cell.Column + 1], tileType, needAngles); }
            if (m_matchThreeAnalyzer.CheckNeighbourForCell(cell.Row, cell.Column, tileType, Vector2.up, m_fieldCellsArray, false, m_currentLevelModel)) { ReloadTileOnCell(m_fieldCellsArray[cell.Row - 1, cell.Column], tileType, needAngles); }
            if (m_matchThreeAnalyzer.CheckNeighbourForCell(cell.Row, cell.Column, tileType, Vector2.down, m_fieldCellsArray, false, m_currentLevelModel)) { ReloadTileOnCell(m_fieldCellsArray[cell.Row + 1, cell.Column], tileType, needAngles); }
        }

        /// <summary>
        /// Reload tile sprites on cell
        /// </summary>
        /// <param name="cell"></param>
        /// <param name="tileType"></param>
        /// <param name="needAngles"></param>
        private void ReloadTileOnCell(MatchThreeCell cell, MatchThreeElementType tileType, bool needAngles = true)
        {
            // Cells that are currently in action are left untouched.
            if (cell.CellModel.CellType == TypeOfCell.Cell_In_Action) return;

            MatchThreeTile tileFind = null;
            foreach (var tile in cell.CellModel.TilesOnCell)
            {
                // Any ore level matches any other ore level, so reloading with M3_Rock_Ore_1 also
                // finds a Rock_Ore_3 tile on the cell. Only the first match is used.
                if (tile.CurrentMatchThreeType == tileType ||
                    (tileType.ToString().Contains("Rock_Ore") && tile.CurrentMatchThreeType.ToString().Contains("Rock_Ore")))
                {
                    tileFind = tile;
                    break;
                }   
            }
            if (tileFind != null)
            {
                // The switch uses the requested type, not the type of the tile that was found.
                // Each case destroys the tile's old quarter sprites before initialising new ones
                // from the cell position, then sets its position again.
                switch (tileType)
                {
                    case MatchThreeElementType.M3_Darkness:
                        (tileFind as TileDarkness).DestroyQuarters();
                        (tileFind as TileDarkness).Initialize(GenerateTiledSprites(new Vector2(cell.Row, cell.Column), "Darkness",
                                                         tileType, m_currentLevelModel, false));
                        tileFind.transform.localPosition = cell.transform.localPosition + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                        break;
                    case MatchThreeElementType.M3_Slim:
                        (tileFind as TileSlime).DestroyQuarters();
                        (tileFind as TileSlime).Initialize(GenerateTiledSprites(new Vector2(cell.Row, cell.Column), "Slime",
                                                       tileType, m_currentLevelModel, false));
                        tileFind.transform.localPosition = cell.transform.localPosition + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;
                        break;
                    case MatchThreeElementType.M3_Clouds:
                        (tileFind as TileClouds).DestroyQuarters();
                        (tileFind as TileClouds).Initialize(GenerateTiledSprites(new Vector2(cell.Row, cell.Column), "RaysOfGoodness",
                                                         tileType, m_currentLevelModel, false));
                        tileFind.transform.localPosition = cell.transform.localPosition + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_UNDER;
                        break;
                    // Ore also receives the sprite for tileType and passes needAngles through;
                    // none of the other types use needAngles.
                    case MatchThreeElementType.M3_Rock_Ore_1:
                    case MatchThreeElementType.M3_Rock_Ore_2:
                    case MatchThreeElementType.M3_Rock_Ore_3:
                        (tileFind as TileOre).DestroyQuarters();
                        (tileFind as TileOre).Initialize(GenerateTiledSprites(new Vector2(cell.Row, cell.Column), "Ore",
                                                         tileType, m_currentLevelModel, false), GetSprite(tileType), false, needAngles);
                        tileFind.transform.localPosition = Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
                        break;
                }
            }
        }

        /// <summary>
        /// Create animation for target tile
        /// </summary>
        /// <param name="tile"></param>
        /// <param name="endPos"></param>
        /// <param name="direction"></param>
        private void CreateTileMoveAnimation(MatchThreeTile tile, Vector3 endPos, Vector2 direction)
        {
            // The tile starts on the neighbour at row + direction.y, column - direction.x. For
            // example, direction (1, 0) on cell (3, 4) starts at (3, 3), so that neighbour must
            // lie inside the array. z is set to endPos.z + 1 before the tile moves to endPos.
            tile.transform.position = m_fieldCellsArray[tile.CurrentCell.Row + (int)direction.y, tile.CurrentCell.Column - (int)direction.x].transform.position;
            tile.transform.position = new Vector3 (tile.transform.position.x, tile.transform.position.y, endPos.z + 1f);

            tile.MoveToMatchThree(endPos);
        }

        /// <summary>
        /// Play scaling animation
        /// </summary>
        /// <param name="tile"></param>
        private void CreateTileScaleAnimation(MatchThreeTile tile)
        {
            // Captures the current scale, flattens the tile to y 0.001, then grows it back to the
            // captured scale over 0.2 seconds.
            var normalScale = tile.transform.localScale;
            tile.transform.localScale = new Vector3(1, 0.001f, 1);
            tile.ScaleTo(normalScale, 0.2f);
        }
        #endregion

        /// <summary>
        /// Check the neighbors item for item destroy
        /// </summary>
        /// <param name="cell"></param>
        private void CheckItemNeighbors(MatchThreeCell cell)
        {
            var arrayOfCells = new List<MatchThreeCell>();

            // A cell destroyed by a bomb affects no neighbours. Otherwise the four orthogonal
            // neighbours are collected when they lie on the board, are non-null and are not
            // Cell_Absent; diagonal neighbours are not considered.
            if (!cell.DestroyWithBomb)
            {
                if (cell.Column != 0)
                {
                    if (m_fieldCellsArray[cell.Row, cell.Column - 1] != null)
                    {
                        if (m_fieldCellsArray[cell.Row, cell.Column - 1].CellModel.CellType != TypeOfCell.Cell_Absent)
                        {
                            arrayOfCells.Add(m_fieldCellsArray[cell.Row, cell.Column - 1]);
                        }
                    }
                }

                if (cell.Column != m_currentLevelModel.columnsCount - 1)
                {
                    if (m_fieldCellsArray[cell.Row, cell.Column + 1] != null)
                    {
                        if (m_fieldCellsArray[cell.Row, cell.Column + 1].CellModel.CellType != TypeOfCell.Cell_Absent)
                        {
                            arrayOfCells.Add(m_fieldCellsArray[cell.Row, cell.Column + 1]);
                        }
                    }
                }

                if (cell.Row != m_currentLevelModel.rowsCount - 1)
                {
                    if (m_fieldCellsArray[cell.Row + 1, cell.Column] != null)
                    {
                        if (m_fieldCellsArray[cell.Row + 1, cell.Column].CellModel.CellType != TypeOfCell.Cell_Absent)
                        {
                            arrayOfCells.Add(m_fieldCellsArray[cell.Row + 1, cell.Column]);
                        }
                    }
                }

                if (cell.Row != 0)
                {
                    if (m_fieldCellsArray[cell.Row - 1, cell.Column] != null)
                    {
                        if (m_fieldCellsArray[cell.Row - 1, cell.Column].CellModel.CellType != TypeOfCell.Cell_Absent)
                        {
                            arrayOfCells.Add(m_fieldCellsArray[cell.Row - 1, cell.Column]);
                        }
                    }
                }
            }

            // Each collected neighbour decides for itself whether it reacts.
            foreach (var destroyCell in arrayOfCells)
            {
                ItemNeighborDestroy(destroyCell);
            }
        }

        private void ItemNeighborDestroy(MatchThreeCell cell)
        {
            // Only items flagged IsDestroyByNeighbour are matched; all other items ignore the
            // neighbouring destruction.
            if (cell.CellModel.ItemOnCell.IsDestroyByNeighbour)
            {
                ItemMatch(cell.CellModel.ItemOnCell, false);
            }
        }

        private void CreateDestroyAnimation(string path, MatchThreeCell currentCell)
        {
            // The effect is parented to the cell, lifted to the over-item offset and destroyed
            // after 2 seconds.
            var destroyAnimationPrefab = ObjectCreator<GameObject>.CreateGameObject(path, currentCell.transform);
            destroyAnimationPrefab.transform.position = currentCell.transform.position + Singleton<ApplicationContainer>.Instance.GlobalConst.MATCHTHREE_TILE_POS_OVER;
            Destroy(destroyAnimationPrefab, 2f);
        }
        #endregion

        /// <summary>
        /// Sprite offset for board generator
        /// </summary>
        /// <param name="currentType"></param>
        /// <returns></returns>
        private Vector2 SetOffset(MatchThreeElementType currentType)
        {
            // Returns the MorphingRenderer offset for a type. Chips share y 0.8333333 and balloons
            // share y 0.6666667, and each balloon uses the same x as the chip of its colour; x
            // grows by about 0.0588 per entry. Example: M3_Chip_Red and M3_Balloon_Red both use x
            // 0.11764706.
            switch (currentType)
            {
                case MatchThreeElementType.M3_Chip_White:
                    return new Vector2(0f, .8333333f);
                case MatchThreeElementType.M3_Chip_Blue:
                    return new Vector2(.05882353f, .8333333f);
                case MatchThreeElementType.M3_Chip_Red:
                    return new Vector2(.11764706f, .8333333f);
                case MatchThreeElementType.M3_Chip_Green:
                    return new Vector2(.1764706f, .8333333f);
                case MatchThreeElementType.M3_Chip_Purple:
                    return new Vector2(.23529412f, .8333333f);
                case MatchThreeElementType.M3_Chip_Yellow:
                    return new Vector2(.29411766f, .8333333f);
                case MatchThreeElementType.M3_Anchor:
                    return new Vector2(.3529412f, .8333333f);
                case MatchThreeElementType.M3_Freak:
                    return new Vector2(.4117647f, .8333333f);
                case MatchThreeElementType.M3_ItemAddMove:
                    return new Vector2(.47058824f, .8333333f);
                case MatchThreeElementType.M3_Balloon_White:
                    return new Vector2(0, .6666667f);
                case MatchThreeElementType.M3_Balloon_Blue:
                    return new Vector2(.05882353f, .6666667f);
                case MatchThreeElementType.M3_Balloon_Red:
                    return new Vector2(.11764706f, .6666667f);
                case MatchThreeElementType.M3_Balloon_Green:
                    return new Vector2(.1764706f, .6666667f);
                case MatchThreeElementType.M3_Balloon_Purple:
                    return new Vector2(.23529412f, .6666667f);
                case MatchThreeElementType.M3_Balloon_Yellow:
                    return new Vector2(.29411766f, .6666667f);
            }
            // Any type not listed above yields (-1, -1).
            return new Vector2(-1, -1);
        }

        /// <summary>
        /// Debug console command: clears the task counters and checks for the level win.
        /// </summary>
        private void ConsoleWinLevel()
        {
            m_taskOneCounter = 0;
            m_taskTwoCounter = 0;
            // m_onComplete is cleared before CheckWinLevel runs.
            m_onComplete = false;

            CheckWinLevel();
        }

        // Returning generator icon
        private Sprite GetGeneratorSprite(string generatorIcon)
        {
            // Returns the first icon whose name equals generatorIcon, or null when no icon
            // matches.
            return m_generatorIcons.Find(t => t.name == generatorIcon);
        }

        private void AddAnchorWhenMoveEnd()
        {
            // _movesToAnotherAnchor works as a small state value: 0 tries to spawn an anchor, 1
            // waits one move and then returns to 0, and -1 (or any other value) does nothing.
            // Example with _anchorsForBorn set to 2: one move spawns an anchor and sets 1, the
            // next move resets to 0, and the move after that spawns the last anchor and sets -1.
            if (_movesToAnotherAnchor == 0)
            {
                var cellsArray = new List<MatchThreeCell>();
                foreach (var factory in MatchThreeLineModel.AllFactorysOnField)
                {
                    var hasTileOnChip = false;
                    // Candidates are the cells directly below each factory (row + 1) whose item
                    // type name contains Chip; haveChip guards the type check against an empty
                    // cell.
                    bool haveChip = (m_fieldCellsArray[factory.Row + 1, factory.Column].CellModel.ItemOnCell != null);
                    bool chipIsWrite = haveChip && m_fieldCellsArray[factory.Row + 1, factory.Column].CellModel.ItemOnCell.CurrentMatchThreeType.ToString().Contains("Chip");
                    // A chip covered by any tile of priority 200 or more is excluded.
                    bool tileOnChip = m_fieldCellsArray[factory.Row + 1, factory.Column].CellModel.TilesOnCell.Count > 0;

                    if (haveChip && chipIsWrite && tileOnChip)
                    {
                        foreach (var tile in m_fieldCellsArray[factory.Row + 1, factory.Column].CellModel.TilesOnCell)
                        {
                            // Tiles with priority 200 or more on the chip's cell block the
                            // anchor.
                            if (tile.Priority >= 200)
                            {
                                hasTileOnChip = true;
                                break;
                            }
                        }
                    }
                    if (!hasTileOnChip && haveChip && chipIsWrite)
                    {
                        cellsArray.Add(m_fieldCellsArray[factory.Row + 1, factory.Column]);
                    }
                }
                if (cellsArray.Count > 0)
                {
                    // A fresh System.Random picks one candidate uniformly.
                    var rand = new global::System.Random().Next(cellsArray.Count);
                    var finalCell = m_fieldCellsArray[cellsArray[rand].Row, cellsArray[rand].Column];
                    // The chip becomes an anchor in place: its colour is cleared, its sprite
                    // removed and the anchor offset set on the morphing renderer, then InitAnchor
                    // runs.
                    finalCell.CellModel.ItemOnCell.IsItemColor = MatchItemColor.NONE;
                    finalCell.CellModel.ItemOnCell.SpriteRenderer.sprite = null;
                    finalCell.CellModel.ItemOnCell.MorphingRenderer.offset = SetOffset(MatchThreeElementType.M3_Anchor);
                    finalCell.CellModel.ItemOnCell.InitAnchor();
                    _anchorsForBorn--;
                }
                else
                {
                    // With no eligible chip the state stays 0, so the next move tries again
                    // without using up an anchor.
                    return;
                }

                if (_anchorsForBorn > 0)
                {
                    _movesToAnotherAnchor = 1;
                }
                else
                {
                    _movesToAnotherAnchor = -1;
                }
            }
            else if (_movesToAnotherAnchor == 1)
            {
                _movesToAnotherAnchor = 0;
            }
        }

        private bool BalloonsMoveEndAction()
        {
            var someOneMove = false;
            // Iterates by index over the shared balloon list. Removed balloons are only marked
            // here and purged after the loop, so the indices stay valid.
            for (var i = 0; i < MatchThreeLineModel.AllBalloonsOnField.Count; i++)
            {
                var balloon = MatchThreeLineModel.AllBalloonsOnField[i];
                int rowList = balloon.CurrentCell.Row;
                int colList = balloon.CurrentCell.Column;
                if (balloon != null && balloon.IsExist)
                {
                    // A balloon on a row above 0 that CheckForLastCellOnRow accepts is marked gone
                    // and flies away; this does not count as a move.
                    if (rowList > 0 && CheckForLastCellOnRow(balloon))
                    {
                        balloon.IsExist = false;
                        BalloonFlyAway(balloon);
                    }
                    else if (rowList > 1 && BalloonCanMoveUp(balloon) && !m_eraseMove)
                    {
                        // Otherwise a balloon in row 2 or greater that can move up, outside an
                        // erase move, moves one row up (row - 1); balloons in row 1 are not moved
                        // here.
                        _balloonsStartMove = true;

                        var models = new MatchThreeMoveModel();
                        models.ItemToMove = balloon;
                        models.StartCell = balloon.CurrentCell;
                        models.EndCell = m_fieldCellsArray[rowList - 1, colList];
                        // The move model carries the bomb and rainbow of the target cell and the
                        // balloon reference from the starting cell.
                        models.BombOnCell = m_fieldCellsArray[rowList - 1, colList].CellModel.BombOnCell;
                        models.RainbowOnCell = m_fieldCellsArray[rowList - 1, colList].CellModel.RainbowOnCell;
                        models.BalloonOnCell = m_fieldCellsArray[rowList, colList].CellModel.BalloonOnCell;

                        someOneMove = true;
                        BalloonMoveUp(models, false);
                    }
                }
            }

            // Balloons marked gone are dropped from the shared list.
            MatchThreeLineModel.AllBalloonsOnField.RemoveAll(t => !t.IsExist);

            // True when at least one balloon moved up.
            return someOneMove;
        }
    }
}
