/*
 * Base view-model contract, exposing a BaseWindow through ThisWindow.
 */
namespace Assets.Scripts.UI.Window
{
    public interface IViewModel
    {
        BaseWindow ThisWindow { get; }
    }
}
