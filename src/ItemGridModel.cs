/*
 * Stores one rectangular cell of the item spawn grid, its bounds shrunk by an offset, plus a
 * placed-item counter and the ids already placed in it.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGridModel
{
    private List<int> m_id;
    
    public int GridID { get; private set; }
    
    public float MinX { get; set; }
    public float MinY { get; private set; }
    
    public float MaxX { get; set; }
    public float MaxY { get; private set; }
    
    public int CurrentItemsCount { get; set; }

    /// <summary>
    /// Reads only points 0 and 2. With ItemGridService's corner order, these are the bottom-left
    /// and top-right corners. Example: corners (-4,0) and (-2,2) with offset 0.1 give X from -3.9
    /// to -2.1.
    /// </summary>
    public ItemGridModel(List<Vector2> gridPoints, float gridOffset)
    {
        MinX = gridPoints[0].x + gridOffset;
        MinY = gridPoints[0].y + gridOffset;

        MaxX = gridPoints[2].x - gridOffset;
        MaxY = gridPoints[2].y - gridOffset;

        m_id = new List<int>(4);
    }

    public bool ContainsId(int id)
    {
        return m_id.Contains(id);
    }

    public void AddId(int id)
    {
        m_id.Add(id);
    }

    public void SetGridID(int id)
    {
        GridID = id;
    }
}
