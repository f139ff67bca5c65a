namespace Assets.Scripts.Core.Level.AssociativeSeries
{
    /// <summary>
    /// Tutorial step numbers, saved under GlobalConst.TUTORIAL_STEP_NUMBER plus the number. Other
    /// tutorials write their steps as literal ints (1 to 151), so this one takes 152.
    /// </summary>
    public enum TutorialSteps
    {
        ASSOCIATIVE_SERIES = 152
    }
}
