namespace Assets.Scripts.Core.Level.TutorialCore
{
    /// <summary>
    /// What a tutorial trigger asks of the tutorial controller: start a tutorial, move to its next
    /// step, finish or skip it, pause or resume it, mark it done without showing it, or answer the
    /// wheel of fortune tutorial with the button that was tapped.
    /// </summary>
    public enum TutorialTriggerType
    {
        Start,
        NextStep,
        Complete,
        Skip,
        Pause,
        Resolv,
        WOF_CLICK_FREE_BTN,
        WOF_CLICK_AD_BTN
    }
}
