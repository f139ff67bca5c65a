/*
 * Window that shows the end of a season's story by handing its inspector-filled view model to an
 * injected mediator. Zenject calls Construct, which links the view model back to this window and
 * gives it to the mediator. Initialize then wires both buttons to the mediator, Show refreshes the
 * season content on every display, and Dispose unhooks the buttons.
 */
using Assets.Scripts.UI.Window.StoryEndsWindow.Mediator;
using UnityEngine;
using UnityEngine.Events;
using Zenject;

namespace Assets.Scripts.UI.Window.StoryEndsWindow
{
    public class StoryEndsWindow : BaseWindow
    {
        [SerializeField]
        private Assets.Scripts.UI.Window.StoryEndsWindow.ViewModel.StoryEndsViewModel m_viewModel;
        private IStoryEndsMediator m_mediator;

        [Inject]
        public void Construct(IStoryEndsMediator mediator)
        {
            m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButton();
        }

        public override void Show()
        {
            base.Show();
            m_mediator.SetCurrentSeasonData();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButton();
        }

        #region ButtonInit
        /// <summary>
        /// The OK and close buttons share one handler, so both run the same tutorial checks.
        /// </summary>
        private void InitializeButton()
        {
            m_viewModel.OkButton.onClick.AddListener(m_mediator.OnOkButtonClick);
            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnOkButtonClick);
        }

        private void DisposeButton()
        {
            m_viewModel.OkButton.onClick.RemoveListener(m_mediator.OnOkButtonClick);
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnOkButtonClick);
        }
        #endregion
    }
}
