/*
 * Mediator for the flower help window. Showing it records the help flag in game state the first
 * time. Closing it plays the click sound, closes the window and runs the data model's
 * OnWindowClosed callback if one is set.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.FlowerPowerWindow.Models;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow.Mediators
{
    public class FlowerPowerHelpWindowMediator : IFlowerPowerHelpWindowMediator
    {
        private IFlowerPowerHelpWindowViewModel m_viewModel;
        private FlowerPowerHelpWindowDataModel m_dataModel;

        public FlowerPowerHelpWindowMediator(FlowerPowerHelpWindowDataModel flowerPowerHelpWindowDataModel)
        {
            m_dataModel = flowerPowerHelpWindowDataModel;
        }

        public void ExecutShow()
        {
            // The state is written only when the key is absent. The main flower mediator tests for
            // the key, not its value, so once it is written, that mediator's close and confirm
            // buttons skip this help window.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.IS_SHOW_HELP_FLOWERS))
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.IS_SHOW_HELP_FLOWERS, 1);
            }
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IFlowerPowerHelpWindowViewModel;
        }

        #region Events

        public void OnCloseButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            m_dataModel.OnWindowClosed?.Invoke();
        }

        #endregion
    }
}
