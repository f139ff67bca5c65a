/*
 * Four panel states: map, star building, puzzle and level.
 */
namespace UI.Panel.InGamePanel
{
    public enum InGamePanelStateType
    {
        MapPanelState,
        StarBuildingPanelState,
        PuzzlePanelState,
        LevelPanelState,
    }
}
