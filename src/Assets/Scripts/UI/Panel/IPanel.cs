namespace Assets.Scripts.UI.Panel
{
    /// <summary>
    /// A full-screen panel; the UI controller keeps these in its panel stack and closes them.
    /// </summary>
    public interface IPanel : IUIElement
    {
    }
}
