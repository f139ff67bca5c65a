/*
 * Holds a single settable boolean flag as a window's IDataModel.
 */
namespace Assets.Scripts.UI.Window.MainTasksWindow.RuntimeData
{
    public interface IMainTasksRuntimeData : IDataModel
    {
        bool IsWindowOpenedFromMap { get; set; }
    }
}
