/*
 * Shop window that connects a serialized view model to an injected IShopMediator. Construct gives
 * the view model a back-reference and the energy handler, then hands it to the mediator.
 * Initialize wires the tab, close, collapse, energy-toggle and first-purchase buttons to mediator
 * handlers, and Dispose removes them. Show subscribes the mediator to global EventHolder events
 * and asks it to display content. Close and UnloadShopTab notify the mediator and drop those
 * subscriptions.
 */
using Assets.Scripts.UI.Window.ShopWindow.Mediator;
using Assets.Scripts.UI.Window.ShopWindow.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.ShopWindow
{
	public class ShopWindow : BaseWindow
	{
        /// <summary>
        /// Identifies which shop tab a ShopTabModel describes.
        /// </summary>
        public enum ShopWindowTab
        {
            BoostTab,
            EnergyTab,
            CrystalTab
        }

        [SerializeField]
		private ShopViewModel m_viewModel;

		private IShopMediator m_mediator;

		/// <summary>
		/// InitializeButtons reads m_mediator and EnergyUpdateCountHandler, so injection has to
		/// happen before Initialize.
		/// </summary>
		[Inject]
		public void Construct(IShopMediator mediator)
		{
			m_mediator = mediator;
            m_viewModel.ThisWindow = this;
            m_viewModel.EnergyUpdateCountHandler = Singleton<ApplicationContainer>.Instance.EnergyUpdateCountHandler;

            // pass view model to mediator
            m_mediator.SetModel(m_viewModel);
		}

		public override void Initialize()
		{
			base.Initialize();
			InitializeButtons();
        }

		public override void Show()
		{
			base.Show();
			// Unsubscribing first means repeated Show calls still leave one handler per event.
			UnInitEvents();
			InitEvents();

            m_mediator.DisplayWindowContent();
		}

        public void UnloadShopTab()
        {
            // Drops event subscriptions without closing the window. The next Show subscribes them
            // again.
            m_mediator.UnloadTab();
            UnInitEvents();
        }

		public override void Close()
		{
			base.Close();
			m_mediator.CloseWindow();

			UnInitEvents();
		}

		public override void Dispose()
		{
			base.Dispose();

			DisposeButtons();
		}

		/// <summary>
		/// Every listener added here must be removed with the same method group in DisposeButtons.
		/// Method-group delegates compare equal by target and method, so removal works.
		/// </summary>
		private void InitializeButtons()
		{
            foreach (var button in m_viewModel.CrystalTabButtonList)
            {
                button.onClick.AddListener(m_mediator.OnCrystalTabClick);
            }
            foreach (var button in m_viewModel.EnergyTabButtonList)
            {
                button.onClick.AddListener(m_mediator.OnEnergyTabClick);
            }
            foreach (var button in m_viewModel.BoostersTabButtonList)
            {
                button.onClick.AddListener(m_mediator.OnBoostTabClick);
            }

            m_viewModel.CloseButton.onClick.AddListener(m_mediator.OnCloseButtonClick);
			m_viewModel.ButtonCollapsTab.onClick.AddListener(m_mediator.OnCollapseTabButtonClick);
            // Bound to the handler stored in Construct. Removal in DisposeButtons only matches
            // while that same handler is still assigned.
            m_viewModel.ToggleEnergyViewButton.onClick.AddListener(m_viewModel.EnergyUpdateCountHandler.ToggleEnergyView);
            m_viewModel.FirstPurchaseOfferButton.onClick.AddListener(m_mediator.OnFirstPurchaseButtonClick);
        }

		private void DisposeButtons()
		{
            foreach (var button in m_viewModel.CrystalTabButtonList)
            {
                button.onClick.RemoveListener(m_mediator.OnCrystalTabClick);
            }
            foreach (var button in m_viewModel.EnergyTabButtonList)
            {
                button.onClick.RemoveListener(m_mediator.OnEnergyTabClick);
            }
            foreach (var button in m_viewModel.BoostersTabButtonList)
            {
                button.onClick.RemoveListener(m_mediator.OnBoostTabClick);
            }

            m_viewModel.CloseButton.onClick.RemoveListener(m_mediator.OnCloseButtonClick);
            m_viewModel.ButtonCollapsTab.onClick.RemoveListener(m_mediator.OnCollapseTabButtonClick);
			m_viewModel.ToggleEnergyViewButton.onClick.RemoveListener(m_viewModel.EnergyUpdateCountHandler.ToggleEnergyView);
            m_viewModel.FirstPurchaseOfferButton.onClick.RemoveListener(m_mediator.OnFirstPurchaseButtonClick);
        }

		/// <summary>
		/// These nine subscriptions are mirrored one-for-one in UnInitEvents, so any event added
		/// here must be removed there too.
		/// </summary>
		private void InitEvents()
		{
            var eventHolder = Singleton<ApplicationContainer>.Instance.EventHolder;

            eventHolder.OnGetShopEnergyCounterTransformEvent += m_mediator.GetEnergyCounterTransform;
            eventHolder.OnPlayShopEnergyCounterAnimationEvent += m_mediator.PlayShopEnergyCounterAnimation;
            eventHolder.OnFlyCristalEvent += m_mediator.FlyingCristals;
            eventHolder.OnFlyEnergyEvent += m_mediator.FlyingEnergy;
			eventHolder.OnInventoryCounterChangedEvent += m_mediator.UpdateCounters;
            eventHolder.OnCloseShopWindowEvent += m_mediator.OnCloseButtonClick;
            eventHolder.OnFirstMultiplierTimerTickEvent += m_mediator.OnFirstPurchaseOfferTimerTick;
            eventHolder.OnSwitchShopCloseButtonStatusEvent += m_mediator.SwitchShopCloseButtonStatus;
            eventHolder.OnUpdateCurrentActiveCouponRibbonsEvent += m_mediator.UpdateShopElementsForFirstCoupons;
		}

		private void UnInitEvents()
		{
            var eventHolder = Singleton<ApplicationContainer>.Instance.EventHolder;

            eventHolder.OnGetShopEnergyCounterTransformEvent -= m_mediator.GetEnergyCounterTransform;
            eventHolder.OnPlayShopEnergyCounterAnimationEvent -= m_mediator.PlayShopEnergyCounterAnimation;
            eventHolder.OnFlyCristalEvent -= m_mediator.FlyingCristals;
            eventHolder.OnFlyEnergyEvent -= m_mediator.FlyingEnergy;
			eventHolder.OnInventoryCounterChangedEvent -= m_mediator.UpdateCounters;
            eventHolder.OnCloseShopWindowEvent -= m_mediator.OnCloseButtonClick;
            eventHolder.OnFirstMultiplierTimerTickEvent -= m_mediator.OnFirstPurchaseOfferTimerTick;
            eventHolder.OnSwitchShopCloseButtonStatusEvent -= m_mediator.SwitchShopCloseButtonStatus;
            eventHolder.OnUpdateCurrentActiveCouponRibbonsEvent -= m_mediator.UpdateShopElementsForFirstCoupons;
        }
	}
}
