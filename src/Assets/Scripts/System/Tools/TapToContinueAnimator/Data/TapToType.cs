/*
 * Two tap prompt kinds; TapToSkip is value zero, the default.
 */
namespace Assets.Scripts.System.Tools.TapToContinueAnimator.Data
{
    public enum TapToType
    {
        TapToSkip, TapToContinue
    }
}
