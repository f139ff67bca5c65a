namespace Assets.Scripts.UI.Window
{
    /// <summary>
    /// Marks the data a window is opened with (its runtime data or data model).
    /// </summary>
    public interface IDataModel
    {
    }
}
