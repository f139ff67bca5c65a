/*
 * Runs the Royal Club crown shop window: it fills the offer labels with crown counts and store
 * prices, shows either the free offer or the 3-crown offer depending on a saved game-state key,
 * and registers a no-ads badge for each paid product. Every paid button goes through
 * TryInvokePurchase, which locks the close button, shows a pending window and checks the network,
 * PlayFab login and Google sign-in before calling the purchase service. Successful grants add
 * crowns and open a purchased window whose callback refreshes this shop. SetModel must run before
 * any other call, because every other method reads m_viewModel.
 */
using System;
using System.Globalization;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchases.PurchaseService;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.UI.Window.RoyalClubBigShop.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubBigShop.ViewModel;
using I2.Loc;
using Scripts.System.Tools.NoAds.Abstraction;
using Scripts.System.Tools.NoAds.Data;
using TMPro;
using UnityEngine;


namespace Assets.Scripts.UI.Window.RoyalClubBigShop.Mediator
{
	public sealed class RoyalClubBigShopMediator : IRoyalClubBigShopMediator
	{

		private readonly EventHolder m_eventHolder;
		private readonly GlobalConst m_globalConst;
		private readonly IRoyalClubController m_royalClubController;
		private readonly DataBaseHolder m_dataBaseHolder;
		private readonly IRoyalClubBigShopRuntimeData m_runtimeData;
		private readonly INoAdsService m_noAdsService;
		private readonly IPurchaseService _purchaseService;
		/// <summary>
		/// Stays null until SetModel; the `as` cast also gives null for a model of another type,
		/// and later member access would then throw.
		/// </summary>
		private IRoyalClubBigShopViewModel m_viewModel;

		/// <summary>
		/// Set true by each successful grant and reset to false in UpdateWindowAfterPurchase.
		/// </summary>
		private bool m_isRewardPurchased;

		public RoyalClubBigShopMediator(EventHolder eventHolder, GlobalConst globalConst, IRoyalClubController royalClubController, DataBaseHolder dataBaseHolder, IRoyalClubBigShopRuntimeData runtimeData, INoAdsService noAdsService)
		{
			m_eventHolder = eventHolder;
			m_globalConst = globalConst;
			m_royalClubController = royalClubController;
			m_dataBaseHolder = dataBaseHolder;
			m_runtimeData = runtimeData;
			m_noAdsService = noAdsService;
			// Taken from the application container singleton, so that container's purchase service
			// must exist before this mediator is built.
			_purchaseService = Singleton<ApplicationContainer>.Instance.PurchaseService;
		}

		public void SetModel(IViewModel viewModel)
		{
			m_viewModel = viewModel as IRoyalClubBigShopViewModel;
		}

		/// <summary>
		/// Texts first, then the choice between the free and 3-crown offers, then the no-ads
		/// badges.
		/// </summary>
		public void InitializeWindow()
		{
			SetUpAllOffersText();
			SetFirstOfferOption();
			RegisterNoAdsBadges();
		}

		public void UpdateWindow()
		{
			m_noAdsService.HandleUpdate();
		}

