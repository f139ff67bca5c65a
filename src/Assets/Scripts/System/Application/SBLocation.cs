/*
 * Six location slots, First through Sixth, valued 0–5.
 */
namespace Assets.Scripts.System.Application
{
    public enum SBLocation
    {
        First = 0,
        Second = 1,
        Third = 2,
        Fourth = 3,
        Fifth = 4,
        Sixth = 5
    }
}
