/*
 * A window that passes its lifecycle and input on to an injected mediator. Construct, run by
 * Zenject method injection, hands the serialized view model, with ThisWindow set, to the mediator,
 * so the mediator has its model before Initialize calls ExecutInitialize. Initialize wires the
 * scroll-snap, close-button and tutorial events to mediator methods, and Close removes the same
 * ones, so each Initialize should be paired with a Close.
 */
using Assets.Scripts.UI.Window.SisonWindow.Mediators;
using Assets.Scripts.UI.Window.SisonWindow.Models;
using Assets.Scripts.System.Tools;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.SisonWindow
{
    public class SisonWindowObject : BaseWindow
    {
        [SerializeField] private SisonWindowObjectViewModel m_viewModel;
        private ISisonWindowObjectMediator m_mediator;
        private EventHolder m_eventHolder;

        [Inject]
        public void Construct
        (
            ISisonWindowObjectMediator sisonWindowObjectMediator,
            EventHolder eventHolder
        )
        {
            m_mediator = sisonWindowObjectMediator;
            m_eventHolder = eventHolder;

            m_viewModel.ThisWindow = this;

            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeButtons();
            InitializeEvents();

            m_mediator.ExecutInitialize();
        }

        public override void Show()
        {
            base.Show();

            m_mediator.ExecutShow();
        }

        public override void Dispose()
        {
            base.Dispose();
        }

        public override void Close()
        {
            base.Close();
            // The mediator is told about the close before its listeners are removed.
            m_mediator.OnClose();

            DisposeButtons();
            DisposeEvents();
        }

        private void InitializeButtons()
        {
            m_viewModel.ScrollSnap.onPanelSelecting.AddListener(m_mediator.OnChangePanel);
            m_viewModel.ScrollSnap.onPanelSelected.AddListener(m_mediator.OnSelectPanel);
            
            m_viewModel.CloseBtn.onClick.AddListener(m_mediator.OnCloseButtonClick);
        }

        private void InitializeEvents()
        {
            m_eventHolder.OnSwitchObjectsForTutorialEvent += m_mediator.ShowTutorial;
        }

        private void DisposeButtons() {
            // Removal matches the delegates added in InitializeButtons because method-group
            // delegates compare by target and method, as long as m_mediator has not been replaced.
            m_viewModel.ScrollSnap.onPanelSelecting.RemoveListener(m_mediator.OnChangePanel);
            m_viewModel.ScrollSnap.onPanelSelected.RemoveListener(m_mediator.OnSelectPanel);

            m_viewModel.CloseBtn.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
        }

        private void DisposeEvents()
        {
            // Without an injected EventHolder there is no subscription to undo, so the method
            // returns early.
            if (m_eventHolder == null)
            {
                return;
            }

            m_eventHolder.OnSwitchObjectsForTutorialEvent -= m_mediator.ShowTutorial;
        }
    }
}
