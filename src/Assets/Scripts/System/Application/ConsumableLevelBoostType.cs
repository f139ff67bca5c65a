/*
 * Boosts marked consumable, in contrast to NonConsumableLevelBoostType: freeze time, line hint,
 * hint, shuffle.
 */
namespace Assets.Scripts.System.Application
{
    public enum ConsumableLevelBoostType
    {
        FreezeTime = 0,
        LineHint = 1,
        Hint = 2,
        Shuffle = 3
    }
}
