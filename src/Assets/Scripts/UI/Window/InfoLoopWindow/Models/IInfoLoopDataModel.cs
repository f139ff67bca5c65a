/*
 * Window data holding only one settable boolean flag.
 */
namespace Assets.Scripts.UI.Window.InfoLoopWindow.Models
{
    public interface IInfoLoopDataModel : IDataModel
    {
        bool IsShowSbMenu { get; set; }
    }
}
