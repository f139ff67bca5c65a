/*
 * Window shell that wires its close button to the mediator. Construct, called by Zenject
 * injection, points the view model at this window and passes it to the mediator. Initialize adds
 * the click listener and Dispose removes it.
 */
using Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.Mediator;
using Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.ViewModel;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Zenject;

namespace Assets.Scripts.UI.Window.CrownCollectionCoreLoopWindow.View
{
    public class CrownCollectionCoreLoopView : BaseWindow
    {
        [SerializeField] private CrownCollectionCoreLoopViewModel m_viewModel = null;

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

        /// <summary>
        /// The listener is removed on Dispose rather than on Close, so closing the window alone
        /// leaves the close button hooked.
        /// </summary>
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
            m_viewModel.CloseWindowButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }
    }
}
