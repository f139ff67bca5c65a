/*
 * Drives the Royal Club window from its view model. SetModel must come first, and
 * InitializeWindowContent then fills the avatar, the three offer prices and the bonus text and
 * builds the tip lookup. Every tip handler, CloseAllTips and Dispose read that lookup, so they
 * need InitializeWindowContent to have run first. Purchase clicks go through one gate that checks
 * the network, the PlayFab login and Google authorization. A successful purchase updates crowns or
 * the subscription, closes this window and opens the purchased window, passing along the runtime
 * close callback.
 */
namespace Assets.Scripts.UI.Window.RoyalClub.Mediator
{
    using global::System;
    using global::System.Collections.Generic;
    using Assets.Scripts.System.Application;
    using Assets.Scripts.System.DataBase;
    using Assets.Scripts.System.Tools;
    using Assets.Scripts.System.Tools.Purchasing;
    using Assets.Scripts.UI.Window.RoyalClub.Data;
    using Assets.Scripts.UI.Window.RoyalClub.Element;
    using Assets.Scripts.UI.Window.RoyalClub.RuntimeData;
    using Assets.Scripts.UI.Window.RoyalClub.ViewModel;
    using I2.Loc;
    using Zenject;

    public class RoyalClubWindowMediator : IRoyalClubWindowMediator
    {
        private readonly GlobalConst m_globalConst;
        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly IRoyalClubController m_royalClubController;
        private IRoyalClubViewModel m_viewModel;
        private RoyalClubRuntimeData m_runtimeData;
        /// <summary>
        /// Set to true in each purchase success callback.
        /// </summary>
        private bool m_isRewardPurchased = false;

        /// <summary>
        /// Keyed by tip type and built by CacheTips. It is null until InitializeWindowContent runs.
        /// </summary>
        private IReadOnlyDictionary<RoyalClubTipType, RoyalClubTipsElement> m_tips;

        public RoyalClubWindowMediator(GlobalConst globalConst, EventHolder eventHolder,
            DataBaseHolder dataBaseHolder, RoyalClubRuntimeData runtimeData, IRoyalClubController royalClubController)
        {
            m_globalConst = globalConst;
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_runtimeData = runtimeData;

            m_royalClubController = royalClubController;
        }

        /// <summary>
        /// The as cast yields null for a model that isn't an IRoyalClubViewModel, and every later
        /// use of m_viewModel then throws NullReferenceException.
        /// </summary>
        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IRoyalClubViewModel;
        }

        /// <summary>
        /// CacheTips runs last and needs the view model's Tips list to be assigned.
        /// </summary>
        public void InitializeWindowContent()
        {
            SetAvatar();
            SetFirstOfferPriceText();
            SetSecondOfferPriceText();
            SetSubscriptionOfferPriceText();
            SetBonusPercentText();

            CacheTips();
        }

        /// <summary>
        /// The royal club button is switched before this window is closed. The runtime close
        /// callback and the map activation follow, in that order.
        /// </summary>
        public void OnCloseWindowButtonClick()
        {
            m_eventHolder.SwitchRoyalClubButton();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
            m_runtimeData.OnWindowCloseAction?.Invoke();
            m_eventHolder.OnMapActive();
        }

        public void Dispose()
        {
            DisposeTips();
        }

        private void SetAvatar()
        {
            m_viewModel.AvatarImage.sprite = m_dataBaseHolder.AvatarContainer.GetAvatarByIndex(m_dataBaseHolder.Profiles.CurrentProfile.AvatarIndex);
        }

        private void SetBonusPercentText()
        {
            // For example, with ROYAL_CLUB_STRONGBOX_RATE_PERCENT at 25 the text becomes "+25%".
            m_viewModel.DragonSafePercentCount.text = $"+{m_globalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT}%";
        }

        public void OnPurchaseFirstOfferButtonClick()
        {
            // The lambda delays the purchase until TryInvokePurchase's checks pass; the crown
            // count is read from GlobalConst when the lambda runs.
            TryInvokePurchase(() => { InvokePurchaseFirstOffer(m_globalConst.ROYAL_CLUB_FIRST_OFFER_CROWNS_COUNT); });
        }

