/*
 * Outcomes an ad display can report; the lowercase names print as-is through ToString.
 */
namespace Assets.Scripts.System.Application
{
    public enum AdResultType
    {
        complete = 0,
        fail = 1,
        click = 2,
        closed = 3
    }
}
