/*
 * A window that hands its serialized view model to a mediator when injected, passes Show and Close
 * on to that mediator, and links two event-holder events to the mediator's close handlers.
 * Zenject's Construct must run before Initialize, because InitEvents subscribes mediator methods
 * and reads the event holder that Construct stores. Dispose removes those same subscriptions.
 */
using Assets.Scripts.UI.Window.PendingWindow.Mediator;
using Assets.Scripts.UI.Window.PendingWindow.ViewModel;
using Zenject;
using Assets.Scripts.System.Tools;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PendingWindow
{
    internal class PendingWindow : BaseWindow
    {
        [SerializeField]
        private PendingWindowViewModel m_viewModel;

        private IPendingWindowMediator m_mediator;
        private EventHolder m_eventHolder;

        /// <summary>
        /// Zenject calls this through the Inject attribute. ThisWindow is set before SetModel so
        /// the mediator gets a model that already points back at this window.
        /// </summary>
        [Inject]
        public void Construct(PendingWindowMediator mediator, EventHolder eventHolder)
        {
            m_eventHolder = eventHolder;
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            InitEvents();
        }

        public override void Show()
        {
            base.Show();

            m_mediator.DisplayWindow();
        }

        public override void Close()
        {
            base.Close();

            m_mediator.WindowClosed();
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeEvents();
        }

        private void InitEvents()
        {
            // Calling Initialize again adds these handlers again, and each event would then reach
            // the mediator twice.
            m_eventHolder.OnClosePendingWindowEvent += m_mediator.OnCloseButtonClick;
            m_eventHolder.OnCloseInTimePendingWindowEvent += m_mediator.OnCloseInTimeButtonClick;
        }

        private void DisposeEvents()
        {
            // If Construct never ran, there is no holder to unsubscribe from and the unsubscribe
            // step is skipped.
            if(m_eventHolder == null) return;

            m_eventHolder.OnClosePendingWindowEvent -= m_mediator.OnCloseButtonClick;
            m_eventHolder.OnCloseInTimePendingWindowEvent -= m_mediator.OnCloseInTimeButtonClick;
        }
    }
}
