/*
 * How a level attempt ended: win, fail, restart or exit.
 */
namespace Assets.Scripts.System.Application
{
    public enum LevelResultType
    {
        win = 0,
        fail = 1,
        restart = 2,
        exit = 3,
    }
}