		/// <summary>
		/// Passed as the purchased window's callback; it re-enables the close button that
		/// TryInvokePurchase disabled, and refreshes the offers only while the shop window exists
		/// and is active in the hierarchy.
		/// </summary>
		private void UpdateWindowAfterPurchase()
		{
			m_isRewardPurchased = false;

			m_viewModel.CloseButton.interactable = true;
			if (m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
			{
				SetFirstOfferOption();
				m_noAdsService.HandleUpdate();
			}
		}

		public void OnCoreLoopButtonClick()
		{
			m_eventHolder.OnShowRoyalClubCoreLoopWindow();
		}

		/// <summary>
		/// Order: toggle the Royal Club button, close this window, run the optional close action,
		/// then reactivate the map.
		/// </summary>
		public void OnCloseButtonClick()
		{
			m_eventHolder.SwitchRoyalClubButton();
			m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
			m_runtimeData.OnCloseAction?.Invoke();
			m_eventHolder.OnMapActive();
		}

		/// <summary>
		/// The free offer skips TryInvokePurchase, so it runs with no network check and no pending
		/// window.
		/// </summary>
		public void OnFreeOfferButtonClick()
		{
			OnInvokePurchaseFreeSuccess();
		}

		/// <summary>
		/// Button names and product ids differ: 3 maps to RoyalCrowns3, 15 to RoyalCrowns4, 30 to
		/// RoyalCrowns5, 50 to RoyalCrowns6 and 100 to RoyalCrowns7.
		/// </summary>
		public void On3CrowOfferButtonClick()
		{
			TryInvokePurchase(() =>
			{
				OnInvokePurchaseRegularSuccess(ProductID.RoyalCrowns3);
			});
		}

		public void On15CrowOfferButtonClick()
		{
			TryInvokePurchase(() =>
			{
				OnInvokePurchaseRegularSuccess(ProductID.RoyalCrowns4);
			});
		}

		public void On30CrowOfferButtonClick()
		{
			TryInvokePurchase(() =>
			{
				OnInvokePurchaseRegularSuccess(ProductID.RoyalCrowns5);
			});
		}

		public void On50CrowOfferButtonClick()
		{
			TryInvokePurchase(() =>
			{
				OnInvokePurchaseRegularSuccess(ProductID.RoyalCrowns6);
			});
		}

		public void On100CrowOfferButtonClick()
		{
			TryInvokePurchase(() =>
			{
				OnInvokePurchaseRegularSuccess(ProductID.RoyalCrowns7);
			});
		}

		public void OnSubscriptionOfferButtonClick()
		{
			TryInvokePurchase(OnInvokePurchaseSubscriptionSuccess);
		}

		public void DisposeWindow()
		{
			m_noAdsService.Dispose();
		}

		// Private Methods.
		private void SetFirstOfferOption()
		{
			// Only the key's presence counts; the free grant stores 1 under it, so after the claim
			// the free slot is hidden and the 3-crown offer is shown instead.
			bool hasPurchasedROyalClubOffer = m_dataBaseHolder.GameState.HasKey(m_globalConst.HAS_PURCHASED_FREE_OFFER);

			m_viewModel.FreeOfferObject.SetActive(!hasPurchasedROyalClubOffer);
			m_viewModel.The3OfferObject.SetActive(hasPurchasedROyalClubOffer);
		}

		private void SetUpAllOffersText()
		{
			m_viewModel.FreeOfferCrownsText.text = m_globalConst.FREE_ROYAL_OFFER_COUNT.ToString();

			SetUpOfferText(ProductID.RoyalCrowns3, m_viewModel.The3OfferCrownsText, m_viewModel.The3CrownsPriceText, m_viewModel.The3CrownsCurrencyText);
			SetUpOfferText(ProductID.RoyalCrowns4, m_viewModel.The15OfferCrownsText, m_viewModel.The15CrownsPriceText, m_viewModel.The15CrownsCurrencyText);
			SetUpOfferText(ProductID.RoyalCrowns5, m_viewModel.The30OfferCrownsText, m_viewModel.The30CrownsPriceText, m_viewModel.The30CrownsCurrencyText);
			SetUpOfferText(ProductID.RoyalCrowns6, m_viewModel.The50OfferCrownsText, m_viewModel.The50CrownsPriceText, m_viewModel.The50CrownsCurrencyText);
			SetUpOfferText(ProductID.RoyalCrowns7, m_viewModel.The100OfferCrownsText, m_viewModel.The100CrownsPriceText, m_viewModel.The100CrownsCurrencyText);

			SetUpSubscriptionText();
		}

		private void SetUpOfferText(ProductID productID, TextMeshProUGUI crownCountText, TextMeshProUGUI priceText, TextMeshProUGUI currencyText)
		{
			// The crown count comes from the constant table, not from the label name; a product
			// missing from the table makes the indexer throw.
			int crownCount = m_globalConst.ROYAL_CLUB_NEW_OFFERS_CROWN_COUNT[productID];
			float price = _purchaseService.GetPrice(productID);
			string currency = _purchaseService.GetCurrency(productID);

			crownCountText.text = crownCount.ToString();
			// Invariant culture keeps a '.' separator, so a price of 4.99 shows as "4.99" on every
			// device locale.
			priceText.text = price.ToString(CultureInfo.InvariantCulture);
			currencyText.text = currency;
		}

		private void SetUpSubscriptionText()
		{
			m_viewModel.SubscriptionPriceText.text = _purchaseService.GetPrice(m_royalClubController.SubscriptionProduct).ToString();
			m_viewModel.SubscriptionCurrencyText.text = _purchaseService.GetCurrency(m_royalClubController.SubscriptionProduct);
		}

		/// <summary>
		/// The close button stays locked and the pending window stays open until a check fails or
		/// the purchase action runs; on failure both are restored before a dialog appears.
		/// </summary>
		private void TryInvokePurchase(Action purchaseValidAction)
		{
			m_viewModel.CloseButton.interactable = false;
			m_eventHolder.ShowPendingWindow();

			Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
			{
				// Needs both internet access and a PlayFab login; failing either leads to the
				// no-connection window.
				if (Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable() && m_dataBaseHolder.PlayFabService.IsPlayfabLoggedIn)
				{
					if (m_dataBaseHolder.SessionData.IsAutorisateInGoogle)
					{
						purchaseValidAction?.Invoke();
					}
					else
					{
						m_viewModel.CloseButton.interactable = true;
						m_eventHolder.ClosePendingWindow();

						string titleMessage = LocalizationManager.GetTranslation("common/account_disconnected_header");
						string bodyMessage = LocalizationManager.GetTranslation("common/account_disconnected_message");
						string buttonMessage = LocalizationManager.GetTranslation("common/confirm_button");

						Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(bodyMessage, titleMessage, buttonMessage, null);
					}
				}
				else
				{
					m_viewModel.CloseButton.interactable = true;
					m_eventHolder.ClosePendingWindow();
					// Retry re-enters TryInvokePurchase with the same action, so every check, the
					// button lock and the pending window repeat.
					m_eventHolder.ShowNoConnectionWindow(() => TryInvokePurchase(purchaseValidAction), null);
				}
			});
		}

