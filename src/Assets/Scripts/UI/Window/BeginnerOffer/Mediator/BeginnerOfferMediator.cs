/*
 * Drives the beginner offer window. It picks the normal or alternative offer from the feature
 * config, fills prices, discount, crystal count and seven booster slots, and animates a countdown
 * bar that closes the window when it runs out. A purchase first passes a network and login check;
 * on success the mediator records game state, shows rewards and closes. Calls run in order:
 * SetModel, then InitializeWindowContent, which runs SetupOfferType first because every later step
 * reads m_isAlternativeOffer and m_productId. UpdateWindow and DisposeWindow forward to the no-ads
 * service.
 */
using System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.UI.Window.BeginnerOffer.RuntimeData;
using Assets.Scripts.UI.Window.BeginnerOffer.ViewModel;
using DG.Tweening;
using I2.Loc;
using Scripts.System.Tools.NoAds.Abstraction;
using Scripts.System.Tools.NoAds.Data;
using TMPro;
using UnityEngine;

namespace Assets.Scripts.UI.Window.BeginnerOffer.Mediator
{
    public class BeginnerOfferMediator : IBeginnerOfferMediator
    {
        #region private fields

        private readonly GlobalConst m_globalConst;
        private readonly EventHolder m_eventHolder;
        private readonly BeginnerOfferRuntimeData m_runtimeData;
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly INoAdsService m_noAdsService;
        private IBeginnerOfferViewModel m_viewModel;
        /// <summary>
        /// Set only by a successful purchase. It stops OnCloseWindowButtonClick from running the
        /// close callback again, because the purchase path hands that callback to the reward
        /// display instead.
        /// </summary>
        private bool m_isRewardPurchased;
        /// <summary>
        /// Last milestone whose sprites were applied, starting at 0. It lets UpdateProgressColour
        /// swap sprites once per band instead of on every call.
        /// </summary>
        private int m_currentOfferMilestone;
        private bool m_isAlternativeOffer;
        /// <summary>
        /// Shop reward type registered after a purchase; it is the same for both offer variants.
        /// </summary>
        private ShopWindowElementType m_type = ShopWindowElementType.CrystalExclusiveOffer_Newbie;
        /// <summary>
        /// Default product, replaced by SetupOfferType before any price or purchase call reads it.
        /// </summary>
        private ProductID m_productId = ProductID.BeginersOffer;
        #endregion

        #region constructor

        public BeginnerOfferMediator(GlobalConst globalConst,
            EventHolder eventHolder,
            BeginnerOfferRuntimeData runtimeData,
            DataBaseHolder dataBaseHolder,
            INoAdsService noAdsService)
        {
            m_globalConst = globalConst;
            m_eventHolder = eventHolder;
            m_runtimeData = runtimeData;
            m_dataBaseHolder = dataBaseHolder;
            m_noAdsService = noAdsService;
        }

        #endregion

        #region IMediator impelementation

        public void SetModel(IViewModel viewModel)
        {
            var beginnerOfferViewModel = viewModel as IBeginnerOfferViewModel;
            m_viewModel = beginnerOfferViewModel;
        }

        #endregion

        #region IBeginnerOfferMediator impelementation

        public void InitializeWindowContent()
        {
            // Order matters: the text, progress and no-ads steps all read the offer type and
            // product chosen here.
            SetupOfferType();
            InitializeOfferTextComponents();
            SetOfferProgressBarAnimation();
            // Registers the badge with the product chosen above, which is why this runs after
            // SetupOfferType.
            m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(m_productId, m_viewModel.NoAdsBadge));
        }

        public void UpdateWindow()
        {
            m_noAdsService.HandleUpdate();
        }

        public void DisposeWindow()
        {
            m_noAdsService.Dispose();
        }

        private void SetupOfferType()
        {
            m_isAlternativeOffer = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config
                .IsBeginnerOfferAlternativeEnabled;

            // An enabled alternative selects BeginersOfferNew; otherwise the original
            // BeginersOffer product stays.
            m_productId = m_isAlternativeOffer == true ? ProductID.BeginersOfferNew : ProductID.BeginersOffer;
        }


        public void SetTimeLine(TimeSpan timeSpan)
        {
            // The cast truncates, so 59.9 seconds are formatted as 59; the same span also drives
            // the bar colour.
            m_viewModel.TimeCountText.text = Fmt.FmtInterval((int)timeSpan.TotalSeconds, false, true);
            UpdateProgressColour(timeSpan);
        }

