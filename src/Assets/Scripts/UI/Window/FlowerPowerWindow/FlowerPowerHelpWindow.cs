/*
 * Binds the flower power help window to its mediator. Zenject injection hands the mediator the
 * serialized view model, with a back-reference to this window. Initialize routes the close button
 * to a mediator handler, and Show lets the mediator react after the base show runs.
 */
using Assets.Scripts.UI.Window.FlowerPowerWindow.Models;
using Assets.Scripts.UI.Window.FlowerPowerWindow.Mediators;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow
{
    public class FlowerPowerHelpWindow : BaseWindow
    {
        [SerializeField] private FlowerPowerHelpWindowViewModel m_viewModel;
        
        private IFlowerPowerHelpWindowMediator m_mediator;
        
        /// <summary>
        /// Must run before Initialize, because the button listener is bound to m_mediator.
        /// </summary>
        [Inject]
        public void Construct(IFlowerPowerHelpWindowMediator flowerPowerHelpWindowMediator)
        {
            m_mediator = flowerPowerHelpWindowMediator;
            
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
