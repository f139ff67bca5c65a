/*
 * Extends InfoLoopMediator with an injected data model. Its ExecutClose hides the base one, ends
 * the animator routine, plays a click and opens the main tasks window only when IsShowSbMenu is
 * true. Being hidden with new rather than overridden, these run only through this type or its
 * interface.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.InfoLoopWindow.Models;

namespace Assets.Scripts.UI.Window.InfoLoopWindow.Mediator
{
    public class InfoLoopStarbuildingMediator : InfoLoopMediator, IInfoLoopStarbuildingMediator
    {
        private InfoLoopDataModel m_dataModel;
        public InfoLoopStarbuildingMediator(InfoLoopDataModel infoLoopDataModel)
        {
            m_dataModel = infoLoopDataModel;
        }

        public new void ExecutShow()
        {
            base.ExecutShow();
        }

        public new void ExecutClose()
        {
            base.ExecutClose();
            ApplicationContainer.Instance.AudioController.PlaySoundOneShot(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);
            if (m_dataModel.IsShowSbMenu)
            {
                ApplicationContainer.Instance.EventHolder.ShowMainTasksWindow(false);
            }
        }
    }
}
