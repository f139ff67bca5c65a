namespace Assets.Scripts.Core.Inventory
{
    /// <summary>
    /// The kind of an inventory item asset. No code reads it yet, so it has no members here.
    /// </summary>
    public enum InventoryItemType
    {
    }
}
