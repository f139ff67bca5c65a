/*
 * Mediator whose single action, the try-again button, asks the application's event holder to close
 * the window and then plays the button click sound. SetModel must first supply a view model whose
 * ThisWindow is set.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.FacebookAttentionWindow.Models;

namespace Assets.Scripts.UI.Window.FacebookAttentionWindow.Mediators
{
    public class FacebookAttentionWindowMediator : IFacebookAttentionWindowMediator
    {
        private IFacebookAttentionWindowViewModel m_viewModel;

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IFacebookAttentionWindowViewModel;
        }

        public void OnTryAgainButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }
    }
}
