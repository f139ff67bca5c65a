/*
 * Three seasons, First through Third, valued 0–2.
 */
namespace Assets.Scripts.System.Application
{
    public enum Seasons
    {
        First = 0,
        Second = 1,
        Third = 2,
    }
}
