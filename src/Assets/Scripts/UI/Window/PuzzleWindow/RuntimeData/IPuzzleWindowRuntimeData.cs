/*
 * Window data holding a single settable integer count.
 */
namespace Assets.Scripts.UI.Window.PuzzleWindow.RuntimeData
{
    public interface IPuzzleWindowRuntimeData : IDataModel
    {
        int RewardPuzzleCount { get; set; }
    }
}
