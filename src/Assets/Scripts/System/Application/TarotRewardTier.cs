/*
 * Tarot reward tiers: Base as 0, Top as 1.
 */
namespace Assets.Scripts.System.Application
{
    public enum TarotRewardTier
    {
        Base = 0,
        Top = 1,
    }
}
