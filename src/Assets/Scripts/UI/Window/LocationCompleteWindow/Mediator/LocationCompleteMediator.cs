/*
 * Fills the location-complete window from runtime data. CaseIndex picks both the sprite and the
 * message, and the star count comes from level data. Closing runs the stored callback, then raises
 * the close event for the window held by the view model. SetModel must run before DisplayWindow or
 * OnCloseButtonClick.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.LocationCompleteWindow.RuntimeData;
using Assets.Scripts.UI.Window.LocationCompleteWindow.ViewModel;

namespace Assets.Scripts.UI.Window.LocationCompleteWindow.Mediator
{
    public class LocationCompleteMediator : ILocationCompleteMediator
    {
        private readonly LocationCompleteRuntimeData m_runtimeData;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;
        
        private ILocationCompleteViewModel m_viewModel;

        public LocationCompleteMediator(LocationCompleteRuntimeData runtimeData, EventHolder eventHolder, GlobalConst globalConst, DataBaseHolder dataBaseHolder)
        {
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_dataBaseHolder = dataBaseHolder;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The `as` cast leaves m_viewModel null if the model is not an
            // ILocationCompleteViewModel.
            m_viewModel = viewModel as ILocationCompleteViewModel;
        }
        
        public void DisplayWindow()
        {
            // CaseIndex indexes Sprites directly, so it must lie within the list's range.
            m_viewModel.Image.sprite = m_viewModel.Sprites[m_runtimeData.CaseIndex];
            SetWindowText();
        }

        public void OnCloseButtonClick()
        {
            // The callback runs before the window closes and is skipped when none was set.
            m_runtimeData.OnCloseAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }

        private void SetWindowText()
        {
            // Any of the six SB improve indices shows the enhanced label; any other CaseIndex
            // shows the rebuilt text.
            if (m_runtimeData.CaseIndex == m_globalConst.FIRST_SB_IMPROVE_SPRITE_INDEX 
                || m_runtimeData.CaseIndex == m_globalConst.SECOND_SB_IMPROVE_SPRITE_INDEX
                || m_runtimeData.CaseIndex == m_globalConst.THIRD_SB_IMPROVE_SPRITE_INDEX
                || m_runtimeData.CaseIndex == m_globalConst.FOURTH_SB_IMPROVE_SPRITE_INDEX
                || m_runtimeData.CaseIndex == m_globalConst.FIFTH_SB_IMPROVE_SPRITE_INDEX
                || m_runtimeData.CaseIndex == m_globalConst.SIXTH_SB_IMPROVE_SPRITE_INDEX)
            {
                m_viewModel.WindowMessageText.text = I2.Loc.LocalizationManager.GetTranslation("common/location_enchansed_label");
            }
            else
            {
                m_viewModel.WindowMessageText.text = I2.Loc.LocalizationManager.GetTranslation("common/location_rebuilt");
            }
            
            // The star total is read again on each display, so it reflects the current level data.
            m_viewModel.StarCountText.text = m_dataBaseHolder.LevelDataController.GetStarCount().ToString();
        }
    }
}
