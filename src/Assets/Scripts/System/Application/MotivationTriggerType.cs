/*
 * Triggers for motivation prompts, split between reward kinds and level-start boosts; values run
 * 0–10 in declaration order.
 */
namespace Assets.Scripts.System.Application
{
    public enum MotivationTriggerType
    {
        LevelStartDoubleScore = 0,
        RewardEnergy = 1,
        RewardTime = 2,
        RewardHint = 3,
        WOFSpin = 4,
        RewardCrystals = 5,
        RewardFreeze = 6,
        RevardLinehint = 7,
        LevelStartAddTime = 8,
        LevelStartWildcart = 9,
        LevelStartMagnete = 10,
    }
}