        public void OnPurchaseSecondOfferButtonClick()
        {
            TryInvokePurchase(() => { InvokePurchaseSecondOffer(m_globalConst.ROYAL_CLUB_SECOND_OFFER_CROWNS_COUNT); });
        }

        public void OnPurchaseSubscriptionOfferButtonClick()
        {
            TryInvokePurchase(InvokePurchaseUnlimited);
        }

        /// <summary>
        /// Shows the pending window, then decides inside TestNetwork's callback. With internet and
        /// a PlayFab login, a Google-authorized session runs the action and leaves the pending
        /// window open. An unauthorized session closes the pending window and shows a localized
        /// account-disconnected dialog. Without internet or a login, the pending window closes and
        /// the no-connection window offers a retry that calls this method again with the same
        /// action, as many times as the user retries.
        /// </summary>
        private void TryInvokePurchase(Action purchaseValidAction)
        {
            m_eventHolder.ShowPendingWindow();

            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
            {
                if (Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable()
                    && m_dataBaseHolder.PlayFabService.IsPlayfabLoggedIn)
                {
                    if (m_dataBaseHolder.SessionData.IsAutorisateInGoogle)
                    {
                        purchaseValidAction?.Invoke();
                    }
                    else
                    {
                        m_eventHolder.ClosePendingWindow();

                        string title = LocalizationManager.GetTranslation("common/account_disconnected_header");
                        string message = LocalizationManager.GetTranslation("common/account_disconnected_message");
                        string buttonText = LocalizationManager.GetTranslation("common/confirm_button");

                        Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(message, title, buttonText);
                    }
                }
                else
                {
                    m_eventHolder.ClosePendingWindow();
                    m_eventHolder.ShowNoConnectionWindow(() => { TryInvokePurchase(purchaseValidAction); }, null);
                }
            });
        }

        /// <summary>
        /// In the success callback the crowns are added before the window closes, and ThisWindow is
        /// null-checked first. The purchased window gets false, the crown count and the runtime
        /// close callback, so that callback stays pending after this window closes.
        /// </summary>
        private void InvokePurchaseFirstOffer(int purchasedCount)
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(ProductID.RoyalCrowns1, () =>
            {
                m_isRewardPurchased = true;
                m_royalClubController.RoyalCrownsController.AddCrowns(purchasedCount);

                if (m_viewModel.ThisWindow != null)
                {
                    m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                }

                m_eventHolder.OnShowRoyalClubPurchasedWindow(false, purchasedCount, m_runtimeData.OnWindowCloseAction);
            }, false);
        }

        /// <summary>
        /// Follows InvokePurchaseFirstOffer's sequence, but with ProductID.RoyalCrowns2 and the
        /// second offer's crown count.
        /// </summary>
        private void InvokePurchaseSecondOffer(int purchasedCount)
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(ProductID.RoyalCrowns2, () =>
            {
                m_isRewardPurchased = true;
                m_royalClubController.RoyalCrownsController.AddCrowns(purchasedCount);

                if (m_viewModel.ThisWindow != null)
                {
                    m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                }

                m_eventHolder.OnShowRoyalClubPurchasedWindow(false, purchasedCount, m_runtimeData.OnWindowCloseAction);
            }, false);
        }

        /// <summary>
        /// The product comes from m_royalClubController.SubscriptionProduct, the same product
        /// priced in SetSubscriptionOfferPriceText. On success the subscription status is refreshed
        /// and the safe label is switched before the window closes, and the purchased window gets
        /// true with a crown count of 0.
        /// </summary>
        private void InvokePurchaseUnlimited()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_royalClubController.SubscriptionProduct,
                () =>
                {
                    m_isRewardPurchased = true;

                    m_royalClubController.UpdateSubscriptionStatus();
                    m_eventHolder.OnSwitchRoyalClubSafeLabel();

                    if (m_viewModel.ThisWindow != null)
                    {
                        m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                    }

                    m_eventHolder.OnShowRoyalClubPurchasedWindow(true, 0, m_runtimeData.OnWindowCloseAction);
                }, false);
        }

        /// <summary>
        /// GetPrice's result is turned to text with ToString, and the currency is set in a separate
        /// text field.
        /// </summary>
        private void SetFirstOfferPriceText()
        {
            m_viewModel.FirstOfferPriceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(ProductID.RoyalCrowns1).ToString();
            m_viewModel.FirstOfferCurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(ProductID.RoyalCrowns1);
        }

        private void SetSecondOfferPriceText()
        {
            m_viewModel.SecondOfferPriceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(ProductID.RoyalCrowns2).ToString();
            m_viewModel.SecondOfferCurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(ProductID.RoyalCrowns1);
        }

        private void SetSubscriptionOfferPriceText()
        {
            m_viewModel.SubscriptionOfferPriceText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_royalClubController.SubscriptionProduct).ToString();
            m_viewModel.SubscriptionOfferCurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_royalClubController.SubscriptionProduct);
        }

        /// <summary>
        /// Hides every cached tip's content.
        /// </summary>
        public void CloseAllTips()
        {
            DisableTips();
        }

        /// <summary>
        /// Each tip handler hides all tips first so only one is visible, then shows its own for
        /// TipLifetimeDuration seconds. The indexer throws KeyNotFoundException when the view model
        /// has no tip of that type.
        /// </summary>
        public void OnFreeSafeTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.FreeSafeTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnFreeStartTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.FreeStartTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnFreeFreezeAndHintTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.FreeFreezeAndHintTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnFreeSpinTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.FreeSpinTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnRoyalFrameTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.RoyalFrameTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnMoreLootTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.MoreLootTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnCloudOffersTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.CloudOffersTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnAdFreeTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.AdFreeTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnFreeEnergyTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.FreeEnergyTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnFreeBoostersTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.FreeBoostersTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnPurchaseSubscriptionCrownLabelTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.PurchaseSubscriptionCrownLabelTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnFreeCrystalsTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.FreeCrystalsTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnPurchaseFirstCrownLabelTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.PurchaseFirstCrownLabelTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnPurchaseSecondCrownLabelTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.PurchaseSecondCrownLabelTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnEnergyPoolTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.EnergyPoolTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        public void OnRoyalClubMainTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.RoyalClubMainTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        /// <summary>
        /// The dictionary capacity is set to the list's count. MoreLootTip gets the strongbox
        /// percent and EnergyPoolTip gets ENERGY_MAX_ROYAL as the format argument, and every other
        /// type is initialized with no arguments. For example, with ENERGY_MAX_ROYAL at 50, a
        /// template "{0}" becomes "50".
        /// </summary>
        private void CacheTips()
        {
            Dictionary<RoyalClubTipType, RoyalClubTipsElement> cachedTips =
                new Dictionary<RoyalClubTipType, RoyalClubTipsElement>(m_viewModel.Tips.Count);

            foreach (var tip in m_viewModel.Tips)
            {
                var tipType = tip.TipType;

                switch (tipType)
                {
                    case RoyalClubTipType.MoreLootTip:
                        tip.Initialize(m_globalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT);
                        break;
                    case RoyalClubTipType.EnergyPoolTip:
                        int energyMaxCount = m_globalConst.ENERGY_MAX_ROYAL;
                        tip.Initialize(energyMaxCount);
                        break;
                    default:
                        tip.Initialize();
                        break;
                }

                // Add throws ArgumentException on a second tip of the same type, so each type may
                // appear only once in Tips.
                cachedTips.Add(tip.TipType, tip);
            }

            // m_tips is assigned only after the loop ends, so if an exception is thrown part way,
            // m_tips keeps its previous value.
            m_tips = cachedTips;
        }

        /// <summary>
        /// Only deactivates each tip's content; the timers already started by ShowTip keep running.
        /// </summary>
        private void DisableTips()
        {
            foreach (var tipElement in m_tips)
            {
                tipElement.Value.DisableTip();
            }
        }

        /// <summary>
        /// Cancels each tip's pending timer and disposes its token source.
        /// </summary>
        private void DisposeTips()
        {
            foreach (var tipElement in m_tips)
            {
                tipElement.Value.Dispose();
            }
        }
    }
}
