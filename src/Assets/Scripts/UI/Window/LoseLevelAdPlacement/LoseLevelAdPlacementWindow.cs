/*
 * The window passes its serialized view model to an injected mediator and forwards its lifecycle
 * and button events to it. Construct runs at injection: it gives the view model a reference back
 * to the window and hands the model to the mediator. Initialize then wires the two button
 * listeners and asks the mediator to build the view. Show refreshes the view on every opening, and
 * Close tells the mediator after the base close has finished. Dispose removes the same listeners,
 * so Construct must run before Initialize or Dispose.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.Mediator;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.RuntimeData;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.ViewModel;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.LoseLevelAdPlacement
{
    public class LoseLevelAdPlacementWindow : BaseWindow
    {
        [SerializeField] private LoseLevelAdPlacementViewModel m_viewModel;

        private ILoseLevelAdPlacementMediator m_mediator;
        
        [Zenject.Inject]
        public void Construct(ILoseLevelAdPlacementMediator mediator)
        {
            // The back-reference is set before SetModel, so the model already points at this
            // window when the mediator receives it.
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            
            InitializeButtons();
            m_mediator.SetUpWindowView();
        }

        public override void Show()
        {
            base.Show();
            
            m_mediator.UpdateWindowView();
        }

        public override void Close()
        {
            base.Close();
            
            m_mediator.OnWindowClosed();
        }

        public override void Dispose()
        {
            base.Dispose();
            
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            // These are method-group delegates for the same mediator instance, so the fresh
            // delegates in DisposeButtons compare equal and RemoveListener detaches them.
            m_viewModel.ContinueButton.onClick.AddListener(m_mediator.OnContinueButtonClick);
            m_viewModel.WatchAdButton.onClick.AddListener(m_mediator.OnWatchAdButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.ContinueButton.onClick.RemoveListener(m_mediator.OnContinueButtonClick);
            m_viewModel.WatchAdButton.onClick.RemoveListener(m_mediator.OnWatchAdButtonClick);
        }
    }
}
