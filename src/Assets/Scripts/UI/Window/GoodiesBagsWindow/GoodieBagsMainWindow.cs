/*
 * Goodie bags main window, a thin view whose behaviour lives in an injected mediator. Zenject's
 * Construct call links the serialized view model to this window and hands it to the mediator
 * first, so the mediator can later read the buttons, timer text and window reference. Initialize
 * routes close, confirm and help clicks to the mediator, and Show starts the mediator's timer
 * setup.
 */
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Mediator;
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow
{
    public class GoodieBagsMainWindow : BaseWindow
    {
        [SerializeField] private GoodieBagsMainWindowViewModel m_viewModel = null;

        private IGoodieBagsMainWindowMediator m_mediator;

        [Inject]
        public void Construct(IGoodieBagsMainWindowMediator goodieBagsMainWindowMediator)
        {
            m_mediator = goodieBagsMainWindowMediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitButtons();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.ExecutShow();
        }

        private void InitButtons()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnConfirmButtonClick);
            m_viewModel.HelpButton.onClick.AddListener(m_mediator.OnHelpButtonClick);
        }
    }
}
