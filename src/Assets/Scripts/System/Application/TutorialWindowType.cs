/*
 * Tutorial window layouts; None is the zero default.
 */
namespace Assets.Scripts.System.Application
{
    public enum TutorialWindowType
    {
        None = 0,
        Top = 1,
        Bottom = 2,
        Big = 3,
        Central = 4,
    }
}
