/*
 * Three difficulty grades; Easy is 0 and so the default.
 */
namespace Assets.Scripts.System.Application
{
    public enum LevelDifficulty
    {
        Easy = 0,
        Hard = 1,
        VeryHard = 2
    }
}
