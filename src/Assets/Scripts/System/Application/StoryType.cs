/*
 * Story placement: Begin as 0, End as 1.
 */
namespace Assets.Scripts.System.Application
{
    public enum StoryType
    {
        Begin = 0,
        End = 1,
    }
}
