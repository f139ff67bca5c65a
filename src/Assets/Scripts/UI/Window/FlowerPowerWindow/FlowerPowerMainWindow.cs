/*
 * Binds the flower power main window to its mediator. Zenject injection gives the mediator the
 * serialized view model, with a back-reference to this window. Initialize routes the close,
 * confirm and help buttons to mediator handlers. Show calls the mediator after the base show, and
 * Close removes those listeners again.
 */
using Assets.Scripts.UI.Window.FlowerPowerWindow.Models;
using Assets.Scripts.UI.Window.FlowerPowerWindow.Mediators;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.FlowerPowerWindow
{
    public class FlowerPowerMainWindow : BaseWindow
    {
        [SerializeField] private FlowerPowerMainWindowViewModel m_viewModel;
        
        private IFlowerPowerMainWindowMediator m_mediator;
        
        [Inject]
        public void Construct(IFlowerPowerMainWindowMediator mediator)
        {
            m_mediator = mediator;
            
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

        public override void Close()
        {
            base.Close();
            Dispose();
        }

        private void InitButtons()
        {
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
            m_viewModel.ConfirmButton.onClick.AddListener(m_mediator.OnConfirmButtonClick);
            m_viewModel.HelpButton.onClick.AddListener(m_mediator.OnHelpButtonClick);
        }

        /// <summary>
        /// Method groups on the same mediator instance produce equal delegates, so RemoveListener
        /// detaches exactly the handlers added in InitButtons. Calling Initialize after Close adds
        /// them back.
        /// </summary>
        private void Dispose()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.ConfirmButton.onClick.RemoveListener(m_mediator.OnConfirmButtonClick);
            m_viewModel.HelpButton.onClick.RemoveListener(m_mediator.OnHelpButtonClick);
        }
    }
}
