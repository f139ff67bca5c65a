namespace UI.Panel.InGamePanel.Controllers.CommonPanels.StarbuildingPanels
{
    /// <summary>
    /// Step passed with the puzzle button click; Default (0) loads the puzzle scene behind the
    /// plain loading screen.
    /// </summary>
    public enum StarBuildingRedirectOptions
    {
        Default = 0,
    }
}
