/*
 * Provides RequestIdfaPermission, which does nothing when called.
 */
namespace Assets.Scripts.System.Tools
{
    public class PermissionController
    {
        public void RequestIdfaPermission()
        {
        }
    }
}
