/*
 * Window for the daily offer core loop step. Once Zenject injects the mediator, the window hands
 * it the view model, which already points back at this window. Initialize wires the
 * tap-to-continue button to the mediator, shows the tap prompt and starts its scale pulse. Dispose
 * removes that listener and ends the prompt routine.
 */
using Assets.Scripts.UI.Window.DailyOfferCoreloop.Mediator;
using Assets.Scripts.UI.Window.DailyOfferCoreloop.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.DailyOfferCoreloop
{
    public sealed class DailyOfferCoreLoopWindow : BaseWindow
    {
        #region Serialize Variables

        [SerializeField] private DailyOfferCoreLoopViewModel m_viewModel;

        #endregion Serialize Variables

        #region Private Variables

        private IDailyOfferCoreLoopMediator m_mediator;

        #endregion Private Variables

        #region Contruct

        [Inject]
        private void Construct(IDailyOfferCoreLoopMediator mediator)
        {
            // Set before SetModel because the mediator's click handler closes the window through
            // ThisWindow.
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        #endregion Contruct

        #region Public Methods

        public override void Initialize()
        {
            InitializeButtons();

            // The prompt object is activated before its pulse animation is started.
            m_viewModel.TapToController.gameObject.SetActive(true);
            m_viewModel.TapToController.PlayScalePulseAnimation(null);
        }

        public override void Dispose()
        {
            DisposeButtons();
            // Ends the routine started in Initialize, so the pulse does not outlive the window.
            m_viewModel.TapToController.EndCurrentRoutine();
        }

        #endregion Public Methods

        #region Button Methods

        private void InitializeButtons()
        {
            m_viewModel.TapToContinueButton.onClick.AddListener(m_mediator.OnTapToContinueClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.TapToContinueButton.onClick.RemoveListener(m_mediator.OnTapToContinueClick);
        }

        #endregion Button Methods
    }
}
