/*
 * Connects this window to its mediator. Zenject calls Construct with the mediator, which receives
 * the serialized view model after the model is given a reference back to this window. Initialize
 * then adds the close button's click listener and Dispose removes it, both pointing at the
 * mediator's handler. Construct must run before Initialize, because both button methods read
 * m_mediator.
 */
using Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.Mediator;
using Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow
{
    public class CrownCollectionCoreLoopWindow : BaseWindow
    {
        [SerializeField] private CrownCollectionCoreLoopViewModel m_viewModel;
        private ICrownCollectionCoreLoopMediator m_mediator;

        [Inject]
        public void Construct(ICrownCollectionCoreLoopMediator mediator)
        {
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
        }

        private void InitializeButtons()
        {
            m_viewModel.CloseWindowButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }
        
        private void DisposeButtons()
        {
            // RemoveListener receives a new delegate for the same mediator method, and delegates
            // with the same target and method compare equal, so this removes the listener that
            // InitializeButtons added.
            m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
