/*
 * Wraps one popup's settings and fixes, at construction, which priority the popup competes with in
 * the current series. A popup the player has not yet seen takes its first-show priority. A popup
 * already seen takes its initial priority while the controller is in initial mode, and its main
 * major/minor pair otherwise. The status is computed only once, so a new item must be built to
 * reflect later shows.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.Tools.Popup
{
    public class PopupQueueItem
    {
        //-----------------------------------------------------------------------------
        private PopupQueueItemModel m_data;
        private int m_actualPriorityMajor = -1;
        private int m_actualPriorityMinor;
        private PopupPriorityStatus m_priorityStatus;
        
        public PopupType Type => m_data.Type;
        public PopupClass Class => m_data.Class;
        public PopupSubClass SubClass =>  m_data.SubClass;
        public float RespawnMins => m_data.RespawnMins;
        
        //-----------------------------------------------------------------------------
        public int ActualPriorityMajor => m_actualPriorityMajor;
        public int ActualPriorityMinor => m_actualPriorityMinor;
        public PopupPriorityStatus PriorityStatus => m_priorityStatus;
        
        //-----------------------------------------------------------------------------
        public PopupQueueItem(PopupQueueItemModel queueItemModel, bool isInitialPriority)
        {
            m_data = queueItemModel;
            
            InitializePriorityStatus(isInitialPriority);

            // FirstShow and Initial set the minor part to 0, so items tied under them keep their
            // input order through the stable LINQ sort.
            switch (m_priorityStatus)
            {
                case PopupPriorityStatus.FirstShow:
                    m_actualPriorityMajor = m_data.FirstPriority;
                    m_actualPriorityMinor = 0;
                    break;
                case PopupPriorityStatus.Initial:
                    m_actualPriorityMajor = m_data.InitialPriority;
                    m_actualPriorityMinor = 0;
                    break;
                case PopupPriorityStatus.Main:
                    m_actualPriorityMajor = m_data.PriorityMajor;
                    m_actualPriorityMinor = m_data.PriorityMinor;
                    break;
                default:
                    m_actualPriorityMajor = -1;
                    m_actualPriorityMinor = -1;
                    break;
            }
        }
        
        //-----------------------------------------------------------------------------
        private void InitializePriorityStatus(bool isInitialPriority)
        {
            // Regular popups count as shown after any show, and long-updating ones after their
            // first show, using the app-wide show controller. Event popups never count as shown,
            // so they always take their first-show priority.
            var isShown = m_data.SubClass switch
            {
                PopupSubClass.Regular => Singleton<ApplicationContainer>.Instance.PopupShowController.IsPopupShown(m_data.Type),
                PopupSubClass.LongUpdating => Singleton<ApplicationContainer>.Instance.PopupShowController
                        .IsPopupShownOnce(m_data.Type),
                PopupSubClass.Event => false,
                _ => false
            };

            // An unseen popup takes its first-show priority even in initial mode.
            if (!isShown) {
                m_priorityStatus = PopupPriorityStatus.FirstShow;
                return;   
            }

            if (isInitialPriority) {
                m_priorityStatus = PopupPriorityStatus.Initial;
                return;
            }
            
            m_priorityStatus = PopupPriorityStatus.Main;
        }
    }
}
