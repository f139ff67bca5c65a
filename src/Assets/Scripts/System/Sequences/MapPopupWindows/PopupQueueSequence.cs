/*
 * Gates the offer pop-up queue behind scene, UI and saved-animation checks before handing control
 * to the pop-up queue controller. The tutorial and application controllers come from the
 * application container in Initialize, so Initialize must run before Execute. Release is raised
 * directly on each rejected check, or from the offers callback when the queue is shown.
 */
using Assets.Scripts.Core;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.Tools;
using Zenject;
namespace Assets.Scripts.System.Sequences.MapPopupWindows
{
    /// <summary>
    /// Runs the offer pop-up queue only on the map scene and only when no tutorial, window or
    /// pop-up is showing; every other path releases at once so the chain keeps moving.
    /// </summary>
    public class PopupQueueSequence : ISequence
    {
        public event ISequence.ReleaseHandler Release;
        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;

        private TutorialController m_tutorialController;
        private readonly SessionDataContainer m_sessionDataContainer;
        private ApplicationController m_applicationController;

        [Inject]
        public PopupQueueSequence(DataBaseHolder dataBaseHolder, EventHolder eventHolder, GlobalConst globalConst)
        {
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_sessionDataContainer = dataBaseHolder.SessionData;
        }

        public void Initialize()
        {
            m_tutorialController = Singleton<ApplicationContainer>.Instance.TutorialController;
            m_applicationController = Singleton<ApplicationContainer>.Instance.ApplicationController;
        }

        public void Execute()
        {
            // The scene check comes first, so off the map the tutorial and window flags are never
            // read.
            if (m_applicationController.CurrentScene != SceneLoaded.Map)
            {
                Release?.Invoke();
                return;
            }

            if (!m_tutorialController.IsActive && !m_sessionDataContainer.IsShowWindow && !m_sessionDataContainer.IsShowPopUpWindow)
            {
                LaunchPopupQueue();
            }
            else
            {
                Release?.Invoke();
            }
        }

        private void LaunchPopupQueue()
        {
            // A stored WOF_ANIM_STATE of anything but -1 skips the queue; -1 is the read's default
            // when the key is missing, so an absent key lets the queue run.
            if (m_dataBaseHolder.GameState.GetStateFloatValue(m_globalConst.WOF_ANIM_STATE, -1f) != -1f)
            {
                Release?.Invoke();
            }
            else
            {
                // The blocker is switched on before offers show and is not switched off in this
                // class.
                m_eventHolder.OnSetRaycastBlockerActivity(true);
                Singleton<ApplicationContainer>.Instance.PopupQueueController.ShowOffers(() =>
                {
                    Release?.Invoke();
                });
            }
        }
    }
}
