/*
 * Window for the end of the daily offer. On injection it gives the mediator a view model that
 * already points back at this window. Initialize and Dispose add and remove the Gotcha button's
 * single listener, which is the window's only interaction.
 */
using Assets.Scripts.UI.Window.DailyOfferEnd.Mediator;
using Assets.Scripts.UI.Window.DailyOfferEnd.ViewModel;
using UnityEngine;
using Zenject;

namespace Assets.Scripts.UI.Window.DailyOfferEnd
{
    public sealed class DailyOfferEndWindow : BaseWindow
    {
        #region Serialize Variables

        [SerializeField] private DailyOfferEndViewModel m_viewModel;

        #endregion Serialize Variables

        #region Private Variables

        private IDailyOfferEndMediator m_mediator;

        #endregion Private Variables

        #region Contruct

        [Inject]
        private void Construct(IDailyOfferEndMediator mediator)
        {
            m_viewModel.ThisWindow = this;
            m_mediator = mediator;
            m_mediator.SetModel(m_viewModel);
        }

        #endregion Contruct

        #region Public Methods

        public override void Initialize()
        {
            InitializeButtons();
        }

        public override void Dispose()
        {
            DisposeButtons();
        }

        #endregion Public Methods

        #region Button Methods

        private void InitializeButtons()
        {
            // The mediator method added here must match the one removed in DisposeButtons, or the
            // listener would stay attached.
            m_viewModel.GotchaButton.onClick.AddListener(m_mediator.OnGotchaButtonClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.GotchaButton.onClick.RemoveListener(m_mediator.OnGotchaButtonClick);
        }

        #endregion Button Methods
    }
}
