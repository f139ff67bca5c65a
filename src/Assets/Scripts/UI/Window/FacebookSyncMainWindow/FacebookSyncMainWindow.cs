/*
 * Common base type for the sync windows; it adds nothing to the base window.
 */
using UI.Window;


namespace Assets.Scripts.UI.Window.FacebookSyncMainWindow
{
    public class FacebookSyncMainWindow : BaseWindow
    {
    }
}
