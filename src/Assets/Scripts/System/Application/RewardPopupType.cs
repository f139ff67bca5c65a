/*
 * Reward popup kinds: energy or crystal, energy being zero.
 */
namespace Assets.Scripts.System.Application
{
    public enum RewardPopupType
    {
        Energy = 0,
        Crystal = 1
    }
}
