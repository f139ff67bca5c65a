/*
 * Mediator for the goodie bags help window: on show it sets a persistent game-state flag, and on
 * close it plays a click, asks EventHolder to close the window and runs the data model's callback.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Models;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow.Mediator
{
    public class GoodieBagsHelpWindowMediator : IGoodieBagsHelpWindowMediator
    {
        private IGoodieBagsHelpWindowViewModel m_viewModel;
        private GoodieBagsHelpWindowDataModel m_dataModel;

        public GoodieBagsHelpWindowMediator(GoodieBagsHelpWindowDataModel goodieBagsHelpWindowDataModel)
        {
            m_dataModel = goodieBagsHelpWindowDataModel;
        }

        public void ExecutShow()
        {
            // Writes only while the key is absent, so the flag is set once;
            // GoodieBagsMainWindowMediator checks this same key to decide whether to send closing
            // through the help window.
            if(!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.IS_SHOW_HELP_GOODIE_BAGS_HELP))
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.IS_SHOW_HELP_GOODIE_BAGS_HELP, 1);
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IGoodieBagsHelpWindowViewModel;
        }

        public void OnCloseButtonClick()
        {
            ApplicationContainer.Instance.AudioController.PlaySound(ApplicationContainer.Instance.GlobalConst.BUTTON_CLICK);
            ApplicationContainer.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            // Null-conditional, so a data model without a callback just closes.
            m_dataModel.OnWindowClosed?.Invoke();
        }
    }
}
