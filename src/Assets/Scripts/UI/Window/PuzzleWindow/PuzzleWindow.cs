/*
 * Puzzle reward window view that hands its inspector-filled view model to an injected mediator and
 * routes the close button to it. Zenject calls Construct first, which stores the mediator, gives
 * the view model a back-reference to this window and passes it to the mediator. Initialize, which
 * needs the mediator already set, then hooks the button and asks the mediator to set up the
 * window. Dispose removes that same listener, and Close stops any running tap-to-continue routine.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PuzzleWindow.Mediator;
using Assets.Scripts.UI.Window.PuzzleWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.PuzzleWindow
{
    public class PuzzleWindow : BaseWindow
    {
        [SerializeField] 
        private PuzzleWindowViewModel m_viewModel;

        private IPuzzleWindowMediator m_mediator;

        [Inject]
        public void Construct(IPuzzleWindowMediator mediator)
        {
            m_mediator = mediator;
            
            // Assigned before SetModel so the mediator receives a model whose ThisWindow already
            // points at this window.
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeButtons();
            m_mediator.SetUpWindow();
        }
        
        public override void Close()
        {
            base.Close();
            
            // The animator field may be left empty in the inspector, so it is checked before use.
            if (m_viewModel.TapToContinueAnimator != null)
            {
                // Deals hiding overlap if window being closed while it's animating
                m_viewModel.TapToContinueAnimator.EndCurrentRoutine();
            }
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeButtons();
        }

        private void InitializeButtons()
        {
            // Subscribes a method group; DisposeButtons removes it with an equal delegate (same
            // target and method), so the pair stays balanced.
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnOkButtonClick);
        }
        
        private void DisposeButtons()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnOkButtonClick);
        }

        private void OnWindowCloseAction()
        {
            if (ApplicationContainer.Instance.TutorialController.CurrentTutorialName == ApplicationContainer.Instance.GlobalConst.DEPRECATED_TUTORIAL && ApplicationContainer.Instance.TutorialController.CurrentTutorialStepIndex == 17)
            {
                ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                ApplicationContainer.Instance.EventHolder.OnShowSBTutorial();
            }
        }
    }
}
