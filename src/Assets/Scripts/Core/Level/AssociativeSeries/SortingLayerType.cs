namespace Assets.Scripts.Core.Level.AssociativeSeries
{
    /// <summary>
    /// Sorting orders for sprites. Bomb is 111, the order LevelAssociations gives an item flying
    /// to its silhouette, so it draws above the other level items.
    /// </summary>
    public enum SortingLayerType
    {
        Bomb = 111
    }
}
