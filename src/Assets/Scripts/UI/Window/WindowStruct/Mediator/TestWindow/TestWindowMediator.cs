/*
 * Test mediator that, on OK, locks both buttons, clears the text and types it out with DOTween,
 * unlocking the buttons when the tween completes.
 */
using Assets.Scripts.UI.Window.WindowStruct.ModelsView.TestWindow;
using DG.Tweening;

namespace Assets.Scripts.UI.Window.WindowStruct.Mediator.TestWindow
{
    public class TestWindowMediator : ITestWindowMediator
    {
        private ITestWindowViewModel m_viewModel;

        public void SetModel(IViewModel viewModel)
        {
            // The as cast leaves the field null when the model is not an ITestWindowViewModel.
            m_viewModel = viewModel as ITestWindowViewModel;
        }

        public void OnCloseButtonClick()
        {
            
        }

        public void OnOkButtonClick()
        {
            DeactiveControls(false);
            AnimText();
        }
        
        private void DeactiveControls(bool flag)
        {
            m_viewModel.CloseButton.interactable = flag;
            m_viewModel.OkButton.interactable = flag;
        }
        
        private void AnimText()
        {
            m_viewModel.Text.text = string.Empty;
            // Types the text over 3 seconds with rich text on and no scrambling; OnComplete
            // re-enables both buttons.
            m_viewModel.Text.DOText("Clic OK", 3, true, ScrambleMode.None, null).OnComplete(() => { DeactiveControls(true); });
        }
    }
}
