/*
 * Splits the level's spawn area into rectangular cells and hands out cells for item placement so
 * items spread evenly. Initialize must run first because it creates the list.
 * InitializeNewGridModels then rebuilds the cells from the level border, numbers them and widens
 * the last two. The Get methods choose, at random, among the cells holding the fewest items and
 * increment that cell's counter. ClearItemsInGrid resets those counters.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.NewLevels.Models;
using Assets.Scripts.System.Application;
using UnityEngine;

public class ItemGridService
{
    private List<ItemGridModel> m_itemGridModels;
    private LevelBorderDataModel m_levelBorderDataModel;
    private GlobalConst m_globalConstants;
    private bool m_isBottomPanelActive;
    
    /// <summary>
    /// Set to 1.5 instead of 2 by Initialize on iPad.
    /// </summary>
    private float BOTTOM_GRID_LINE_WIDTH_INCREASE = 2;

    public List<ItemGridModel> CurrentModels => m_itemGridModels;
    
    public ItemGridService(LevelBorderDataModel levelBorderDataModel, GlobalConst globalConstants)
    {
        m_levelBorderDataModel = levelBorderDataModel;
        m_globalConstants = globalConstants;
    }

    public void Initialize()
    {
        m_itemGridModels = new List<ItemGridModel>();
        
        if (Singleton<ApplicationContainer>.Instance.IsIpad)
        {
            BOTTOM_GRID_LINE_WIDTH_INCREASE = 1.5f;
        }
    }
    
    /// <summary>
    /// Calling this before Initialize leaves the list null.
    /// </summary>
    public void InitializeNewGridModels(bool isBWLevel, bool isBottomPanelActive = false)
    {
        m_isBottomPanelActive = isBottomPanelActive;
        
        m_itemGridModels.Clear();

        var gridOffset = isBWLevel ? 0f : m_globalConstants.OFFSET_BETWEEN_GRIDS;
        var pointsList = GetCorrectPointsList();
        
        var gridPoints = new List<Vector2>();
        // Points arrive four per cell in corner order. Each time GRID_VERTICES_COUNT points are
        // collected they become one model. Any leftover points fewer than that are dropped.
        for (var i = 0; i < pointsList.Count; i++)
        {
            gridPoints.Add(pointsList[i]);

            if (gridPoints.Count >= m_globalConstants.GRID_VERTICES_COUNT)
            {
                // The constructor copies the corner values it needs, so clearing and reusing the
                // list afterwards is harmless.
                var gridModel = new ItemGridModel(gridPoints, gridOffset);
                gridPoints.Clear();
                
                m_itemGridModels.Add(gridModel);
            }
        }

        // IDs equal list indexes, for example 0 to 9 for ten cells.
        InitializeCurrentGridIDs();
        IncreaseBottomGridLineWidth();
    }

    /// <summary>
    /// Only the counters are reset. Ids recorded by AddId stay, so a later id-based pick still
    /// avoids those cells.
    /// </summary>
    public void ClearItemsInGrid()
    {
        foreach (var gridModel in m_itemGridModels)
        {
            gridModel.CurrentItemsCount = 0;
        }
    }
    
    public ItemGridModel GetNextRandomGrid()
    {
        return GetModelWithLowestItemsCount(m_itemGridModels);
    }
    
    public ItemGridModel GetNextRandomGrid(int levelItemId)
    {
        return GetModelWithLowestItemsCountAndWithoutId(m_itemGridModels, levelItemId);
    }
    
    public ItemGridModel GetNextRandomGridForBW(bool isLeftSide)
    {
        if (m_isBottomPanelActive)
        {
            return SelectAndReturnNewModelForBWPanelActive(isLeftSide);
        }

        return SelectAndReturnNewModelForBWPanelInActive(isLeftSide);
    }
    
    private void InitializeCurrentGridIDs()
    {
        for (int i = 0; i < m_itemGridModels.Count; i++)
        {
            m_itemGridModels[i].SetGridID(i);
        }
    }

    private void IncreaseBottomGridLineWidth()
    {
        // Needs at least two models. With the last-row rule below, the last two are the right-most
        // kept cells of the bottom row. Their outer edges move outward: the first one's left edge
        // and the second one's right edge.
        m_itemGridModels[m_itemGridModels.Count - 2].MinX -= BOTTOM_GRID_LINE_WIDTH_INCREASE;
        m_itemGridModels[m_itemGridModels.Count - 1].MaxX += BOTTOM_GRID_LINE_WIDTH_INCREASE;
    }
    
    private List<Vector2> CreateNewGridPoints(int columns, int rows)
    {
        var points = new List<Vector2>();

        // Расчет размера ячейки по горизонтали и вертикали
        var cellWidth = (Mathf.Abs(m_levelBorderDataModel.MinXSpawnArea) + Mathf.Abs(m_levelBorderDataModel.MaxXSpawnArea)) / columns;
        // Adding absolute values assumes the area spans zero on each axis. Example: X from -4 to 4
        // with 4 columns gives a width of 2.
        var cellHeight = (Mathf.Abs(m_levelBorderDataModel.MinYSpawnArea) + Mathf.Abs(m_levelBorderDataModel.MaxYSpawnArea)) / rows;

        for (var row = 0; row < rows; row++)
        {
            for (var column = 0; column < columns; column++)
            {
                // && binds tighter than ||. Every cell of the upper rows is kept, but the last row
                // drops its first and last columns. With 4 columns and 3 rows this yields 10
                // cells, indexed 0-3, 4-7 and 8-9.
                if (row != rows - 1 || column != 0 && column != columns - 1)
                {
                    // Rows count downward from MaxY, so row 0 is the top row. Corners are added as
                    // bottom-left, top-left, top-right, bottom-right.
                    var bottomLeft = new Vector2(m_levelBorderDataModel.MinXSpawnArea + (cellWidth * column), m_levelBorderDataModel.MaxYSpawnArea - (cellHeight * (row + 1)));
                    var topLeft = new Vector2(m_levelBorderDataModel.MinXSpawnArea + (cellWidth * column), m_levelBorderDataModel.MaxYSpawnArea - (cellHeight * row));
                    var topRight = new Vector2(m_levelBorderDataModel.MinXSpawnArea + (cellWidth * (column + 1)), m_levelBorderDataModel.MaxYSpawnArea - (cellHeight * row));
                    var bottomRight = new Vector2(m_levelBorderDataModel.MinXSpawnArea + (cellWidth * (column + 1)), m_levelBorderDataModel.MaxYSpawnArea - (cellHeight * (row + 1)));
                    
                    points.Add(bottomLeft);
                    points.Add(topLeft);
                    points.Add(topRight);
                    points.Add(bottomRight);
                }
            }
        }

        return points;
    }

    /// <summary>
    /// The fixed indexes fit the 4-column, 3-row layout: left half 0,1,4,5,8 and right half
    /// 2,3,6,7,9. A smaller list throws ArgumentOutOfRangeException.
    /// </summary>
    private ItemGridModel SelectAndReturnNewModelForBWPanelInActive(bool isLeftSide)
    {
        if (isLeftSide)
        {
            var modelsList = new List<ItemGridModel>();
            modelsList.Add(m_itemGridModels[0]);
            modelsList.Add(m_itemGridModels[1]);
            modelsList.Add(m_itemGridModels[4]);
            modelsList.Add(m_itemGridModels[5]);
            modelsList.Add(m_itemGridModels[8]);
            
            return GetModelWithLowestItemsCount(modelsList);
        }

        var modelsList2 = new List<ItemGridModel>();
        modelsList2.Add(m_itemGridModels[2]);
        modelsList2.Add(m_itemGridModels[3]);
        modelsList2.Add(m_itemGridModels[6]);
        modelsList2.Add(m_itemGridModels[7]);
        modelsList2.Add(m_itemGridModels[9]);
        
        return GetModelWithLowestItemsCount(modelsList2);
    }

    /// <summary>
    /// The fixed indexes fit a 4-column, 2-row layout of six cells: left 0,1,4 and right 2,3,5.
    /// </summary>
    private ItemGridModel SelectAndReturnNewModelForBWPanelActive(bool isLeftSide)
    {
        if (isLeftSide)
        {
            var modelsList = new List<ItemGridModel>();
            modelsList.Add(m_itemGridModels[0]);
            modelsList.Add(m_itemGridModels[1]);
            modelsList.Add(m_itemGridModels[4]);
            
            return GetModelWithLowestItemsCount(modelsList);
        }

        var modelsList2 = new List<ItemGridModel>();
        modelsList2.Add(m_itemGridModels[2]);
        modelsList2.Add(m_itemGridModels[3]);
        modelsList2.Add(m_itemGridModels[5]);
        
        return GetModelWithLowestItemsCount(modelsList2);
    }
    
    private ItemGridModel GetModelWithLowestItemsCountAndWithoutId(List<ItemGridModel> modelsList, int id)
    {
        // Cells that already hold this id are excluded. If every cell holds it, Min throws
        // InvalidOperationException on the empty list.
        modelsList = modelsList.FindAll(model => !model.ContainsId(id));
        
        var minItemsValue = modelsList.Min(model => model.CurrentItemsCount);
        // Shuffling before taking the first cell at the minimum breaks ties at random. Since no
        // count is below the minimum, <= acts as ==.
        modelsList = modelsList.OrderBy(_ => UnityEngine.Random.value).ToList();
        var selectedModel = modelsList.Find(model => model.CurrentItemsCount <= minItemsValue);
        selectedModel.CurrentItemsCount++;
        // The id is recorded so the same level item id is not placed in this cell again.
        selectedModel.AddId(id);
        
        return selectedModel;
    }
    
    private ItemGridModel GetModelWithLowestItemsCount(List<ItemGridModel> modelsList)
    {
        // Example: counts 1,0,0 choose either zero cell at random, and that cell then holds 1. The
        // next call then picks the remaining zero cell.
        var minItemsValue = modelsList.Min(model => model.CurrentItemsCount);
        modelsList = modelsList.OrderBy(_ => UnityEngine.Random.value).ToList();
        var selectedModel = modelsList.Find(model => model.CurrentItemsCount <= minItemsValue);
        selectedModel.CurrentItemsCount++;

        return selectedModel;
    }

    private List<Vector2> GetCorrectPointsList()
    {
        if (m_isBottomPanelActive)
        {
            return CreateNewGridPoints(m_globalConstants.WITH_BOTTOM_PANEL_ITEM_GRID_COLUMNS, m_globalConstants.WITH_BOTTOM_PANEL_ITEM_GRID_ROWS);
        }
        else
        {
            return CreateNewGridPoints(m_globalConstants.REGULAR_ITEM_GRID_COLUMNS, m_globalConstants.REGULAR_ITEM_GRID_ROWS);
        }
    }
}
