/*
 * Drives a window that shows one personal offer. SetModel must come first, because every later
 * step reads the view model. SetUpWindowView starts a countdown bar that closes the window when it
 * runs out and registers a no-ads badge. DisplayWindowContent fills the discount, price and reward
 * lists and creates the offer plate. A buy click checks the network, login and Google sign-in,
 * then starts a purchase whose completion fires the purchase event, closes the offer and queues
 * the reward display. Closing clears the runtime offer model, so later reads of the offer need a
 * new model in place.
 */
using Assets.Scripts.DataTools.PersonalOffer;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.PersonalOffer;
using Assets.Scripts.System.DataBase.Models.Rewards;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.PersonalOfferWindow.RuntimeData;
using Assets.Scripts.UI.Window.PersonalOfferWindow.ViewModel;
using DG.Tweening;
using Scripts.System.Tools.NoAds.Abstraction;
using Scripts.System.Tools.NoAds.Data;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.PersonalOfferWindow.Mediator
{
    public class OrdinarySpecialOfferMediator : IOrdinarySpecialOfferMediator
    {
        /// <summary>
        /// Width of the progress bar when the whole cooldown remains. The bar then shrinks toward a
        /// width of 1.
        /// </summary>
        private const float MAX_PROGRESS_VALUE = 634;

        /// <summary>
        /// Used together with COMMA_CHAR so a comma in the formatted price appears as a dot.
        /// </summary>
        private const char DOT_CHAR = '.';
        private const char COMMA_CHAR = ',';

        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly OrdinarySpecialOfferRuntimeData m_runtimeData;
        private readonly INoAdsService m_noAdsService;

        private IOrdinarySpecialOfferViewModel m_viewModel;

        /// <summary>
        /// The two show lists leave out crystal rewards, while the two purchase lists hold every
        /// reward. Each sprite list has the same order as its count list.
        /// </summary>
        private List<Sprite> m_rewardShowSprites = new List<Sprite>();
        private List<string> m_rewardShowCount = new List<string>();
        private List<Sprite> m_rewardPurchaseSprites = new List<Sprite>();
        private List<int> m_rewardPurchaseCount = new List<int>();

        private OrdinaryOfferElement m_currentOfferElement;

        /// <summary>
        /// Crystal amount handed to the offer plate. If there are several crystal rewards, the last
        /// one wins, and the value is not reset when an offer has none.
        /// </summary>
        private int m_currentCrystalCount;
        private Action m_onPurchaseItem;
        private PurchaseItemsHandler m_purchaseItemsHandler = new PurchaseItemsHandler();

        /// <summary>
        /// The threshold whose colours the bar has last been given. It starts at 0 and keeps the
        /// sprites from being reassigned on every tick.
        /// </summary>
        private int m_currentOfferMilestone;

        public OrdinarySpecialOfferMediator(
            EventHolder eventHolder,
            GlobalConst globalConst,
            DataBaseHolder dataBaseHolder,
            OrdinarySpecialOfferRuntimeData runtimeData,
            INoAdsService noAdsService)
        {
            m_eventHolder = eventHolder;
            m_globalConst = globalConst;
            m_dataBaseHolder = dataBaseHolder;
            m_runtimeData = runtimeData;
            m_noAdsService = noAdsService;
        }

        public void SetModel(IViewModel viewModel)
        {
            // If the model does not implement the offer view-model interface, the field becomes
            // null.
            m_viewModel = viewModel as IOrdinarySpecialOfferViewModel;
        }

        public void SetUpWindowView()
        {
            SetOfferProgressBarAnimation();

            // This reads the runtime offer's ProductID, so it must run before a close clears
            // OfferModel.
            m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(m_runtimeData.OfferModel.ProductID,
                m_viewModel.NoAdsBadge));
        }

        /// <summary>
        /// ConvertCurrentRewards must run before InitializeCurrentOfferElement, because the plate
        /// is built from the show lists and crystal count that it fills.
        /// </summary>
        public void DisplayWindowContent()
        {
            SetCurrentDiscountLabel();
            LocalizeBuyButton();
            ConvertCurrentRewards();
            InitializePurchaseData();
            InitializeCurrentOfferElement();
            m_noAdsService.HandleUpdate();
        }

        public void OnBuyButtonClick()
        {
            // The pending window stays open during the network test, and each failure branch
            // closes it before showing its own dialog.
            m_eventHolder.ShowPendingWindow();
            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
            {
                if (Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable() &&
                    m_dataBaseHolder.PlayFabService.IsPlayfabLoggedIn)
                {
                    // The purchase starts only if the network is available, PlayFab is logged in
                    // and the Google sign-in flag is set. Otherwise the user gets a localized
                    // dialog, with each key built from the common localization path.
                    if (m_dataBaseHolder.SessionData.IsAutorisateInGoogle)
                        InvokeTransaction();
                    else
                    {
                        m_eventHolder.ClosePendingWindow();
                        
                        var header = I2.Loc.LocalizationManager.GetTranslation(m_globalConst.COMMON_LOCALIZATION_PATH +
                            m_globalConst.DISCONECTED_ACCOUNT_HEADER_LOCALIZATION);
                        var message = I2.Loc.LocalizationManager.GetTranslation(m_globalConst.COMMON_LOCALIZATION_PATH +
                            m_globalConst.DISCONECTED_ACCOUNT_MESSAGE_LOCALIZATION);
                        var button = I2.Loc.LocalizationManager.GetTranslation(m_globalConst.COMMON_LOCALIZATION_PATH +
                            m_globalConst.CONFIRM_BUTTON_TEXT_LOCALIZATION);

                        Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(message, header, button);
                    }
                }
                else
                {
                    m_eventHolder.ClosePendingWindow();
                    // Passing this method as the retry callback lets the no-connection window run
                    // the whole check again.
                    m_eventHolder.ShowNoConnectionWindow(OnBuyButtonClick);
                }
            });
        }

        /// <summary>
        /// Marks the map active, reports the window as closed, then clears the offer before the
        /// runtime close callback runs.
        /// </summary>
        public void OnCloseButtonClick()
        {
            m_eventHolder.OnMapActive();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            CloseOffer();

            m_runtimeData.OnWindowCloseAction?.Invoke();
        }

        public void SetTimeLine(TimeSpan timeSpan)
        {
            // Below 0.1 s the window is closed, but execution continues, so the text and colours
            // are still updated for that last tick.
            if (timeSpan.TotalSeconds < 0.1f)
            {
                OnCloseButtonClick();
            }

            // The seconds are truncated to whole numbers, so 59.9 s is formatted as 59.
            m_viewModel.TimeCountText.text = ((int)timeSpan.TotalSeconds).FmtInterval();
            UpdateProgressColour(timeSpan);
        }

        public void OnButtonClickSound()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.OnButtonClickSound();
        }

        /// <summary>
        /// New lists are created each time so the rewards of an offer shown earlier do not pile up.
        /// For example, rewards [Crystal 100, Gem 3] give show sprites [Gem] with counts ["3"],
        /// purchase counts [100, 3] and a crystal count of 100.
        /// </summary>
        private void ConvertCurrentRewards()
        {
            m_rewardPurchaseSprites = new List<Sprite>();
            m_rewardPurchaseCount = new List<int>();
            m_rewardShowSprites = new List<Sprite>();
            m_rewardShowCount = new List<string>();

            foreach (var rewardData in m_runtimeData.OfferModel.RewardsList)
            {
                if (rewardData.Type == PersonalOfferElementType.Crystal)
                {
                    m_currentCrystalCount = rewardData.Count;
                    
                    m_rewardPurchaseSprites.Add(Singleton<ApplicationContainer>.Instance.Utility.SpriteGetter
                        .GetRewardSprite(rewardData.Type));
                    m_rewardPurchaseCount.Add(rewardData.Count);
                }
                else
                {
                    m_rewardShowSprites.Add(Singleton<ApplicationContainer>.Instance.Utility.SpriteGetter
                        .GetRewardSprite(rewardData.Type));
                    m_rewardShowCount.Add(rewardData.Count.ToString());
                    m_rewardPurchaseSprites.Add(Singleton<ApplicationContainer>.Instance.Utility.SpriteGetter
                        .GetRewardSprite(rewardData.Type));
                    m_rewardPurchaseCount.Add(rewardData.Count);
                }
            }
        }

        private void InitializeCurrentOfferElement()
        {
            // The plate is created as a child of OfferHolder. Its reference is kept so CloseOffer
            // can close it later.
            var offerElement = UnityEngine.Object.Instantiate(m_viewModel.OfferPlatePrefab, m_viewModel.OfferHolder);
            offerElement.Initialize(m_rewardShowSprites, m_rewardShowCount, m_currentCrystalCount);
            m_currentOfferElement = offerElement;
        }

        private void SetCurrentDiscountLabel()
        {
            // A discount of 30 is shown as "-30%".
            m_viewModel.DiscountLabelText.text = $"-{m_runtimeData.OfferModel.PriceData.Discount}%";
        }

        private void LocalizeBuyButton()
        {
            var purchasePrice = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_runtimeData
                .OfferModel
                .ProductID);
            // Any comma in the formatted price becomes a dot, so "4,99" is shown as "4.99".
            var priceString = $"{purchasePrice}".Replace(COMMA_CHAR, DOT_CHAR);

            m_viewModel.ButtonPriceText.text = priceString;
            m_viewModel.ButtonCurrencyText.text = Singleton<ApplicationContainer>.Instance.PurchaseService
                .GetCurrency(m_runtimeData.OfferModel.ProductID);
        }

        private void InitializePurchaseData()
        {
            var offer = m_runtimeData.OfferModel;
            // The lambda uses the local copy of the offer, so it still works after CloseOffer sets
            // the runtime OfferModel to null. SetPurchaseData can return null, and in that case
            // nothing is invoked.
            m_onPurchaseItem = () =>
            {
                var initData = m_purchaseItemsHandler.SetPurchaseData(offer);
                initData?.Invoke();
            };
            // Adding the runtime close callback makes it run after the purchase data is applied.
            // If that callback is null, the delegate stays as it is.
            m_onPurchaseItem += m_runtimeData.OnWindowCloseAction;
        }

        private void InvokeTransaction()
        {
            // The last four arguments match the parameters of OnFinishTransaction, the completion
            // callback passed with them.
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(
                m_runtimeData.OfferModel.ProductID,
                OnFinishTransaction,
                m_runtimeData.OfferModel,
                m_rewardPurchaseSprites,
                m_rewardPurchaseCount,
                m_onPurchaseItem);
        }

        private void OnFinishTransaction(
            OfferModel model,
            List<Sprite> rewardedSprites,
            List<int> rewardPurchaseCount,
            Action onPurchase)
        {
            // The purchase action is not passed here, so its optional parameter in
            // ApplyRewardsAfterPurchase stays null. The action goes to the reward display instead.
            ApplyRewardsAfterPurchase(model);
            DisplayRewards(rewardedSprites, rewardPurchaseCount, onPurchase);
        }

        private static void DisplayRewards(
            List<Sprite> rewardedSprites,
            List<int> rewardPurchaseCount,
            Action onPurchase)
        {
            // Sprites and counts are matched by index, so the count list must be at least as long
            // as the sprite list.
            for (int i = 0; i < rewardedSprites.Count; i++)
            {
                var itemData = new ItemRewardModel(rewardedSprites[i], rewardPurchaseCount[i].ToString());
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewReward(itemData);
            }

            Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Purchased,
                onPurchase);
        }

        private void ApplyRewardsAfterPurchase(OfferModel model, Action onPurchase = null)
        {
            onPurchase?.Invoke();

            m_eventHolder.OnPersonalOfferPurchase(model);

            if (this != null)
                OnClose();
        }

        private void OnClose()
        {
            m_eventHolder.OnMapActive();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            CloseOffer();
        }

        private void CloseOffer()
        {
            // After this point any code that reads OfferModel.ProductID needs a new offer model
            // set first.
            m_runtimeData.OfferModel = null;

            // Unity's overloaded equality also treats a destroyed plate as null, and the plate is
            // null when content was never displayed.
            if (m_currentOfferElement != null)
            {
                m_currentOfferElement.CloseOffer();
            }
        }

        /// <summary>
        /// The cooldown is read as whole minutes and the elapsed time as float seconds. For
        /// example, a 60-minute cooldown with 1800 s already passed leaves 1800 s, a ratio of 0.5
        /// and a starting width of 317.
        /// </summary>
        public void SetOfferProgressBarAnimation()
        {
            var fullCoolDown =
                TimeSpan.FromMinutes(m_dataBaseHolder.GameState.GetStateIntValue(
                    m_globalConst.PERSONAL_OFFER_LAST_COOLDOWN_ACTION, 0));

            var alreadyPassed =
                TimeSpan.FromSeconds(m_dataBaseHolder.GameState.GetStateFloatValue(
                    m_globalConst.PERSONAL_OFFER_SUM_ACTION_TIME, 0));

            var remainingTime = fullCoolDown - alreadyPassed;

            var progressRatio = (float)remainingTime.TotalSeconds / (float)fullCoolDown.TotalSeconds;
            
            m_viewModel.ProgressRect.sizeDelta = new Vector2(
                MAX_PROGRESS_VALUE * progressRatio,
                m_viewModel.ProgressRect.sizeDelta.y);

            m_viewModel.TimeFinishLineSpecial.enabled = true;

            var targetProgress =
                new Vector2(1, m_viewModel.ProgressRect.sizeDelta.y);

            // The bar shrinks to width 1 over the remaining seconds and then closes the window.
            // SetRecyclable lets DOTween reuse the tween instance.
            m_viewModel.ProgressRect.DOSizeDelta(targetProgress, (float)remainingTime.TotalSeconds)
                .SetRecyclable()
                .OnComplete(() => OnCloseButtonClick());

            UpdateProgressColour(remainingTime);
            // SetTimeLine calls UpdateProgressColour again, and the milestone check makes that
            // second call do nothing.
            SetTimeLine(remainingTime);
        }

        public void DisposeWindow()
        {
            m_noAdsService.Dispose();
        }

        private void UpdateProgressColour(TimeSpan timeSpan)
        {
            // Thresholds are in minutes, and debug mode uses separate values. With s1 = 10 and s2
            // = 5, 7 minutes left switches to orange and sets the milestone to 10, while 3 minutes
            // left switches to red and sets it to 5. Above 10 minutes, or at exactly 5, nothing
            // changes.
            var s1 = Singleton<ApplicationContainer>.Instance.IsDebugMode
                ? m_globalConst.OFFERS_REPEAT_TIME_1_DEBUG
                : m_globalConst.OFFERS_REPEAT_TIME_1;

            var s2 = Singleton<ApplicationContainer>.Instance.IsDebugMode
                ? m_globalConst.OFFERS_REPEAT_TIME_2_DEBUG
                : m_globalConst.OFFERS_REPEAT_TIME_2;

            if (timeSpan.TotalMinutes < s1 && timeSpan.TotalMinutes > s2 && m_currentOfferMilestone != s1)
            {
                m_viewModel.TimeLineSpecial.sprite = m_viewModel.TimeOrangeLineSpecial;
                m_viewModel.TimeFinishLineSpecial.sprite = m_viewModel.TimeOrangeFinishLineSpecial;
                m_viewModel.TimeStartLineSpecial.sprite = m_viewModel.TimeOrangeStartLineSpecial;
                m_currentOfferMilestone = s1;
                
                return;
            }

            if (timeSpan.TotalMinutes < s2 && s2 != m_currentOfferMilestone)
            {
                m_viewModel.TimeLineSpecial.sprite = m_viewModel.TimeRedLineSpecial;
                m_viewModel.TimeFinishLineSpecial.sprite = m_viewModel.TimeRedFinishLineSpecial;
                m_viewModel.TimeStartLineSpecial.sprite = m_viewModel.TimeRedStartLineSpecial;
                m_currentOfferMilestone = s2;
            }
        }
    }
}
