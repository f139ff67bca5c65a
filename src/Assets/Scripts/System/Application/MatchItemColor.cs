/*
 * Chip colors with NONE as 0; match-three chip and balloon codes mirror these numbers.
 */
namespace Assets.Scripts.System.Application
{
    public enum MatchItemColor
    {
        NONE = 0,
        WHITE = 1,
        BLUE = 2,
        RED = 3,
        GREEN = 4,
        PURPLE = 5,
        YELLOW = 6,
    }
}
