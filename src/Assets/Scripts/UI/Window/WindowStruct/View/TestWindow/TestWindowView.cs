/*
 * Test window that receives its mediator through Zenject, gives it the serialized view model, and
 * on Initialize connects the OK and close buttons to the mediator's handlers.
 */
using Assets.Scripts.UI.Window.WindowStruct.Mediator.TestWindow;
using Assets.Scripts.UI.Window.WindowStruct.ModelsView.TestWindow;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.WindowStruct.View.TestWindow
{
    public class TestWindowView : BaseWindow
    {
        [SerializeField] 
        private TestWindowViewModel m_viewModel;
        
        private ITestWindowMediator m_mediator;
        
        /// <summary>
        /// This must run before Initialize, since InitControls reads m_mediator.
        /// </summary>
        [Inject]
        public void Construct(ITestWindowMediator mediator)
        {
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitControls();
        }
        
        private void InitControls()
        {
            m_viewModel.OkButton.onClick.AddListener(m_mediator.OnOkButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }
    }
}
