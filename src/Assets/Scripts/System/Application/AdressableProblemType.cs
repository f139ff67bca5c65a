/*
 * Content loading problem kinds: no connection, no storage space, no data, or updating.
 */
namespace Assets.Scripts.System.Application
{
    public enum AdressableProblemType
    {
        NoInternet = 0,
        NoInternetLast = 1,
        NoSpace = 2,
        NoData = 3,
        Updating = 4
    }
}