		/// <summary>
		/// The game-state key is written before crowns are added, so the free offer is marked
		/// claimed even if the window is closed before the refresh callback runs.
		/// </summary>
		private void OnInvokePurchaseFreeSuccess()
		{
			m_isRewardPurchased = true;
			m_dataBaseHolder.GameState.SetState(m_globalConst.HAS_PURCHASED_FREE_OFFER, 1);

			int rewardCrownsCount = m_globalConst.FREE_ROYAL_OFFER_COUNT;
			m_royalClubController.RoyalCrownsController.AddCrowns(rewardCrownsCount);

			m_eventHolder.OnShowRoyalClubPurchasedWindow(false, rewardCrownsCount, UpdateWindowAfterPurchase);
		}

		private void OnInvokePurchaseRegularSuccess(ProductID productID)
		{
			// Crowns are granted only inside the purchase service's success callback, using the
			// same table entry the label showed.
			_purchaseService.BuyProductID(productID, () =>
			{
				m_isRewardPurchased = true;

				int rewardCrownsCount = m_globalConst.ROYAL_CLUB_NEW_OFFERS_CROWN_COUNT[productID];
				m_royalClubController.RoyalCrownsController.AddCrowns(rewardCrownsCount);

				m_eventHolder.OnShowRoyalClubPurchasedWindow(false, rewardCrownsCount, UpdateWindowAfterPurchase);
			}, false);
		}

		private void OnInvokePurchaseSubscriptionSuccess()
		{
			// Unlike crown packs, a subscription grants no crowns; it refreshes the subscription
			// status and switches the safe label.
			_purchaseService.BuyProductID(m_royalClubController.SubscriptionProduct, () =>
			{
				m_isRewardPurchased = true;

				m_royalClubController.UpdateSubscriptionStatus();
				m_eventHolder.OnSwitchRoyalClubSafeLabel();

				// The shop closes itself here and hands the runtime close action to the purchased
				// window, so UpdateWindowAfterPurchase is not used for subscriptions.
				m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
				m_eventHolder.OnShowRoyalClubPurchasedWindow(true, 0, m_runtimeData.OnCloseAction);
			}, false);
		}

		/// <summary>
		/// Six badges, each tied to the product id that also drives its offer's price label.
		/// </summary>
		private void RegisterNoAdsBadges()
		{
			m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(ProductID.RoyalCrowns3, m_viewModel.The3OfferNoAdsBadge));
			m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(ProductID.RoyalCrowns4, m_viewModel.The15OfferNoAdsBadge));
			m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(ProductID.RoyalCrowns5, m_viewModel.The30OfferNoAdsBadge));
			m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(ProductID.RoyalCrowns6, m_viewModel.The50OfferNoAdsBadge));
			m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(ProductID.RoyalCrowns7, m_viewModel.The100OfferNoAdsBadge));

			m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(m_royalClubController.SubscriptionProduct, m_viewModel.SubscriptionOfferNoAdsBadge));
		}
	}
}
