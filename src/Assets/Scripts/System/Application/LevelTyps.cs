/*
 * Two level kinds: pairs, or match three, numbered 0 and 1.
 */
namespace Assets.Scripts.System.Application
{
    public enum LevelTyps
    {
        pairs = 0,
        matchthree = 1
    }
}
