/*
 * Progress scopes; None is 1, so the zero default is HiddenObject.
 */
namespace Assets.Scripts.System.Application
{
    public enum ProgresType
    {
        HiddenObject = 0,
        None = 1,
        All = 2
    }
}
