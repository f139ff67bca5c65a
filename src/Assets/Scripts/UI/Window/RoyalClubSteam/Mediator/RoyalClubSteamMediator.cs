/*
 * Runs the subscription offer window. Initialize picks the header and body for the entry type,
 * fills the reward texts from constants and the localized day word, and shows the offer
 * controller's price. Closing switches the royal club button, closes the window, runs the close
 * action and reactivates the map. Buying goes through a network check with a retry on failure. It
 * ends by opening the purchased-steam window, which hands over to the free crystal window, which
 * in turn runs the same closing steps.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.SubscriptionOffer.Internal.Configuration;
using Assets.Scripts.UI.Window.RoyalClubSteam.Data;
using Assets.Scripts.UI.Window.RoyalClubSteam.RuntimeData;
using Assets.Scripts.UI.Window.RoyalClubSteam.ViewModel;
using Cysharp.Threading.Tasks;
using I2.Loc;
using ISubscriptionOfferController = Assets.Scripts.System.Tools.ISubscriptionOfferController;

namespace Assets.Scripts.UI.Window.RoyalClubSteam.Mediator
{
    public sealed class RoyalClubSteamMediator : IRoyalClubSteamMediator
    {
        private readonly EventHolder m_eventHolder;
        private readonly IRoyalClubSteamRuntimeData m_runtimeData;
        private IRoyalClubSteamViewModel m_viewModel;
        /// <summary>
        /// Used twice: once for the price string at setup and once to start the subscription.
        /// </summary>
        private readonly ISubscriptionOfferController _offerController;

        public RoyalClubSteamMediator(EventHolder eventHolder, IRoyalClubSteamRuntimeData runtimeData,
            ISubscriptionOfferController offerController)
        {
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
            _offerController = offerController;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IRoyalClubSteamViewModel;
        }

        public void Initialize()
        {
            InitializeHeaderText();
            InitializeRewardsText();
            InitializePurchaseButtonText();
        }


        public void OnCloseButtonClick()
        {
            m_eventHolder.SwitchRoyalClubButton();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            m_runtimeData.OnCloseAction?.Invoke();
            m_eventHolder.OnMapActive();
        }

        public void OnPurchaseButtonClick()
        {
            // The regular success handler is passed to the offer controller as
            // purchaseValidAction.
            TryInvokePurchase(OnInvokePurchaseRegularSuccess);
        }

        /// <summary>
        /// The close button stays disabled while the network is tested so the window cannot be
        /// closed mid-purchase. Both paths enable it again: the offline path before the
        /// no-connection window, the online path as it hands the purchase to the store, whose
        /// pending window covers this one until the purchase ends, paid or not.
        /// </summary>
        private void TryInvokePurchase(Action purchaseValidAction)
        {
            m_viewModel.CloseButton.interactable = false;
            // The pending window opens before the network test. The online path leaves it open,
            // and only the offline path closes it here.
            m_eventHolder.ShowPendingWindow();
            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
            {
                if (Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable())
                {
                    m_viewModel.CloseButton.interactable = true;
                    _offerController.SubscribeOffer(purchaseValidAction);
                    return;
                }
                
                m_viewModel.CloseButton.interactable = true;
                m_eventHolder.ClosePendingWindow();
                m_eventHolder.ShowNoConnectionWindow(() =>
                {
                    // A retry reruns the whole sequence, so the close button is disabled and the
                    // pending window shown again each time.
                    TryInvokePurchase(purchaseValidAction);
                });
            });
        }

        private void OnInvokePurchaseRegularSuccess()
        {
            // The async lambda is wrapped as an Action, so whoever invokes it gets control back at
            // the first await. The free crystal window opens 500 ms after this window closes.
            var action = new Action(async () =>
            {
                // These are the same closing steps as OnCloseButtonClick, minus closing this
                // window, which happens right away below.
                Action afterFinishAction = () =>
                {
                    m_eventHolder.SwitchRoyalClubButton();
                    m_runtimeData.OnCloseAction?.Invoke();
                    m_eventHolder.OnMapActive();
                };
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
                await UniTask.Delay(TimeSpan.FromMilliseconds(500d));
                m_eventHolder.OnShowFreeCrystalWindow(afterFinishAction);
            });
            // The action is not run here; it is handed to the event holder together with the
            // request to show the purchased-steam window.
            m_eventHolder.OnShowRoyalClubPurchasedSteamWindow(action);
        }

        private void InitializeHeaderText()
        {
            // Both headers are hidden first so that exactly one is active afterwards. Both
            // branches also set the two body texts.
            m_viewModel.HeaderFirstEntryText.SetActive(false);
            m_viewModel.HeaderReSubText.SetActive(false);

            // Any entry type other than FirstPurchase gets the resubscribe header and body.
            if (m_runtimeData.EntryType == RoyalSteamWindowEntryType.FirstPurchase)
            {
                m_viewModel.HeaderFirstEntryText.SetActive(true);
                m_viewModel.BodyText.gameObject.SetActive(true);
                m_viewModel.ResubBodyText.gameObject.SetActive(false);
            }
            else
            {
                m_viewModel.HeaderReSubText.SetActive(true);
                m_viewModel.BodyText.gameObject.SetActive(false);
                m_viewModel.ResubBodyText.gameObject.SetActive(true);
            }
        }

        private void InitializeRewardsText()
        {
            // If the daily count were 10 and the translation read day, the small text would read
            // 10 / day.
            string daysText = LocalizationManager.GetTranslation("common/day_text");
            var firstFreeStepReward = SubscriptionOfferConst.DAILY_CRYSTALS_COUNT;
            // Despite its name, this holds the subscribe crystal count, the same constant the
            // purchase-steam window shows after buying.
            var totalStepsCount =
                SubscriptionOfferConst.SUBSCRIBE_CRYSTALS_COUNT;

            m_viewModel.SmallCrystalRewardText.text = $"{firstFreeStepReward} / {daysText}";
            m_viewModel.BigCrystalRewardText.text = $"{totalStepsCount}";
        }

        private void InitializePurchaseButtonText()
        {
            // The price is read once, during Initialize.
            m_viewModel.PurchaseText.text = _offerController.GetOfferPriceString();
        }
    }
}
