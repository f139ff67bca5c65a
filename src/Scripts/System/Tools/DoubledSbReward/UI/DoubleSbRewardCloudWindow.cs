/*
 * Window that shows the double-reward cloud and hands all its behaviour to an injected mediator.
 * Zenject calls Construct first, which links the serialized view model to this window and to the
 * mediator. Initialize then wires the Spine event and the four buttons and asks the mediator to
 * set up the view. Every Show asks the mediator to play the content, and Dispose undoes the same
 * subscriptions.
 */
using Scripts.System.Tools.DoubledSbReward.UI.Mediator;
using Scripts.System.Tools.DoubledSbReward.UI.ViewModel;
using Zenject;

namespace Scripts.System.Tools.DoubledSbReward.UI
{
    public sealed class DoubleSbRewardCloudWindow : Assets.Scripts.UI.Window.BaseWindow
    {
        #region Fields

        [UnityEngine.SerializeField]
        private DoubleSbRewardCloudViewModel m_viewModel;

        private IDoubleSbRewardCloudMediator m_mediator;

        #endregion

        #region Public Methods

        /// <summary>
        /// Must run before Initialize, because the later methods use m_mediator and the view
        /// model's ThisWindow.
        /// </summary>
        [Inject]
        private void Construct(IDoubleSbRewardCloudMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        public override void Initialize()
        {
            base.Initialize();

            InitializeEvents();
            InitializeButtons();
            m_mediator.SetUpWindowView();
        }

        public override void Show()
        {
            base.Show();

            m_mediator.DisplayWindowContent();
        }

        public override void Dispose()
        {
            base.Dispose();

            DisposeEvents();
            DisposeButtons();
        }

        #endregion

        #region Buttons Region

        private void InitializeEvents()
        {
            m_viewModel.CloudAnimator.AnimationState.Event += m_mediator.OnUserSpineEvent;
        }

        private void InitializeButtons()
        {
            // Both ad buttons share one handler, and so do the skip and close buttons, so each
            // pair behaves identically.
            m_viewModel.ADButton.onClick.AddListener(m_mediator.OnAdButtonClick);
            m_viewModel.SecondAdButton.onClick.AddListener(m_mediator.OnAdButtonClick);
            m_viewModel.SkipOfferButton.onClick.AddListener(m_mediator.OnSkipOfferButtonClick);
            m_viewModel.CloseOfferButton.onClick.AddListener(m_mediator.OnSkipOfferButtonClick);
        }

        private void DisposeEvents()
        {
            m_viewModel.CloudAnimator.AnimationState.Event -= m_mediator.OnUserSpineEvent;
        }

        /// <summary>
        /// Removal matches because the same mediator instance and methods are used as when adding.
        /// Replacing m_mediator between Initialize and Dispose would leave the earlier listeners
        /// attached.
        /// </summary>
        private void DisposeButtons()
        {
            m_viewModel.ADButton.onClick.RemoveListener(m_mediator.OnAdButtonClick);
            m_viewModel.SecondAdButton.onClick.RemoveListener(m_mediator.OnAdButtonClick);
            m_viewModel.SkipOfferButton.onClick.RemoveListener(m_mediator.OnSkipOfferButtonClick);
            m_viewModel.CloseOfferButton.onClick.RemoveListener(m_mediator.OnSkipOfferButtonClick);
        }

        #endregion
    }
}
