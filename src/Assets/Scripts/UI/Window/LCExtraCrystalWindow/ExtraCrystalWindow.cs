/*
 * Runs the extra-crystal offer popup by handing all of its behaviour to one of two injected
 * mediators, picked from a feature-config flag. Construct runs at injection: it stores both
 * mediators and gives the serialized view model a reference back to this window. Initialize must
 * run before Show or Dispose. It picks the mediator, gives it the view model, hooks the cloud's
 * spine event and the four buttons to that mediator, then lets it set up the view. Show asks the
 * mediator to display content, and Dispose unhooks the same handlers.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.LCExtraCrystalWindow.Mediator;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.LCExtraCrystalWindow
{
    public class ExtraCrystalWindow : BaseWindow
    {
        [SerializeField] private ViewModel.ExtraCrystalViewModel m_viewModel = null;
        
        /// <summary>
        /// Stays null until SetCurrentMediator runs in Initialize. Initialize, Show and both
        /// dispose helpers dereference it, so Initialize has to come first.
        /// </summary>
        private IExtraCrystalMediator m_mediator = null;
        private RegularExtraCrystalMediator m_regularMediator;
        private SpinedExtraCrystalMediator m_spinnedMediator;

        [Inject]
        public void Construct(RegularExtraCrystalMediator regularExtraCrystalMediator, SpinedExtraCrystalMediator spinedExtraCrystalMediator)
        {
            m_regularMediator = regularExtraCrystalMediator;
            m_spinnedMediator = spinedExtraCrystalMediator;
            
            // Setting this at injection means the view model already carries the window reference
            // before Initialize passes it to a mediator.
            m_viewModel.ThisWindow = this;
        }

        public override void Initialize()
        {
            base.Initialize();

            // This must precede SetModel and the event and button wiring below, because each of
            // them dereferences m_mediator.
            SetCurrentMediator();
            
            m_mediator.SetModel(m_viewModel);
            InitializeEvents();
            InitializeButtons();
            
            m_mediator.SetUpWindowView();
        }

        private void SetCurrentMediator()
        {
            // The flag is read once per Initialize, and the chosen mediator stays in use until the
            // next Initialize, even if the config changes in between.
            if (ApplicationContainer.Instance.FeatureConfigManager.Config.IsCrystalCloudOfferWithSpinActive)
            {
                m_mediator = m_spinnedMediator;
            }
            else
            {
                m_mediator = m_regularMediator;
            }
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

        private void InitializeEvents()
        {
            m_viewModel.CloudAnimator.AnimationState.Event += m_mediator.OnUserSpineEvent;
        }

        private void InitializeButtons()
        {
            // Both ad buttons share one handler, and the skip and close buttons share another.
            m_viewModel.ADButton.onClick.AddListener(m_mediator.OnAdButtonClick);
            m_viewModel.SecondAdButton.onClick.AddListener(m_mediator.OnAdButtonClick);
            
            m_viewModel.SkipOfferButton.onClick.AddListener(m_mediator.OnSkipOfferButtonClick);
            m_viewModel.CloseOfferButton.onClick.AddListener(m_mediator.OnSkipOfferButtonClick);
        }

        private void DisposeEvents()
        {
            if (m_viewModel == null)
            {
                return;
            }
            
            // The handler is removed from the same m_mediator it was added to, because nothing
            // reselects the mediator between Initialize and Dispose.
            m_viewModel.CloudAnimator.AnimationState.Event -= m_mediator.OnUserSpineEvent;
        }

        private void DisposeButtons()
        {
            m_viewModel.ADButton.onClick.RemoveListener(m_mediator.OnAdButtonClick);
            m_viewModel.SecondAdButton.onClick.RemoveListener(m_mediator.OnAdButtonClick);
            
            m_viewModel.SkipOfferButton.onClick.RemoveListener(m_mediator.OnSkipOfferButtonClick);
            m_viewModel.CloseOfferButton.onClick.RemoveListener(m_mediator.OnSkipOfferButtonClick);
        }
    }
}
