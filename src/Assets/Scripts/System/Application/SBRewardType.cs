/*
 * Reward mode: Fix as 0, or Improve as 1.
 */
namespace Assets.Scripts.System.Application
{
    public enum SBRewardType
    {
        Fix = 0,
        Improve = 1,
    }
}
