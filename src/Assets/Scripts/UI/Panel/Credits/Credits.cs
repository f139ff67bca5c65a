/*
 * Panel that asks the application's event holder to close it when its close handler runs.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Panel.Credits
{
    public class Credits : ObjectPanel
    {
        public override void Initialize()
        {
            base.Initialize();
        }

        public void OnButtonClose()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnClosePanel(this);
        }
    }
}
