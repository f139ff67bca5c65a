/*
 * Decor variants for easy, hard, very hard and one-shot levels.
 */
namespace UI.Utility.LevelDifficultyDecor.Data
{
    public enum LevelDifficultyDecorType
    {
        EasyLevel,
        HardLevel,
        VeryHardLevel,
        OneShotLevel
    }
}
