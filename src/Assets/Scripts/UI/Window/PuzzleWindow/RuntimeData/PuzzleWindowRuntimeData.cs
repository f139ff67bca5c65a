/*
 * Plain settable holder for a reward puzzle count used as puzzle-window data.
 */
namespace Assets.Scripts.UI.Window.PuzzleWindow.RuntimeData
{
    public class PuzzleWindowRuntimeData : IPuzzleWindowRuntimeData, IDataModel
    {
        public int RewardPuzzleCount { get; set; }
    }
}
