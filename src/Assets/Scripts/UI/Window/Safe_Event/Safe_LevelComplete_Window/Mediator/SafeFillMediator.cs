/*
 * Chooses which controller runs the safe-fill window and passes the window's lifecycle calls on to
 * it. SetUpWindow reads the current profile's crystal count and compares it with the strongbox
 * cap. It then builds either the full or the regular controller, handing it the view model,
 * runtime data and shared services, and initializes it. UpdateWindow and CloseWindow just delegate
 * to whichever controller was built.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.Controller;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.RuntimeData;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.ViewModel;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.Mediator
{
    public class SafeFillMediator : ISafeFillMediator
    {
        private readonly ISafeFillRuntimeData m_runtimeData;
        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;
        /// <summary>
        /// Set by SetModel. The as-cast leaves it null when the passed model is not an
        /// ISafeFillViewModel, and that null is what the controllers are then built with.
        /// </summary>
        private ISafeFillViewModel m_viewModel;
        private ISafeFillController m_currentWindowController;
        
        /// <summary>
        /// Recomputed on every SetUpWindow call, so a later setup can switch between the full and
        /// regular controllers.
        /// </summary>
        private bool m_isSafeFull;

        public SafeFillMediator(ISafeFillRuntimeData runtimeData, EventHolder eventHolder, DataBaseHolder dataBaseHolder, GlobalConst globalConst)
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as ISafeFillViewModel;
        }

        /// <summary>
        /// Call SetModel first, because the controller is built with whatever view model is stored
        /// at that moment. Calling this again replaces the current controller with a new one.
        /// </summary>
        public void SetUpWindow()
        {
            CheckCurrentSafeState();

            if (m_isSafeFull)
            {
                SetUpFullSafeWindow();
            }
            else
            {
                SetUpRegularSafeWindow();
            }
            
            m_currentWindowController.Initialize();
        }

        /// <summary>
        /// Needs SetUpWindow to have run first; until then m_currentWindowController is null.
        /// </summary>
        public void UpdateWindow()
        {
            m_currentWindowController.Show();
        }
        
        public void CloseWindow()
        {
            m_currentWindowController.Close();
        }

        private void CheckCurrentSafeState()
        {
            int currentCrystalCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount;
            int maxCrystalCount = Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS;
            // At or above the cap counts as full. With a cap of 50, a count of 50 or 51 selects
            // the full controller and 49 selects the regular one.
            m_isSafeFull = currentCrystalCount >= maxCrystalCount;
        }

        private void SetUpFullSafeWindow()
        {
            m_currentWindowController = new SafeFillFullController(m_viewModel, m_runtimeData, m_eventHolder, m_globalConst, m_dataBaseHolder);
        }

        private void SetUpRegularSafeWindow()
        {
            m_currentWindowController = new SafeFillRegularController(m_viewModel, m_runtimeData, m_eventHolder, m_globalConst, m_dataBaseHolder);
        }
    }
}