        public void OnPurchaseOfferButtonClick()
        {
            // The pending window shows while the network test runs; each failure branch below
            // closes it before opening its own dialog.
            m_eventHolder.ShowPendingWindow();

            // Retry callback for the no-connection window. It re-enters this method, so a retry
            // shows the pending window and tests the network again.
            void InvokeShowNoConnection() => OnPurchaseOfferButtonClick();

            var applicationController = Singleton<ApplicationContainer>.Instance.ApplicationController;
            applicationController.TestNetwork(() =>
            {
                // Buying needs both an internet connection and a PlayFab login; missing either
                // leads to the no-connection window.
                if (applicationController.IsInternetAvailable() &&
                    m_dataBaseHolder.PlayFabService.IsPlayfabLoggedIn)
                {
                    // With a connection but no Google authorisation, the player gets the localized
                    // account-disconnected dialog and nothing is bought.
                    if (m_dataBaseHolder.SessionData.IsAutorisateInGoogle)
                    {
                        InvokeTransaction();
                    }
                    else
                    {
                        m_eventHolder.ClosePendingWindow();

                        var accountDisconnectHeaderValue =
                            LocalizationManager.GetTranslation("common/account_disconnected_header");
                        var accountDisconnectMessageValue =
                            LocalizationManager.GetTranslation("common/account_disconnected_message");

                        Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(accountDisconnectMessageValue,
                            accountDisconnectHeaderValue,
                            LocalizationManager.GetTranslation("common/confirm_button"));
                    }
                }
                else
                {
                    m_eventHolder.ClosePendingWindow();
                    m_eventHolder.ShowNoConnectionWindow(InvokeShowNoConnection);
                }
            });
        }

        public void OnCloseWindowButtonClick()
        {
            // The exclusive button panel is switched and the map reactivated on every close,
            // bought or not.
            m_eventHolder.SwitchExclusiveButtonIngamePanel();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);

            // After a purchase the close callback was already passed to DisplayRewards, so it is
            // skipped here.
            if (m_isRewardPurchased == false)
            {
                m_runtimeData.OnWindowCloseAction?.Invoke();
            }

