/*
 * Wheel-of-fortune window that hands its serialized view model to an injected mediator and
 * forwards button clicks and lifecycle calls to it. Construct must run before Initialize, since
 * Initialize wires listeners and calls DisplayWindow on the mediator.
 */
using Assets.Scripts.UI.Window.WheelOfFortune.Mediator;
using Assets.Scripts.UI.Window.WheelOfFortune.RuntimeData;
using Assets.Scripts.UI.Window.WheelOfFortune.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.WheelOfFortune
{
    public class WheelOfFortuneWindow : BaseWindow
    {
        [SerializeField] private WheelOfFortuneViewModel m_viewModel;
        
        private IWheelOfFortuneMediator m_mediator;
        private WheelOfFortuneRuntimeData m_runtimeData;

        /// <summary>
        /// Zenject calls this method for injection; ThisWindow is set before SetModel so the
        /// mediator receives a model that already points back to this window.
        /// </summary>
        [Inject]
        public void Construct( IWheelOfFortuneMediator mediator, WheelOfFortuneRuntimeData runtimeData)
        {
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }
        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
            m_mediator.DisplayWindow();
        }
        public override void Close()
        {
            // base.Close destroys the GameObject, which Unity defers to the end of the frame, so
            // the mediator's close action still runs on a live object.
            base.Close();
            m_mediator.CloseWindowAction();
        }
        
        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
        }
        
        private void InitializeButtons()
        {
            m_viewModel.CrystalButton.onClick.AddListener(m_mediator.OnCrystalButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }
        
        private void DisposeButtons()
        {
            // Method-group delegates on the same mediator compare equal, so these calls remove the
            // listeners added in InitializeButtons.
            m_viewModel.CrystalButton.onClick.RemoveListener(m_mediator.OnCrystalButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
        
    }
}
