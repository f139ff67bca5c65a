/*
 * Drives the safe main window. It reads the current profile's crystal count and the global limits,
 * then sets the progress bar, the body text, the buy button's look and state, and the Royal Club
 * bonus on the view model. SetModel must supply the view model before Initialize, which picks the
 * progress-bar variant and registers the no-ads badge. ExecutShow fills the window, and
 * ExecutClose resets session state. A purchase goes through a network test, account checks and the
 * purchase service, and pending, error and completion windows are raised through the shared event
 * holder.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.Purchasing;
using Assets.Scripts.System.Tools.RoyalClub;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Data;
using Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Model;
using I2.Loc;
using Scripts.System.Tools.NoAds.Abstraction;
using Scripts.System.Tools.NoAds.Data;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_Main_Window.Mediator
{
    public class SafeMainWindowMediator : ISafeMainWindowMediator
    {
        private readonly float ZERO_PERCENT_VALUE = 0f;
        private readonly float HUNDRED_PERCENT_VALUE = 1f;
        /// <summary>
        /// Slider width in UI units at a full safe; the fill width is this times the crystal
        /// fraction.
        /// </summary>
        private readonly float REGULAR_PROGRESS_BAR_WIDTH = 342f;
        private readonly float IPAD_WINDOW_ASPECT = 518f;
        private readonly float NORMAL_WINDOW_ASPECT = 388f;

        private readonly float DRAGON_FULLSAFE_TOP_OFFSET = 80f;
        private readonly float DRAGON_FULLSAFE_BOTTOM_OFFSET = 10f;
        private readonly float DRAGON_REGULAR_TOP_OFFSET = 60f;
        private readonly float DRAGON_REGULAR_BOTTOM_OFFSET = 30f;

        private ISafeMainWindowViewModel m_viewModel;
        private SafeMainWindowDataModel m_datamodel;

        /// <summary>
        /// Set by the first ExecutShow and cleared in ExecutClose, so further show calls while open
        /// do nothing.
        /// </summary>
        private bool m_isWindowShowed;
        /// <summary>
        /// The product InvokeTransaction buys; nothing in this class reassigns it.
        /// </summary>
        private ProductID m_currentProductId = ProductID.StrongBox;
        private readonly RoyalClubController m_royalClubController;
        private readonly INoAdsService m_noAdsService;
        /// <summary>
        /// Chosen by SetUpCurrentProgressView during Initialize; the progress-bar methods below all
        /// read it, so they need Initialize to have run first.
        /// </summary>
        private SafeProgressBarData m_currentProgressBarData;

        /// <summary>
        /// Each text property looks up its key on every read, joining the common path with a key
        /// from GlobalConst, so the text follows the current language.
        /// </summary>
        private string m_safeNotReadyLocalizationText => LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH + Singleton<ApplicationContainer>.Instance.GlobalConst.SAFE_NOT_READY_BODY_LOCALIZATION);
        private string m_safeReadyLocalizationText => LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH + Singleton<ApplicationContainer>.Instance.GlobalConst.SAFE_READY_BODY_LOCALIZATION);
        private string m_safeFullLocalizationText => LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH + Singleton<ApplicationContainer>.Instance.GlobalConst.SAFE_FULL_BODY_LOCALIZATION);
        private string m_disconnectedHeaderLocalizationText => LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH + Singleton<ApplicationContainer>.Instance.GlobalConst.DISCONECTED_ACCOUNT_HEADER_LOCALIZATION);
        private string m_disconnectedMessageLocalizationText => LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH + Singleton<ApplicationContainer>.Instance.GlobalConst.DISCONECTED_ACCOUNT_MESSAGE_LOCALIZATION);
        private string m_confirmButtonLocalizationText => LocalizationManager.GetTranslation(Singleton<ApplicationContainer>.Instance.GlobalConst.COMMON_LOCALIZATION_PATH + Singleton<ApplicationContainer>.Instance.GlobalConst.CONFIRM_BUTTON_TEXT_LOCALIZATION);

        public SafeMainWindowMediator(SafeMainWindowDataModel safeMainWindowDataModel, RoyalClubController royalClubController, INoAdsService noAdsService)
        {
            m_datamodel = safeMainWindowDataModel;
            m_royalClubController = royalClubController;
            m_noAdsService = noAdsService;
        }

        /// <summary>
        /// Needs SetModel first, since both steps read m_viewModel.
        /// </summary>
        public void Initialize()
        {
            SetUpCurrentProgressView();
            m_noAdsService.RegisterNewNoAdsElement(new NoAdsDataPayload(ProductID.StrongBox, m_viewModel.NoAdsBadge));
        }

        public void ExecutShow()
        {
            if(m_isWindowShowed == true)
            {
                return;
            }
            m_isWindowShowed = true;
            // Marks a pop-up as showing for the session; ExecutClose clears the flag.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.IsShowPopUpWindow = true;
            // Each step reads the profile and config afresh, so every show reflects current data.
            CheckFirstTimeOpenedOffer();
            InitProgressBar();
            SetBodyTextLocalization();
            SetBuyButtonTextLocalization();
            SetBuyButtonMaterials();
            SetUpRoyalClubBonuses();
            m_noAdsService.HandleUpdate();
        }

        public void SetModel(IViewModel viewModel)
        {
            // Given a view model of another type, the as-cast leaves m_viewModel null.
            m_viewModel = viewModel as ISafeMainWindowViewModel;
        }

        public void OnHelpButtonClicked()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSafeHelpWindow();
        }

        /// <summary>
        /// Shows a pending window, then acts in the TestNetwork callback. With internet and a
        /// PlayFab login, a Google-authorised session goes on to the purchase and any other session
        /// gets a disconnected-account dialog. Without a connection, the no-connection window opens
        /// with this method as its retry action. Each failing branch closes the pending window
        /// itself.
        /// </summary>
        public void OnBuyButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowPendingWindow();
            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
            {
                if (Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable() && Singleton<ApplicationContainer>.Instance.DataBaseHolder.PlayFabService.IsPlayfabLoggedIn == true)
                {
                    if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.IsAutorisateInGoogle == true)
                    {
                        InvokeTransaction();
                    }
                    else
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                        var header = m_disconnectedHeaderLocalizationText;
                        var message = m_disconnectedMessageLocalizationText;
                        Singleton<ApplicationContainer>.Instance.UIController.ShowMessageDialog(message, header, m_confirmButtonLocalizationText);
                    }
                }
                else
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.ClosePendingWindow();
                    Singleton<ApplicationContainer>.Instance.EventHolder.ShowNoConnectionWindow(OnBuyButtonClick);
                }
            });
        }

        public void OnCloseButtonClick()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        public void OnFirstTimeOpenButtonClick()
        {
            // The help window gets a callback that fires OnClosedOrTriggered; ExecutClose does not
            // fire it on the first-time path, so it runs from here instead.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSafeHelpWindow(() => 
            {
                m_datamodel.OnClosedOrTriggered?.Invoke();
            });
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
        }

        public void ExecutClose()
        {
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.IsShowPopUpWindow = false;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMapActive();
            // On the first-time path this returns before firing OnClosedOrTriggered and before
            // clearing m_isWindowShowed.
            if (m_datamodel.IsOpenedFirstTime == true)
            {
                return;
            }
            m_datamodel.OnClosedOrTriggered?.Invoke();
            m_isWindowShowed = false;
        }

        public void ExecuteDispose()
        {
            // Disposes the no-ads service passed in at construction.
            m_noAdsService.Dispose();
        }

        private void SetUpCurrentProgressView()
        {
            bool isAlternative = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.AlternativeSafeViewEnabled;

            // Hides every variant first, so only the one picked below ends up visible.
            foreach (SafeProgressBarData data in m_viewModel.ProgressBarsData)
            {
                data.HolderObject.SetActive(false);
            }

            if(isAlternative == true)
            {
                // Find returns null when the list has no entry of the wanted type, and the
                // SetActive call below then throws.
                m_currentProgressBarData = m_viewModel.ProgressBarsData.Find(it => it.ProgressType == SafeProgressBarType.Alternative);
            }
            else
            {
                m_currentProgressBarData = m_viewModel.ProgressBarsData.Find(it => it.ProgressType == SafeProgressBarType.Regular);
            }

            m_currentProgressBarData.HolderObject.SetActive(true);
        }

        /// <summary>
        /// Non-empty state shows the slider and both edge images. For example, a fraction of 0.5
        /// gives a width of 342 * 0.5 = 171, and the current height is kept.
        /// </summary>
        private void SetSafeFillProgressState(float currentPercentValue)
        {
            SetProgressbarActivity(true);
            m_currentProgressBarData.ProgressBarSliderRect.gameObject.SetActive(true);
            m_currentProgressBarData.LeftBarEdgeImage.SetActive(true);
            m_currentProgressBarData.RightBarEdgeImage.SetActive(true);

            m_currentProgressBarData.ProgressBarSliderRect.sizeDelta = new Vector2(REGULAR_PROGRESS_BAR_WIDTH * currentPercentValue, m_currentProgressBarData.ProgressBarSliderRect.sizeDelta.y);
        }

        /// <summary>
        /// Used when the fraction is zero or below: the width becomes 342 times that fraction,
        /// which is 0 for an empty safe, and the edge images are hidden.
        /// </summary>
        private void SetEmptySafeState(float currentPercentValue)
        {
            SetProgressbarActivity(true);
            m_currentProgressBarData.ProgressBarSliderRect.sizeDelta = new Vector2(REGULAR_PROGRESS_BAR_WIDTH * currentPercentValue, m_currentProgressBarData.ProgressBarSliderRect.sizeDelta.y);

            m_currentProgressBarData.LeftBarEdgeImage.SetActive(false);
            m_currentProgressBarData.RightBarEdgeImage.SetActive(false);
        }

        private void InitProgressBar()
        {
            SetProgressBarValue();
            SetProgressBarText();
        }

        private void SetProgressbarActivity(bool isActive)
        {
            m_viewModel.ProgressBarHolder.SetActive(isActive);
        }
       
        private void SetProgressBarValue()
        {
            // Fraction of the maximum held, e.g. 15 of 60 crystals gives 0.25; the float casts
            // make this a fractional division.
            var currentPercentValue = (float)Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount /
            (float)Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS;

            if (currentPercentValue <= ZERO_PERCENT_VALUE)
            {
                SetEmptySafeState(currentPercentValue);
            }
            else
            {
                SetSafeFillProgressState(currentPercentValue);
            }
        }

        private void SetProgressBarText()
        {
            m_viewModel.MaxCrystalProgressText.text = $"{Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_COUNT_IN_SAFE}";
            m_viewModel.NeededCrystalProgressText.text = $"{Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_FOR_SALE}";
            m_viewModel.MaxCrystalProgressText.text = $"{Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS}";
            m_viewModel.CurrentCrystalsText.text = $"{Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount}";
            // The current-count badge shows only when the profile holds at least one crystal.
            m_viewModel.CurrentCrystalsCounter.SetActive(Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount > 0);
        }

        /// <summary>
        /// Picks one of three texts, tested in order. Below the sale minimum gives the not-ready
        /// text formatted with the maximum; at or above the maximum gives the full text; otherwise
        /// the ready text. For example, with a minimum of 10 and a maximum of 60, 5 crystals is not
        /// ready, 60 is full and 30 is ready.
        /// </summary>
        private void SetBodyTextLocalization()
        {
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount < Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_FOR_SALE)
            {
                m_viewModel.MainBodyText.text = string.Format(m_safeNotReadyLocalizationText, Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS);
                return;
            }
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount >= Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS)
            {
                m_viewModel.MainBodyText.text = m_safeFullLocalizationText;
                return;
            }
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount >= Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_FOR_SALE)
            {
                m_viewModel.MainBodyText.text = m_safeReadyLocalizationText;
                return;
            }
        }

        private void SetBuyButtonTextLocalization()
        {
            // Price and currency both come from the purchase service for the StrongBox product.
            string price = Singleton<ApplicationContainer>.Instance.PurchaseService.GetPrice(ProductID.StrongBox).ToString();
            string currency = Singleton<ApplicationContainer>.Instance.PurchaseService.GetCurrency(ProductID.StrongBox);

            m_viewModel.SafePriceText.text = price;
            m_viewModel.SafeCurrencyText.text = currency;
        }

        /// <summary>
        /// At or above the sale minimum the button is enabled, and a network check that finishes
        /// later disables it if offline. Below the minimum it is disabled and the check is skipped.
        /// </summary>
        private void SetBuyButtonMaterials()
        {
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount >= Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_FOR_SALE)
            {
                SetElementsEnabled();
            }
            else
            {
                SetElementsDisabled();
                return;
            }
            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() => 
            {
                // The callback can run after the window has closed or been destroyed, so it stops
                // unless the view model and an active, enabled window are still there.
                if (m_viewModel == null || m_viewModel.ThisWindow == null || m_viewModel.ThisWindow.isActiveAndEnabled == false)
                {
                    return;
                }
                if (!Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable())
                {
                    SetElementsDisabled();
                }
            });
        }

        private void SetElementsEnabled()
        {
            // A null material returns the image to its default look.
            m_viewModel.BuyButtonImage.material = null;
            m_viewModel.SafePriceText.fontMaterial = m_viewModel.GreenTextMaterial;
            m_viewModel.SafeCurrencyText.fontMaterial = m_viewModel.GreenTextMaterial;
            m_viewModel.BuyButton.interactable = true;
        }

        private void SetElementsDisabled()
        {
            // Grey button material, grey text and no interaction mark the safe as not purchasable.
            m_viewModel.BuyButtonImage.material = m_viewModel.BwButtonMaterial;
            m_viewModel.SafePriceText.fontMaterial = m_viewModel.GrayTextMaterial;
            m_viewModel.SafeCurrencyText.fontMaterial = m_viewModel.GrayTextMaterial;
            m_viewModel.BuyButton.interactable = false;
        }

        private void CheckFirstTimeOpenedOffer()
        {
            // Resets the close button and hides the first-time button first, so a reopened window
            // starts from the normal state.
            m_viewModel.CloseButtonImage.material = null;
            m_viewModel.FirstTimeOpenButton.gameObject.SetActive(false);
            if (m_datamodel.IsOpenedFirstTime == false)
            {
                return;
            }
            // On a first opening, shows the first-time button and greys the close button.
            m_viewModel.FirstTimeOpenButton.gameObject.SetActive(true);
            m_viewModel.CloseButtonImage.material = m_viewModel.BwButtonMaterial;
        }

        private void InvokeTransaction()
        {
            // The window closes before the purchase starts.
            OnCloseButtonClick();
            Singleton<ApplicationContainer>.Instance.PurchaseService.BuyProductID(m_currentProductId, () =>
            {
                // The callback given to BuyProductID opens the safe-complete window.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowSafeCompleteWindow();
            });
        }

        private void SetUpRoyalClubBonuses()
        {
            // Without a Royal Club purchase or subscription, the badge and bonus text are hidden
            // and nothing else is set.
            if (m_royalClubController.IsOfferPurchasedOrSubscribed() == false)
            {
                m_viewModel.BonusBadge.SetActive(false);
                m_viewModel.BonusCrystalsText.gameObject.SetActive(false);
                return;
            }

            // The bonus is the configured percentage of the current crystals, e.g. 45 crystals at
            // 20 percent gives 45 * 20 / 100 = 9.
            var bonusCrystalValue =
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount *
                Singleton<ApplicationContainer>.Instance.GlobalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT / 100;
            m_viewModel.BonusCrystalsText.text = bonusCrystalValue.ToString();
            // The percent text always carries a leading plus sign, e.g. "+20%".
            m_viewModel.BonusPercentText.text = $"+{Singleton<ApplicationContainer>.Instance.GlobalConst.ROYAL_CLUB_STRONGBOX_RATE_PERCENT}%";
        }
    }
}
