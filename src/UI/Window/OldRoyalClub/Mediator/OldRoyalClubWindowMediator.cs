/*
 * Drives the royal club offer window through the view model it is handed in SetModel.
 * InitializeWindowContent fills the avatar, price, currency and bonus-percent texts and builds a
 * map from tip type to tip element; each tip handler hides all tips and then shows one. The
 * purchase handler shows a pending window and checks connectivity, PlayFab login and Google
 * authorization. Only when all three pass does it buy the royal club product; on success it marks
 * the offer purchased and replaces this window with the purchased window. Both closing and
 * purchasing use the close callback kept in the shared runtime data.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.UI.Window;
using Assets.Scripts.UI.Window.RoyalClub.Data;
using Assets.Scripts.UI.Window.RoyalClub.Element;
using I2.Loc;
using System;
using System.Collections.Generic;
using TMPro;
using UI.Window.OldRoyalClub.RuntimeData;
using UI.Window.OldRoyalClub.ViewModel;

namespace UI.Window.OldRoyalClub.Mediator
{
    public class OldRoyalClubWindowMediator : IOldRoyalClubWindowMediator, IMediator
    {
        private readonly GlobalConst m_globalConst;
        private readonly EventHolder m_eventHolder;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly IRoyalClubController m_royalClubController;

        private IOldRoyalClubViewModel m_viewModel;
        private OldRoyalClubRuntimeData m_runtimeData;

        private bool m_isRewardPurchased;

        private IReadOnlyDictionary<RoyalClubTipType, RoyalClubTipsElement> m_tips;

        public OldRoyalClubWindowMediator(GlobalConst globalConst, EventHolder eventHolder, DataBaseHolder dataBaseHolder,
            OldRoyalClubRuntimeData runtimeData, IRoyalClubController royalClubController)
        {
            m_globalConst = globalConst;
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_runtimeData = runtimeData;
            m_royalClubController = royalClubController;
        }

        /// <summary>
        /// The as cast yields null for any other view model type, and every later member access on
        /// m_viewModel would then throw.
        /// </summary>
        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IOldRoyalClubViewModel;
        }

        /// <summary>
        /// Must run before any tip click, CloseAllTips or Dispose, because those index or iterate
        /// m_tips, which stays null until CacheTips assigns it.
        /// </summary>
        public void InitializeWindowContent()
        {
            SetAvatar();
            SetPriceText();
            SetBonusPercentText();

            CacheTips();
        }

        private void SetAvatar()
        {
            m_viewModel.AvatarImage.sprite = m_dataBaseHolder.AvatarContainer.GetAvatarByIndex(m_dataBaseHolder.Profiles.CurrentProfile.AvatarIndex);
        }

        private void SetPriceText()
        {
            m_viewModel.PriceText.text = ApplicationContainer.Instance.PurchaseService.GetPrice(ProductID.RoyalClub).ToString();
            m_viewModel.PriceCurrencyText.text = ApplicationContainer.Instance.PurchaseService.GetCurrency(ProductID.RoyalClub);
        }

        private void SetBonusPercentText()
        {
            // Example: a rate of 25 renders as "+25%".
            m_viewModel.BonusPercentText.text = string.Format("+{0}%", m_globalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT);
        }

        public void OnCloseWindowButtonClick()
        {
            // The window closes before the optional stored close action runs, and the map is
            // reactivated last.
            m_eventHolder.SwitchRoyalClubButton();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);

            m_runtimeData.OnWindowCloseAction?.Invoke();
            m_eventHolder.OnMapActive();
        }

        public void OnPurchaseOfferButtonClick()
        {
            m_eventHolder.ShowPendingWindow();
            // All branching happens inside the TestNetwork callback, and each failure branch
            // closes the pending window shown above.
            ApplicationContainer.Instance.ApplicationController.TestNetwork(() =>
            {
                if (ApplicationContainer.Instance.ApplicationController.IsInternetAvailable() && m_dataBaseHolder.PlayFabService.IsPlayfabLoggedIn)
                {
                    // Only with internet, a PlayFab login and Google authorization does the flow
                    // reach the purchase.
                    if (m_dataBaseHolder.SessionData.IsAutorisateInGoogle)
                    {
                        InvokeTransaction();
                    }
                    else
                    {
                        m_eventHolder.ClosePendingWindow();
                        var tittle = LocalizationManager.GetTranslation("common/account_disconnected_header");
                        var message = LocalizationManager.GetTranslation("common/account_disconnected_message");
                        ApplicationContainer.Instance.UIController.ShowMessageDialog(message, tittle, LocalizationManager.GetTranslation("common/confirm_button"), null);
                    }
                }
                else
                {
                    m_eventHolder.ClosePendingWindow();
                    // Passing this method as the retry callback reruns the whole check, including
                    // a fresh pending window.
                    m_eventHolder.ShowNoConnectionWindow(OnPurchaseOfferButtonClick, null);
                }
            });
        }

        private void InvokeTransaction()
        {
            // The callback runs on a successful purchase. It records the offer and updates the
            // safe label, then closes this window and opens the purchased window, handing it the
            // stored close action instead of invoking it here the way the close button does.
            ApplicationContainer.Instance.PurchaseService.BuyProductID(ProductID.RoyalClub, () =>
            {
                m_isRewardPurchased = true;
                m_royalClubController.SetOfferPurchased();
                m_eventHolder.OnSwitchRoyalClubSafeLabel();
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                m_eventHolder.OnShowRoyalClubPurchasedWindow(false, 0, m_runtimeData.OnWindowCloseAction);
            }, false);
        }

        public void CloseAllTips()
        {
            DisableTips();
        }

        /// <summary>
        /// Hiding every tip first keeps at most one visible. The indexer throws
        /// KeyNotFoundException if the view model's tip list lacks the requested type, and the same
        /// holds for each tip handler below.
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

        public void OnFreeCrystalsTipClick()
        {
            DisableTips();
            m_tips[RoyalClubTipType.FreeCrystalsTip].ShowTip(m_viewModel.TipLifetimeDuration);
        }

        /// <summary>
        /// Builds the type-to-tip map from the view model list; Dictionary.Add throws
        /// ArgumentException when two tips share a type. Only MoreLootTip and EnergyPoolTip receive
        /// a value: the strongbox bonus percent and the royal energy cap, respectively.
        /// </summary>
        private void CacheTips()
        {
            var tips = new Dictionary<RoyalClubTipType, RoyalClubTipsElement>(m_viewModel.Tips.Count);

            foreach (var tip in m_viewModel.Tips)
            {
                var type = tip.TipType;

                switch (type)
                {
                    case RoyalClubTipType.MoreLootTip:
                        tip.Initialize(m_globalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT);
                        break;
                    case RoyalClubTipType.EnergyPoolTip:
                        var energyCap = m_globalConst.ENERGY_MAX_ROYAL;
                        tip.Initialize(energyCap);
                        break;
                    default:
                        tip.Initialize();
                        break;
                }

                tips.Add(tip.TipType, tip);
            }

            m_tips = tips;
        }

        private void DisableTips()
        {
            foreach (var tip in m_tips)
                tip.Value.DisableTip();
        }

        private void DisposeTips()
        {
            foreach (var tip in m_tips)
            {
                tip.Value.Dispose();
            }
        }

        public void Dispose()
        {
            DisposeTips();
        }
    }
}
