namespace Assets.Scripts.UI.Window.Options.Models
{
    /// <summary>
    /// Data the options window is opened with; it carries nothing yet.
    /// </summary>
    public interface IOptionsDataModel : IDataModel
    {
    }
}
