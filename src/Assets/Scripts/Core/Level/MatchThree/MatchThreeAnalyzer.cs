/*
 * Finds match-three runs and drives falling on a grid of MatchThreeCell indexed [row, column],
 * where rows increase downward because items fall toward Row + 1. GetAllMatches joins a horizontal
 * and a vertical scan from one cell and keeps only runs of three or more. Falling goes through
 * AnalyzAllCellsInColumn, which walks a column bottom-up and starts at most one move per call.
 * SuperNewCheckBottomCell picks the landing cell straight down or, when blocked, through
 * DiagonalBottomMoveCheck and CheckCellToFall. The constructor subscribes three handlers on the
 * application event holder, so UnInitEvents has to run before the analyzer is dropped.
 * CheckNeighbourForCell and CheckPlaceForNewTiles answer tile questions about adjacent cells,
 * reading either live cells or level markup.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using UnityEngine;

namespace Assets.Scripts.Core.Level.MatchThree
{
    public class MatchThreeAnalyzer
    {
        /// <summary>
        /// Board grid indexed [row, column], replaced through GetCellsArray. The fall and
        /// tile-placement checks read this field, while the match scans use the array passed to
        /// them.
        /// </summary>
        private MatchThreeCell[,] m_cellArray;
        
        /// <summary>
        /// Supplies rowsCount and columnsCount, which bound every scan and neighbour check here,
        /// including CheckNeighbourForCell's even when a different level model is passed to it.
        /// </summary>
        private LevelModel m_currentLevelModel;

        /// <summary>
        /// Receives each move built in AnalyzAllCellsInColumn, after the swap event for that move
        /// has been raised.
        /// </summary>
        private Action<MatchThreeMoveModel> m_ItemMove;
        
        /// <summary>
        /// A new model is created and stored here for every move, replacing the previous one.
        /// </summary>
        private  MatchThreeMoveModel m_moveModel;
        
        /// <summary>
        /// Forwarded to OnFactoryAction for each factory cell met in a column pass; set directly or
        /// through the OnChangeNeedAnchorBoolEvent handler.
        /// </summary>
        public int NeedNewAnchor { get=>m_needNewAnchor;
            set { m_needNewAnchor = value; } }

        private int m_needNewAnchor;

        /// <summary>
        /// Lists indexed by column number; AnalyzAllCellsInColumn appends each Absent cell it
        /// passes to the list of its column.
        /// </summary>
        private List<List<MatchThreeCell>> HoldCheckList;
        

        public MatchThreeAnalyzer(LevelModel levelModel,MatchThreeCell[,] cellArray, Action<MatchThreeMoveModel> itemMove)
        {
            m_currentLevelModel = levelModel;
            m_cellArray  = cellArray;
            m_ItemMove = itemMove;
            InitEvents();
            HoldCheckList = new List<List<MatchThreeCell>>();
            // One list for each column index 0 to 12; AnalyzAllCellsInColumn indexes this by
            // column, so a column index of 13 or more would throw there.
            for (int i = 0; i < 13; i++)
            {
                HoldCheckList.Add(new List<MatchThreeCell>());
            }
            
        }


        /// <summary>
        /// The event holder's delegates keep a reference to this analyzer until UnInitEvents
        /// removes them.
        /// </summary>
        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnAnalyzAllCellsInColumnEvent += AnalyzAllCellsInColumn;
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckBottomEvent += CheckBottomCell;
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeNeedAnchorBoolEvent += ChangeNeedAnchorState;

        }

        /// <summary>
        /// Removes exactly the three handlers InitEvents added; when the container instance is
        /// already null it skips the removal.
        /// </summary>
        public void UnInitEvents()
        {
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnAnalyzAllCellsInColumnEvent -= AnalyzAllCellsInColumn;
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckBottomEvent -= CheckBottomCell;
            
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeNeedAnchorBoolEvent -= ChangeNeedAnchorState;
        }


        /// <summary>
        /// Logs one column from the bottom row up; cells other than Absent and Factory also log
        /// their item's name and type, so those cells need an item.
        /// </summary>
        private void serviceDebug(int column,string tempStr)
        {
            Debug.Log("Service_Check= "+tempStr);
            for (int i = m_currentLevelModel.rowsCount - 1; i >= 0; i--)
            {
                if (m_cellArray[i, column].CellModel.CellType != TypeOfCell.Cell_Absent && m_cellArray[i, column].CellModel.CellType != TypeOfCell.Cell_Factory)
                {
                    Debug.Log("r= "+i+"c= "+column+" CellType= "+ m_cellArray[i, column].CellModel.CellType+" __ "+m_cellArray[i, column].CellModel.ItemOnCell.name+" __________ItemType= "+m_cellArray[i, column].CellModel.ItemOnCell.CurrentMatchThreeType);   
                    
                }
                else 
                {
                    Debug.Log("r= "+i+"c= "+column+" CellType= "+ m_cellArray[i, column].CellModel.CellType);
                }

            }
            
            
        }

        /// <summary>
        /// Both scans put currentCell first, so when both find runs it appears twice and Distinct
        /// drops the copy. Example: a row run of 3 and a column run of 4 crossing at currentCell
        /// give 6 cells. Either part is empty when its run is shorter than 3.
        /// </summary>
        public List<MatchThreeCell> GetAllMatches(MatchThreeCell currentCell, MatchThreeCell[,] currentArray, bool emtySwap =false)
        {
            
            var matchesHor = GetMatchesHorizontally(currentCell, currentArray, emtySwap);
            var matchesVert = GetMatchesVertically(currentCell, currentArray, emtySwap);
            
            var mutch = new List<MatchThreeCell>(matchesHor);
            mutch.AddRange(matchesVert);
            
            return mutch.Distinct().ToList();
        }

        /// <summary>
        /// Collects currentCell, then neighbours to the left, then to the right. Each scan stops at
        /// a cell that is not Full or Virtual_Hold_Matching with an item, at an item whose type
        /// name has neither Chip nor Balloon, or at an item whose IsItemColor differs. With
        /// emtySwap the current cell's own type is not checked, but it still needs an item for the
        /// colour comparison.
        /// </summary>
        public List<MatchThreeCell> GetMatchesHorizontally(MatchThreeCell currentCell, MatchThreeCell[,] currentArray, bool emtySwap =false)
        {
            List<MatchThreeCell> matches = new List<MatchThreeCell>();
            
            matches.Add(currentCell);
            
            // If currentCell is neither Full nor Virtual_Hold_Matching and emtySwap is false, only
            // currentCell is in the list, and the count rule below empties it.
            if (currentCell.CellModel.CellType == TypeOfCell.Cell_Full || currentCell.CellModel.CellType == TypeOfCell.Cell_Virtual_Hold_Matching || emtySwap)
            {
                
                if (currentCell.Column != 0)
                {
                    for (int counter = currentCell.Column - 1; counter >= 0; counter--)
                    {

                        var itemOnCell = currentArray[currentCell.Row, counter].CellModel.ItemOnCell;
                       
                        if (itemOnCell != null && (currentArray[currentCell.Row, counter].CellModel.CellType == TypeOfCell.Cell_Full ||
                                                   currentArray[currentCell.Row, counter].CellModel.CellType ==
                                                   TypeOfCell.Cell_Virtual_Hold_Matching))
                        {
                            
                            // Only items whose type name contains Chip or Balloon can extend a
                            // run; any other item ends the scan.
                            if (!itemOnCell.CurrentMatchThreeType.ToString().Contains("Chip")
                                && !itemOnCell.CurrentMatchThreeType.ToString().Contains("Balloon"))
                            {
                                break;
                            }
                        }

                        else
                        {
                            break;
                        }
                        
                        
                        if( itemOnCell.IsItemColor != currentCell.CellModel.ItemOnCell.IsItemColor)
                        {
                            break;
                        }
                        // A neighbour flagged IsSwap is not counted but does not end the scan, so
                        // cells beyond it can still join. The cell added is the one the item
                        // reports as its own.
                        if (!itemOnCell.CurrentCell.IsSwap)
                        {
                            matches.Add(itemOnCell.CurrentCell);
                        }
                        
                        

                    }
                }
                
                // Right-hand scan, skipped on the last column or when the cell just to the right
                // is null.
                if (currentCell.Column != m_currentLevelModel.columnsCount-1 )
                {

                    if( currentArray[currentCell.Row, currentCell.Column + 1] !=null)
                    {
                       
                        for (int counter = currentCell.Column+1 ; counter < m_currentLevelModel.columnsCount; counter++)
                    {
                        
                        var itemOnCell = currentArray[currentCell.Row, counter].CellModel.ItemOnCell;
                        
                        if (itemOnCell != null && (currentArray[currentCell.Row, counter].CellModel.CellType == TypeOfCell.Cell_Full ||
                                                    currentArray[currentCell.Row, counter].CellModel.CellType ==
                                                    TypeOfCell.Cell_Virtual_Hold_Matching))
                        {
                            
                            if (!itemOnCell.CurrentMatchThreeType.ToString().Contains("Chip")
                                && !itemOnCell.CurrentMatchThreeType.ToString().Contains("Balloon"))
                            {
                                break;
                            }
                        }

                        else
                        {
                            break;
                        }
 
                        if( itemOnCell.IsItemColor != currentCell.CellModel.ItemOnCell.IsItemColor)
                        {
                            break;
                        }
                        if (!itemOnCell.CurrentCell.IsSwap)
                        {
                            matches.Add(itemOnCell.CurrentCell);
                        }


                    }
                    }
                }
                
            }


            // Runs shorter than three are dropped. Example: R R [R] G gives the current cell plus
            // two on the left, count 3, so all three are kept. R [R] G gives 2 and an empty list.
            if (matches.Count < 3)
            {
                matches.Clear();
            }

            return matches;
        }

        /// <summary>
        /// Same rules as GetMatchesHorizontally along the column: first upward toward row 0, then
        /// downward.
        /// </summary>
        public List<MatchThreeCell> GetMatchesVertically(MatchThreeCell currentCell, MatchThreeCell[,] currentArray, bool emtySwap = false)
        {
            List<MatchThreeCell> matches = new List<MatchThreeCell>();

            matches.Add(currentCell);


            if (currentCell.CellModel.CellType == TypeOfCell.Cell_Full || currentCell.CellModel.CellType == TypeOfCell.Cell_Virtual_Hold_Matching || emtySwap)
            {

                if (currentCell.Row != 0)
                {
                    for (int counter = currentCell.Row - 1; counter >= 0; counter--)
                    {

                        var itemOnCell = currentArray[counter, currentCell.Column].CellModel.ItemOnCell;

                        if (itemOnCell != null && ( currentArray[counter, currentCell.Column].CellModel.CellType == TypeOfCell.Cell_Full ||
                                                    currentArray[counter, currentCell.Column].CellModel.CellType ==
                                                    TypeOfCell.Cell_Virtual_Hold_Matching))
                        {
                            
                            if (!itemOnCell.CurrentMatchThreeType.ToString().Contains("Chip")
                                && !itemOnCell.CurrentMatchThreeType.ToString().Contains("Balloon"))
                            {
                                break;
                            }
                        }

                        else
                        {
                            break; 
                        }

                        if (itemOnCell.IsItemColor != currentCell.CellModel.ItemOnCell.IsItemColor)
                        {
                            break;
                        }
                        if (!itemOnCell.CurrentCell.IsSwap)
                        {
                            matches.Add(itemOnCell.CurrentCell);
                        }

                    }
                }
                
                // Downward scan, skipped on the last row or when the cell just below is null.
                if (currentCell.Row != m_currentLevelModel.rowsCount - 1)
                {
                    if( currentArray[currentCell.Row+1, currentCell.Column] !=null)
                    {
                        for (int counter = currentCell.Row + 1; counter < m_currentLevelModel.rowsCount; counter++)
                    {
                        var itemOnCell = currentArray[counter, currentCell.Column].CellModel.ItemOnCell;

                        if (itemOnCell != null && (currentArray[counter, currentCell.Column].CellModel.CellType == TypeOfCell.Cell_Full ||
                                                    currentArray[counter, currentCell.Column].CellModel.CellType ==
                                                    TypeOfCell.Cell_Virtual_Hold_Matching))
                        {
                            if (!itemOnCell.CurrentMatchThreeType.ToString().Contains("Chip")
                                && !itemOnCell.CurrentMatchThreeType.ToString().Contains("Balloon"))
                            {
                                break;
                            }
                        }

                        else
                        {
                            break; 
                        }

                       if(itemOnCell.IsItemColor != currentCell.CellModel.ItemOnCell.IsItemColor)
                        {
                            break;
                        }

                        if (!itemOnCell.CurrentCell.IsSwap)
                        {
                            matches.Add(itemOnCell.CurrentCell);
                        }


                    }
                    }
                }
                

            }
            // A column run of fewer than three cells yields an empty list.
            if (matches.Count < 3)
            {
                matches.Clear();
            }

            return matches;
        }


        /// <summary>
        /// Replaces the grid used by the fall and placement checks; the match methods take their
        /// array as an argument and do not use it.
        /// </summary>
        public void GetCellsArray(MatchThreeCell[,] cellsArray)
        {
            m_cellArray = cellsArray;
        }

        /// <summary>
        /// Walks the column of currentCell from the bottom row up and moves the first item that can
        /// fall, returning true only if a move was started. Full and Ore cells whose item is not
        /// Item_Can_Move_Diagonal are passed over. Absent cells are recorded and Factory cells
        /// trigger OnFactoryAction, both only for rows visited before a move ends the pass.
        /// </summary>
        public bool AnalyzAllCellsInColumn(MatchThreeCell currentCell)
        {
            bool result = false;
            
            for (int rowCounter = m_currentLevelModel.rowsCount - 1; rowCounter >= 0; rowCounter--)
            {

                
                if (m_cellArray[rowCounter, currentCell.Column].CellModel.CellType == TypeOfCell.Cell_Full || m_cellArray[rowCounter, currentCell.Column].CellModel.CellType == TypeOfCell.Cell_Ore)
                {
                    
                    
                    if (m_cellArray[rowCounter, currentCell.Column].CellModel.ItemOnCell.ItemHoldType != ItemHoldType.Item_Can_Move_Diagonal)
                    {
                        continue;
                    }

                    MatchThreeCell checkBottom = null;

                    // An item on an IN portal lands relative to the portal's other side with coef
                    // 0, so the exit cell itself is tested first. If TeleportAction returns false,
                    // the item gets no destination in this pass.
                    if (m_cellArray[rowCounter, currentCell.Column].CellModel.PortalOnCell != null &&
                        m_cellArray[rowCounter, currentCell.Column].CellModel.PortalOnCell.CurrentMatchThreeType == MatchThreeElementType.M3_Portal_IN)
                    {
                        if (m_cellArray[rowCounter, currentCell.Column].CellModel.PortalOnCell.TeleportAction())
                        {
                            checkBottom = SuperNewCheckBottomCell(m_cellArray[rowCounter, currentCell.Column].CellModel.PortalOnCell.AnotherSide, 0);
                        }
                    }
                    else
                    {
                        // Otherwise the search starts at the cell directly below.
                        checkBottom = SuperNewCheckBottomCell(m_cellArray[rowCounter, currentCell.Column],1);
                    }
                    
                    
                        // A move needs the start cell not to be mid-swap, a destination, and a
                        // destination item whose type is not M3_None.
                        if (!m_cellArray[rowCounter, currentCell.Column].IsSwap && checkBottom != null &&  checkBottom.CellModel.ItemOnCell.CurrentMatchThreeType !=  MatchThreeElementType.M3_None)
                        {
                            // The item is read from the start cell before OnSwapTwoCells is
                            // raised, so the model keeps that item whatever the swap handler
                            // changes on the cells.
                            m_moveModel = new MatchThreeMoveModel();

                            m_moveModel.ItemToMove = m_cellArray[rowCounter, currentCell.Column].CellModel.ItemOnCell;
                            m_moveModel.StartSpeed = 2;
                            m_moveModel.EndPosition = checkBottom.transform.position;
                            m_moveModel.EndCell = checkBottom;
                            m_moveModel.StartCell = m_cellArray[rowCounter, currentCell.Column];
                            
                            // The cells are swapped through the event holder before the move
                            // callback runs.
                            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwapTwoCells(m_cellArray[rowCounter, currentCell.Column], checkBottom);
                       
                            result = true;

                            m_ItemMove.Invoke(m_moveModel);
                            
                            // Only one item moves per call; rows above it are left for a later
                            // call.
                            break;
                

                        }
                }
                else if (m_cellArray[rowCounter, currentCell.Column].CellModel.CellType == TypeOfCell.Cell_Absent)
                {
                   HoldCheckList[currentCell.Column].Add(m_cellArray[rowCounter, currentCell.Column]);
                }

                else if (m_cellArray[rowCounter, currentCell.Column].CellModel.CellType ==
                         TypeOfCell.Cell_Factory  )
                {
                
                    // Each factory cell is passed the current NeedNewAnchor value.
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnFactoryAction(m_cellArray[rowCounter, currentCell.Column],NeedNewAnchor);

                } 

            }

            return result;
        }


        /// <summary>
        /// Finds where the item in currentCell can land, starting coef rows below it, where 0 means
        /// currentCell itself. An empty start cell leads to the lowest cell of the unbroken empty
        /// run below it. A Full, Absent, Virtual_Hold, Virtual_Hold_Matching or Ore start cell
        /// hands over to the diagonal check. Any other type yields null.
        /// </summary>
        private MatchThreeCell SuperNewCheckBottomCell(MatchThreeCell currentCell,int coef =1)
        {
            MatchThreeCell result = null ;
        
            // An item on the bottom row has nowhere to fall, unless the cell itself is examined.
            if (currentCell.Row + coef <= m_currentLevelModel.rowsCount - 1)
            {
                if (m_cellArray[currentCell.Row + (coef), currentCell.Column].CellModel.CellType ==
                    TypeOfCell.Cell_Emty)
                {
                    // Example: an item in row 2 with coef 1, rows 3 and 4 empty and row 5 Full:
                    // the loop stops at row 5 and returns row 4.
                    result = m_cellArray[currentCell.Row + (coef), currentCell.Column];

                    for (int i = currentCell.Row+ (coef); i <= m_currentLevelModel.rowsCount - 1; i++)
                    {
                        if (m_cellArray[i, currentCell.Column].CellModel.CellType != TypeOfCell.Cell_Emty)
                        {
                            break;
                        }

                        result = m_cellArray[i, currentCell.Column];
                    }
                    
                    return result;

                }
            
                else if (m_cellArray[currentCell.Row+ (coef), currentCell.Column].CellModel.CellType == TypeOfCell.Cell_Full  ||
                         m_cellArray[currentCell.Row+ (coef), currentCell.Column].CellModel.CellType ==
                         TypeOfCell.Cell_Absent ||
                         m_cellArray[currentCell.Row+ (coef), currentCell.Column].CellModel.CellType ==
                         TypeOfCell.Cell_Virtual_Hold_Matching || 
                         m_cellArray[currentCell.Row+ (coef), currentCell.Column].CellModel.CellType ==
                         TypeOfCell.Cell_Virtual_Hold ||
                         m_cellArray[currentCell.Row+ (coef), currentCell.Column].CellModel.CellType ==
                         TypeOfCell.Cell_Ore
                        )
                {

                    // The diagonal check always looks one row below currentCell, even when coef is
                    // 0.
                    result = DiagonalBottomMoveCheck(currentCell);
                    
                    return result;
                }

              
                
            }

            
            return null;
        }
        
        
        
        
        
        /// <summary>
        /// Handler for OnCheckBottomEvent, so other code can ask for a landing cell under the same
        /// rules.
        /// </summary>
        private MatchThreeCell CheckBottomCell(MatchThreeCell FullCell, int coef = 1)
        {
           return SuperNewCheckBottomCell(FullCell, coef);
        }


        /// <summary>
        /// Returns the cell one row down and one column aside when CheckCellToFall accepts it.
        /// Inner columns try the left side before the right, edge columns try only the side inside
        /// the grid, and the bottom row gets null.
        /// </summary>
        private MatchThreeCell DiagonalBottomMoveCheck(MatchThreeCell currentCell, int coef = 1)
        {
            if (currentCell.Row != m_currentLevelModel.rowsCount - 1)
            {
                if (currentCell.Column != 0 && currentCell.Column != m_currentLevelModel.columnsCount - 1)
                {
                    if (CheckCellToFall(m_cellArray[currentCell.Row + (coef), currentCell.Column-1]))
                        return m_cellArray[currentCell.Row + (coef), currentCell.Column-1];
                    else if (CheckCellToFall(m_cellArray[currentCell.Row + (coef), currentCell.Column+1]))
                        return m_cellArray[currentCell.Row + (coef), currentCell.Column+1];

                }
                else if (currentCell.Column == 0)
                {
                    if (CheckCellToFall(m_cellArray[currentCell.Row + (coef), currentCell.Column+1]))
                        return m_cellArray[currentCell.Row + (coef), currentCell.Column+1];
                }
                else if (currentCell.Column == m_currentLevelModel.columnsCount - 1)
                {
                    if (CheckCellToFall(m_cellArray[currentCell.Row + (coef), currentCell.Column-1]))
                        return m_cellArray[currentCell.Row + (coef), currentCell.Column-1];
                }
                
            }

            
            return null;
            
        }


        /// <summary>
        /// Accepts an empty cell that is not factory-connected as a diagonal target only when
        /// nothing can drop straight into it. Scanning upward from the cell, the first Absent,
        /// Virtual_Hold or Virtual_Hold_Matching cell returns true, the first Full or In_Action
        /// cell returns false, and other types are passed over. Reaching the top returns true.
        /// </summary>
        private bool CheckCellToFall(MatchThreeCell cell)
        {
            if (cell.CellModel.CellType == TypeOfCell.Cell_Emty && !cell.IsFactoryConnect())
            {
                // Example: a column with row 0 Full and rows 1 and 2 empty, checked at row 2: the
                // scan passes rows 2 and 1 and returns false at row 0.
                for (int i = cell.Row; i >= 0; i--)
                {
                    switch (m_cellArray[i, cell.Column].CellModel.CellType)
                    {

                        case TypeOfCell.Cell_Absent:
                        case TypeOfCell.Cell_Virtual_Hold:
                        case TypeOfCell.Cell_Virtual_Hold_Matching: return true;
                        
                        case TypeOfCell.Cell_In_Action:
                        case TypeOfCell.Cell_Full: return false;


                    }

                }
                
                return true;

            }
            
            return false;
        }


        /// <summary>
        /// Looks at the cell one step from (row, column) in direction: direction.x adds to the
        /// column and direction.y is subtracted from the row, so Vector2.up means the row above.
        /// Off-grid targets give false. With fromMarkup the level markup is read and levelModel
        /// must not be null; otherwise the live tiles in cellArray are checked.
        /// </summary>
        public bool CheckNeighbourForCell(int row, int column, MatchThreeElementType typeOfCell,Vector2 direction,MatchThreeCell[,] cellArray,bool fromMarkup =false, LevelModel levelModel =null)
        {
            var currentType  = MatchThreeElementType.M3_None;
            var _row = row -(int) direction.y;
            var  _column = column + (int)direction.x;
            
            if (_row < 0 || _column < 0 || _row >= m_currentLevelModel.rowsCount || _column >= m_currentLevelModel.columnsCount)
            {
                return false;
            }

            if (fromMarkup)
            {
                int  CELL_TYPE  = -1;
                
                if (typeOfCell == MatchThreeElementType.M3_Cell)
                {
                    // The stored int is turned into its enum name and back. A value with no enum
                    // name makes GetName return null, and Enum.Parse then throws.
                    CELL_TYPE = levelModel.ModelForMatchTree.CellsMarkup[_row, _column];
                    
                     var TempString = Enum.GetName((typeof(MatchThreeElementType)), CELL_TYPE);
                    
                     currentType = (MatchThreeElementType)Enum.Parse(typeof(MatchThreeElementType), TempString);
                    
                }

                else
                {
                    if (levelModel.ModelForMatchTree.TilesOnCellMarkup[_row, _column] != null)
                    {
                        // The markup holds tile codes separated by ':'. Each non-empty part is
                        // trimmed of whitespace and parsed as an int, so text that is not a number
                        // throws. Example: a field of 5:7 is tested as code 5, then code 7.
                        var parametrs = levelModel.ModelForMatchTree.TilesOnCellMarkup[_row, _column].Split(':');

                        foreach (string par in parametrs)
                        {
	                        
                            if (!string.IsNullOrEmpty(par))
                            {
                                char[] c = { '\n', '\r', '\t', ' ' };
                                
                                var temp = int.Parse(par.Trim(c));
                                CELL_TYPE = temp;
                                
                                var TempString =Enum.GetName((typeof(MatchThreeElementType)), CELL_TYPE);
     
                                currentType = (MatchThreeElementType)Enum.Parse(typeof(MatchThreeElementType), TempString);
                       
                                // Any two Rock_Ore types count as equal, so asking for one
                                // Rock_Ore variant also matches the others.
                                if (currentType == typeOfCell || (currentType.ToString().Contains("Rock_Ore") && typeOfCell.ToString().Contains("Rock_Ore")))
                                {
                                    return true;
                                }
                            }
                        }
                        
                        
                    }

                    return false;
                }
                
                
            }

            else
            {
                // Applies the markup path's match rule to the tiles now on the cell.
                foreach (MatchThreeTile matchThreeTile in cellArray[_row,_column].CellModel.TilesOnCell)
                {
                    currentType = matchThreeTile.CurrentMatchThreeType;
                    
                    if (currentType == typeOfCell || (currentType.ToString().Contains("Rock_Ore") && typeOfCell.ToString().Contains("Rock_Ore")))
                    {
                        return true;
                    }
                }

                return false;
            }
            

            


            // Only the M3_Cell markup path reaches here. Any type other than None, Factory and
            // Generator counts as a cell.
            if (typeOfCell == MatchThreeElementType.M3_Cell && currentType != MatchThreeElementType.M3_None && currentType !=  MatchThreeElementType.M3_Factory && currentType !=  MatchThreeElementType.M3_Generator)
            {
                return true;
            }
            
            

            return false;
            
            
        }

        /// <summary>
        /// For each non-null entry of tilesArray, collects the adjacent grid cells that a tile of
        /// this priority may spread to, each paired with its direction from the source. A neighbour
        /// qualifies when it exists in the grid, has no entry in tilesArray, is Full or Emty, and
        /// passes CheckTileLevelOnCell. A cell next to several sources appears once per source.
        /// </summary>
        public List<KeyValuePair<MatchThreeCell, Vector2>> CheckPlaceForNewTiles(MatchThreeCell[,] tilesArray, int priority)
        {
            var result = new List<KeyValuePair<MatchThreeCell, Vector2>>();

            // Enumerating a 2D array visits it row by row; for each source the order is left,
            // right, down, up.
            foreach (var newTile in tilesArray)
            {

               
                
                if (newTile!= null )
                {

                  

                    if (newTile.Column != 0  && m_cellArray[newTile.Row, newTile.Column - 1] != null   &&    tilesArray[newTile.Row, newTile.Column - 1] == null)
                    {
                        if (m_cellArray[newTile.Row, newTile.Column - 1].CellModel.CellType == TypeOfCell.Cell_Full  ||
                            m_cellArray[newTile.Row, newTile.Column - 1].CellModel.CellType == TypeOfCell.Cell_Emty )
                        {
                            if( CheckTileLevelOnCell(m_cellArray[newTile.Row, newTile.Column - 1],priority))
                            result.Add(new KeyValuePair<MatchThreeCell, Vector2>(m_cellArray[newTile.Row, newTile.Column - 1],Vector2.left));
                        }
                    }
                    
                    if (newTile.Column != m_currentLevelModel.columnsCount - 1 && m_cellArray[newTile.Row, newTile.Column + 1] != null  &&    tilesArray[newTile.Row, newTile.Column + 1] == null )
                    {
                        if (m_cellArray[newTile.Row, newTile.Column + 1].CellModel.CellType == TypeOfCell.Cell_Full  ||
                            m_cellArray[newTile.Row, newTile.Column + 1].CellModel.CellType == TypeOfCell.Cell_Emty )
                        {
                            if( CheckTileLevelOnCell(m_cellArray[newTile.Row, newTile.Column + 1],priority))
                                result.Add(new KeyValuePair<MatchThreeCell, Vector2>(m_cellArray[newTile.Row, newTile.Column + 1],Vector2.right));
                        }
                    }
                    
                    if (newTile.Row != m_currentLevelModel.rowsCount - 1 && m_cellArray[newTile.Row + 1, newTile.Column]!= null  &&    tilesArray[newTile.Row + 1, newTile.Column] == null )
                    {
                        if (m_cellArray[newTile.Row + 1, newTile.Column].CellModel.CellType == TypeOfCell.Cell_Full  ||
                            m_cellArray[newTile.Row + 1, newTile.Column].CellModel.CellType == TypeOfCell.Cell_Emty )
                        {
                            if( CheckTileLevelOnCell(m_cellArray[newTile.Row + 1, newTile.Column],priority))
                                result.Add(new KeyValuePair<MatchThreeCell, Vector2>(m_cellArray[newTile.Row + 1, newTile.Column],Vector2.down));
                        }
                    }
                    
                    if (newTile.Row >1 && m_cellArray[newTile.Row - 1, newTile.Column] != null  &&    tilesArray[newTile.Row - 1, newTile.Column] == null)
                    {
                        if (m_cellArray[newTile.Row  - 1, newTile.Column].CellModel.CellType == TypeOfCell.Cell_Full  ||
                            m_cellArray[newTile.Row  - 1, newTile.Column].CellModel.CellType == TypeOfCell.Cell_Emty )
                        {
                            if( CheckTileLevelOnCell(m_cellArray[newTile.Row  - 1, newTile.Column],priority))
                                result.Add(new KeyValuePair<MatchThreeCell, Vector2>(m_cellArray[newTile.Row  - 1, newTile.Column],Vector2.up));
                        }
                    }
                    
                  
                }
            }

            return result;
            
        }

        
        /// <summary>
        /// Handler for OnChangeNeedAnchorBoolEvent.
        /// </summary>
        private void ChangeNeedAnchorState(int needAnchor)
        {
            NeedNewAnchor = needAnchor;
        }

        /// <summary>
        /// True when the cell has no tiles or its highest tile Priority is strictly below priority.
        /// Example: tiles of priority 1 and 3 give false for 3 and true for 4.
        /// </summary>
        public bool CheckTileLevelOnCell(MatchThreeCell cell, int priority)
        {
            if (cell.CellModel.TilesOnCell.Count > 0)
            {
                var curentCellLeval = cell.CellModel.TilesOnCell.OrderBy(t=>t.Priority).Last().Priority;
                if (curentCellLeval < priority)
                {
                    return true;
                }
                return false;
            }
            return true;
        }
        
    }
}
