/*
 * Hosts the reward popup as a window that hands its behaviour to an injected mediator. Zenject's
 * Construct passes the serialized view model to the mediator. Initialize wires the view model's
 * close, energy and crystals buttons and three EventHolder events to mediator methods. Show and
 * Close forward to the mediator after the base window acts, and Dispose removes both sets of
 * wiring.
 */
namespace Assets.Scripts.UI.Window.RewardPopupWindow
{
	using Assets.Scripts.System.Application;
	using Assets.Scripts.System.Tools;
	using Assets.Scripts.UI.Window.RewardPopupWindow.Mediator;
	using Assets.Scripts.UI.Window.RewardPopupWindow.ViewModel;
	using Zenject;

	public class RewardPopupWindow : BaseWindow
	{
		[UnityEngine.SerializeField] private RewardPopupViewModel m_viewModel;

		private IRewardPopupMediator m_mediator;
        private EventHolder m_eventHolder;

		/// <summary>
		/// Zenject calls this after injection, and it must run before Initialize because Initialize
		/// dereferences m_mediator. ThisWindow is set before SetModel so the mediator receives a
		/// model that already points back to this window.
		/// </summary>
		[Inject]
        public void Construct(IRewardPopupMediator mediator, EventHolder eventHolder)
		{
			m_mediator = mediator;
			m_eventHolder = eventHolder;

			m_viewModel.ThisWindow = this;
			m_mediator.SetModel(m_viewModel);
		}

		public override void Initialize()
		{
			base.Initialize();

			InitializeEvents();
			InitializeButtons();
		}

		public override void Show()
		{
			base.Show();

			m_mediator.ConfigureWindow();
		}

		public override void Close()
		{
			base.Close();

			m_mediator.WindowClose();
		}

		public override void Dispose()
		{
			base.Dispose();

			DisposeEvents();
			DisposeButtons();
		}

		private void InitializeEvents()
		{
			m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
			m_viewModel.EnergyButton.onClick.AddListener(m_mediator.OnEnergyButtonClick);
			m_viewModel.CrystalsButton.onClick.AddListener(m_mediator.OnCrystalButtonClick);
		}

		private void InitializeButtons()
		{
			m_eventHolder.OnInventoryCounterChangedEvent += m_mediator.UpdateInventory;
            m_eventHolder.OnEnergyValueChangedEvent += m_mediator.UpdateEnergyCount;
            m_eventHolder.OnFreeCrystalTimeTickEvent += m_mediator.FreeCrystalTimeTick;
        }

        /// <summary>
        /// When there is no ApplicationContainer instance, the EventHolder subscriptions are left
        /// in place.
        /// </summary>
        private void DisposeEvents()
        {
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            m_eventHolder.OnInventoryCounterChangedEvent -= m_mediator.UpdateInventory;
            m_eventHolder.OnEnergyValueChangedEvent -= m_mediator.UpdateEnergyCount;
            m_eventHolder.OnFreeCrystalTimeTickEvent -= m_mediator.FreeCrystalTimeTick;
        }

        /// <summary>
        /// Each RemoveListener matches the delegate added during initialization only while
        /// m_mediator is the same object.
        /// </summary>
        private void DisposeButtons()
        {
            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.EnergyButton.onClick.RemoveListener(m_mediator.OnEnergyButtonClick);
            m_viewModel.CrystalsButton.onClick.RemoveListener(m_mediator.OnCrystalButtonClick);
        }
	}
}
