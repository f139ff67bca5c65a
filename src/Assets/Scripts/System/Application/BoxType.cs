/*
 * Box kinds; 'none' is 11, so a zero-initialized BoxType reads as wood, not none.
 */
namespace Assets.Scripts.System.Application
{
    public enum BoxType
    {
        wood = 0,
        food = 1,
        animals = 2,
        gold = 3,
        iron = 4,
        red = 5,
        blue = 6,
        green = 7,
        potion = 8,
        dress = 9,
        paper = 10,
        none = 11
    }
}
