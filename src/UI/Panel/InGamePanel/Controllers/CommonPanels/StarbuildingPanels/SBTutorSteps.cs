namespace UI.Panel.InGamePanel.Controllers.CommonPanels.StarbuildingPanels
{
    /// <summary>
    /// Star building tutorial steps; the value is the number stored after TUTORIAL_STEP_NUMBER in
    /// the game state (the puzzle window stores step 17 when it is first opened).
    /// </summary>
    public enum SBTutorSteps
    {
        OpenPuzzleWindow = 17,
    }
}