            m_eventHolder.OnMapActive();
        }

        #endregion

        #region private API

        /// <summary>
        /// Intitalize all text components using true values from <see cref="ProductID"/>
        /// </summary>
        private void InitializeOfferTextComponents()
        {
            // Each value has a normal and an alternative constant, chosen by the flag that
            // SetupOfferType set.
            var discount = m_isAlternativeOffer == true 
                                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_DISCOUNT
                                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_DISCOUNT;
            
            var balance = m_isAlternativeOffer == true
                    ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_CRYSTAL_COUNT
                    : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_CRYSTAL_COUNT;
            
            var cost = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(m_productId);
            // Back-computes the undiscounted price from the store price: a cost of 4.99 at 50% off
            // gives 4.99 * 100 / 50 = 9.98. The discount must stay below 100 so the divisor is
            // positive.
            var fullCost = Math.Round(cost * 100 / (100 - discount), 2);
            var currency = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(m_productId);

            // Texts are plain concatenations, for example -50%, and 9.98 followed by the currency
            // string the purchase service returns.
            m_viewModel.OfferDiscountText.text = $"-{discount}%";
            m_viewModel.OfferFullPriceText.text = $"{fullCost} {currency}";
            m_viewModel.NewOfferPriceText.text = $"{cost} {currency}";
            m_viewModel.CrystalCountText.text = $"{balance}";

            SetUpOfferView();
        }

        private void SetUpOfferView()
        {
            // Fills the seven booster slots, indices 0 to 6. Each slot gets an icon name from the
            // booster sprite atlas and the count for the current offer variant.
            var offerImageName = Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_HINT_NAME;
            var offerValue = m_isAlternativeOffer == true
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_HINT_COUNT
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_HINT_COUNT;
            SetUpModel(0, offerImageName, offerValue);

            offerImageName = Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_TIMEFREEZE_NAME;
            offerValue = m_isAlternativeOffer == true
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_FREEZE_COUNT
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_FREEZE_COUNT;
            SetUpModel(1, offerImageName, offerValue);

            offerImageName = Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_LINEHINT_NAME;
            offerValue = m_isAlternativeOffer == true
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_LINEHINT_COUNT
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_LINEHINT_COUNT;
            SetUpModel(2, offerImageName, offerValue);

            offerImageName = Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_DOUBLE_SCORE_NAME;
            offerValue = m_isAlternativeOffer == true
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_DOUBLE_SCORE_COUNT
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_DOUBLE_SCORE_COUNT;
            SetUpModel(3, offerImageName, offerValue);

            offerImageName = Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_ADD_TIME_NAME;
            offerValue = m_isAlternativeOffer == true
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_ADDTIME_COUNT
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ADDTIME_COUNT;
            SetUpModel(4, offerImageName, offerValue);

            offerImageName = Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_MAGNET_NAME;
            offerValue = m_isAlternativeOffer == true
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_MAGNET_COUNT
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_MAGNET_COUNT;
            SetUpModel(5, offerImageName, offerValue);

            offerImageName = Singleton<ApplicationContainer>.Instance.GlobalConst.ICON_WILDCARD_NAME;
            offerValue = m_isAlternativeOffer == true
                ? Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_ALTERNATIVE_WILD_COUNT
                : Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_WILD_COUNT;
            SetUpModel(6, offerImageName, offerValue);
        }

        private void SetUpModel(int modelIndex, string offerImageName, int offerCount)
        {
            // OfferModels needs at least seven entries, since indexing past its end throws; a null
            // entry is skipped and its slot is left as it is.
            var offerModel = m_viewModel.OfferModels[modelIndex];
            if (offerModel == null)
            {
                return;
            }

            offerModel.OfferImage.sprite =
                Singleton<ApplicationContainer>.Instance.UIController.BoosterIconsSpriteAtlas.GetSprite(offerImageName);
            offerModel.OfferText.text = offerCount.ToString();
        }

        private void InvokeTransaction()
        {
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_productId, () =>
            {
                // Set first so the OnCloseWindowButtonClick call at the end of this callback skips
                // the close action.
                m_isRewardPurchased = true;
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PurchaseBundle(m_productId);

                m_eventHolder.OnInventoryCounterChanged();

                // Stores 1 under the beginner-offer-over key and under the personal-offer
                // pre-cooldown key; the second is written just before InitPreCooldown runs.
                m_dataBaseHolder.GameState.SetState(m_globalConst.BEGINNER_OFFER_POPUP_OVER_KEY, 1);
                m_eventHolder.OnTriggerBeginnerOfferFinish();
                m_dataBaseHolder.GameState.SetState(m_globalConst.PERSONAL_OFFER_PRE_COOLDOWN_STARTED, 1);
                Singleton<ApplicationContainer>.Instance.PersonalOfferController.InitPreCooldown();
                m_eventHolder.OnMapActive();
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, false);
                // Here the close action goes to the reward display instead of being run directly.
                Singleton<ApplicationContainer>.Instance.RewardClaimHandler.DisplayRewards(
                    RewardClaimType.Purchased, 
                    m_runtimeData.OnWindowCloseAction);
                // Closes through the same path as the close button, which calls OnMapActive again
                // after the call above.
                OnCloseWindowButtonClick();
            }, false);
        }

        private void SetOfferProgressBarAnimation()
        {
            // Debug mode swaps in the debug cooldown, minimum game time and milestone constants
            // throughout this class.
            var maxCooldownValue =
                TimeSpan.FromMinutes(Singleton<ApplicationContainer>.Instance.IsDebugMode ? 
                                        m_globalConst.BEGINNER_OFFER_COOLDOWN_DEBUG :
                                        m_globalConst.BEGINNER_OFFER_COOLDOWN);
            
            // Accumulated action time and game time are read from game state in seconds,
            // defaulting to 0 when unset.
            var actionTime = TimeSpan.FromSeconds(m_dataBaseHolder.GameState.GetStateFloatValue(
                m_globalConst.BEGINNER_OFFER_SUM_ACTION_TIME, 0));
            
            var gameTime = TimeSpan.FromSeconds(Singleton<ApplicationContainer>.Instance.DataBaseHolder
                .GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.BEGINNER_OFFER_SUM_GAME_TIME, 0));
            
            var minGameTimeValue = Singleton<ApplicationContainer>.Instance.IsDebugMode ? 
                                        m_globalConst.BEGINNER_OFFER_MIN_GAME_TIME_DEBUG :
                                        m_globalConst.BEGINNER_OFFER_MIN_GAME_TIME;

            // Remaining time is the cooldown minus elapsed action time. For the alternative offer,
            // while game time is under the minimum and that shortfall is at least the remaining
            // time, the shortfall is used instead. For example, a 60 min cooldown, 30 min of
            // action, a 40 min minimum and 5 min of game time compare 30 with 35, so 35 min is
            // used.
            var totalNewOfferTime = maxCooldownValue - actionTime;
            var minGameTimeDiff = TimeSpan.FromMinutes(minGameTimeValue) - gameTime;
            var progressTime = m_isAlternativeOffer == true 
                                        && gameTime < TimeSpan.FromMinutes(minGameTimeValue) 
                                        && totalNewOfferTime <= minGameTimeDiff ?
                                            minGameTimeDiff : totalNewOfferTime;
            
            // The starting width is the remaining fraction of the cooldown times MaxProgressValue;
            // with 30 of 60 minutes left the bar starts at half width.
            var value = (float)progressTime.TotalSeconds / (float)maxCooldownValue.TotalSeconds;
            m_viewModel.ProgressRect.sizeDelta = new Vector2(m_viewModel.MaxProgressValue * value, m_viewModel.ProgressRect.sizeDelta.y);
            m_viewModel.TimeFinishLineSpecial.enabled = true;
            
            // Shrinks the bar to width 1 over exactly the remaining seconds while keeping its
            // height. When the tween completes, the close callback runs and the window closes, so
            // the tween is the offer's timeout.
            var targetValue = new Vector2(1, m_viewModel.ProgressRect.sizeDelta.y);
            m_viewModel.ProgressRect
                .DOSizeDelta(targetValue, (float)progressTime.TotalSeconds)
                .SetRecyclable(true)
                .OnComplete(() =>
                {
                    m_runtimeData.OnWindowCloseAction?.Invoke();
                    m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                });
            
            // Applies the starting colour and time text at once. SetTimeLine repeats the colour
            // check, and the milestone guard turns that second check into a no-op.
            UpdateProgressColour(progressTime);
            SetTimeLine(progressTime);
        }

        private void UpdateProgressColour(TimeSpan timeSpan)
        {
            var firstOfferMilestone = Singleton<ApplicationContainer>.Instance.IsDebugMode ?
                                            m_globalConst.OFFERS_REPEAT_TIME_1_DEBUG :
                                            m_globalConst.OFFERS_REPEAT_TIME_1;
            var secondOfferMilestone = Singleton<ApplicationContainer>.Instance.IsDebugMode ?
                                            m_globalConst.OFFERS_REPEAT_TIME_2_DEBUG :
                                            m_globalConst.OFFERS_REPEAT_TIME_2;
            
            // Orange band: strictly between the second and first milestones, in minutes. With
            // milestones 60 and 10, 30 minutes left turns orange, 5 turns red, and 90 leaves the
            // sprites unchanged.
            if (timeSpan.TotalMinutes < firstOfferMilestone && 
                timeSpan.TotalMinutes >  secondOfferMilestone && 
                m_currentOfferMilestone != firstOfferMilestone)
            {
                m_viewModel.TimeLineSpecial.sprite = m_viewModel.TimeOrangeLineSpecial;
                m_viewModel.TimeFinishLineSpecial.sprite = m_viewModel.TimeOrangeFinishLineSpecial;
                m_viewModel.TimeStartLineSpecial.sprite = m_viewModel.TimeOrangeStartLineSpecial;
                m_currentOfferMilestone = firstOfferMilestone;
                return;
            }

            // Red band: below the second milestone; the milestone check keeps the sprites from
            // being reassigned on every tick.
            if (timeSpan.TotalMinutes < secondOfferMilestone &&
                m_currentOfferMilestone != secondOfferMilestone)
            {
                m_viewModel.TimeLineSpecial.sprite = m_viewModel.TimeRedLineSpecial;
                m_viewModel.TimeFinishLineSpecial.sprite = m_viewModel.TimeRedFinishLineSpecial;
                m_viewModel.TimeStartLineSpecial.sprite = m_viewModel.TimeRedStartLineSpecial;
                m_currentOfferMilestone = secondOfferMilestone;
            }
        }

        #endregion
    }
}
