/*
 * Result of a network transfer: complete as 0, otherwise error.
 */
namespace Assets.Scripts.System.Application
{
    public enum NetworkFTPStatus
    {
        complete = 0,
        error = 1
    }
}
