/*
 * Goodie bags help window that hands its show and click logic to an injected mediator. Zenject
 * calls Construct first, which links the view model back to this window and passes it to the
 * mediator. Initialize then binds the close button to the mediator, and Show, after the base show,
 * lets the mediator record the help-shown flag.
 */
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Mediator;
using Assets.Scripts.UI.Window.GoodiesBagsWindow.Models;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.GoodiesBagsWindow
{
    public class GoodieBagsHelpWindow : BaseWindow
    {
        [SerializeField] private GoodieBagsHelpWindowViewModel m_viewModel = null;

        private IGoodieBagsHelpWindowMediator m_mediator;

        [Inject]
        public void Construct(IGoodieBagsHelpWindowMediator goodieBagsHelpWindowMediator)
        {
            m_mediator = goodieBagsHelpWindowMediator;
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
        }
    }
}
