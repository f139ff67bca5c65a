/*
 * Drives a popup that offers energy or crystals, and builds its view in ConfigureWindow. It resets
 * the view, branches on the runtime data's PopupType to pick texts and buttons and wire the buy
 * button, then refreshes the energy and crystal displays. A buy closes the window first with
 * m_closingFromAd set, so WindowClose skips the close callback. OnAdClosed later either shows
 * rewards with that callback or invokes it directly, depending on m_isRewardApplied. Below-maximum
 * energy is shown by a coroutine that runs on the window's MonoBehaviour and is restarted on each
 * refresh.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.RoyalClub;
using Assets.Scripts.UI.Window.RewardPopupWindow.RuntimeData;
using Assets.Scripts.UI.Window.RewardPopupWindow.ViewModel;
using Assets.Scripts.UI.Window.ShopWindow;
using Cysharp.Threading.Tasks;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Assets.Scripts.UI.Window.RewardPopupWindow.Mediator
{
  public class RewardPopupMediator : IRewardPopupMediator, IMediator
  {
    /// <summary>
    /// Placeholder shown in timer text when no time remains.
    /// </summary>
    private const string END_TIME_TEXT = "--:--";
    /// <summary>
    /// Prefix for localization keys; for example, with ENERGY_POPUP_TITLE it forms
    /// "common/energy_popup_title".
    /// </summary>
    private const string LOCALIZATION_COMMON = "common/";
    private const string ENERGY_POPUP_TITLE = "energy_popup_title";
    private const string ENERGY_POPUP_TEXT = "energy_popup_text";
    private const string CRYSTAL_POPUP_TITLE = "crystal_popup_title";
    private const string CRYSTAL_POPUP_TEXT = "crystal_popup_text";
    private const string CRYSTAL_POPUP_FREE_TEXT = "crystals_popup_free_text";
    private const string CRYSTAL_POPUP_UNAVAILABLE = "crystal_popup_unavailable";

    private readonly EventHolder m_eventHolder;
    private readonly DataBaseHolder m_dataBaseHolder;
    private readonly RewardPopupRuntimeData m_runtimeData;
    private readonly RoyalClubController m_royalClubController;

    /// <summary>
    /// Set by SetModel; null if the given model is not an IRewardPopupViewModel.
    /// </summary>
    private IRewardPopupViewModel m_viewModel;

    // Energy
    private float m_oldEnergyCount;
    /// <summary>
    /// Handle of the running energy loop, kept so UpdateEnergyCount can stop it before starting
    /// another, so two loops never write the same text.
    /// </summary>
    private Coroutine m_energyCounterCycle;
    // Control
    private ShopWindowElementType m_type;
    /// <summary>
    /// Set true by the reward methods; WindowClose and OnAdClosed read it to choose between showing
    /// rewards and running the plain close callback.
    /// </summary>
    private bool m_isRewardApplied;
    /// <summary>
    /// Set before the window is closed for a buy, so WindowClose leaves OnCloseAction to the ad
    /// flow instead of firing it itself.
    /// </summary>
    private bool m_closingFromAd;

    public RewardPopupMediator(EventHolder eventHolder, 
      DataBaseHolder dataBaseHolder,
      RewardPopupRuntimeData runtimeData,
      RoyalClubController royalClubController)
    {
      m_eventHolder = eventHolder;
      m_dataBaseHolder = dataBaseHolder;
      m_runtimeData = runtimeData;
      m_royalClubController = royalClubController;
    }

    public void SetModel(IViewModel viewModel)
    {
      m_viewModel = viewModel as IRewardPopupViewModel;
    }

    #region Window config

    public void ConfigureWindow()
    {
      // Raised here and cleared in WindowClose.
      m_dataBaseHolder.SessionData.IsShowPopUpWindow = true;

      // Hides both branches' objects and removes every buy-button listener, so a repeated
      // ConfigureWindow does not stack buy handlers.
      ClearState();
      switch (m_runtimeData.PopupType)
      {
        case RewardPopupType.Energy:
          m_viewModel.EnergyObject.SetActive(true);
          m_viewModel.TitleText.text = LocalizationManager.GetTranslation($"{LOCALIZATION_COMMON}{ENERGY_POPUP_TITLE}");
          m_viewModel.RewardText.text = LocalizationManager.GetTranslation($"{LOCALIZATION_COMMON}{ENERGY_POPUP_TEXT}");

          m_viewModel.EnergyButton.gameObject.SetActive(true);
          // The lambda routes the click through BuyButtonClick, which disables the button before
          // starting the energy ad.
          m_viewModel.BuyButton.onClick.AddListener(() => { BuyButtonClick(BuyEnergy); });
          m_viewModel.BuyButtonPriceText.text = $"{ApplicationContainer.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.FreeEnergy]}";

          m_type = ShopWindowElementType.FreeEnergy;
          SetAdIcon(PopupType.Energy);
          break;
        case RewardPopupType.Crystal:
          m_viewModel.CrystalObject.SetActive(true);
          m_viewModel.TitleText.text = LocalizationManager.GetTranslation($"{LOCALIZATION_COMMON}{CRYSTAL_POPUP_TITLE}");
          // Check get free crystals done
          if (ApplicationContainer.Instance.FeatureConfigManager.Config.EnableFreeCrystals &&
              !m_dataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.GET_FREE_CRYSTALS_DONE))
          {
            m_viewModel.RewardText.text = LocalizationManager.GetTranslation($"{LOCALIZATION_COMMON}{CRYSTAL_POPUP_FREE_TEXT}");
            m_viewModel.GetFreeCrystalsButton.gameObject.SetActive(true);
            // In the free-crystals case the buy button is enabled only when the crystal popup is
            // available.
            m_viewModel.BuyButton.interactable = ApplicationContainer.Instance.PopupShowController.IsPopupAvailable(PopupType.Crystal);
          }
          else
          {
            // Picks the normal or the unavailable text, depending on whether the crystal popup is
            // available.
            m_viewModel.RewardText.text = ApplicationContainer.Instance.PopupShowController.IsPopupAvailable(PopupType.Crystal) ? LocalizationManager.GetTranslation($"{LOCALIZATION_COMMON}{CRYSTAL_POPUP_TEXT}") : 
              LocalizationManager.GetTranslation($"{LOCALIZATION_COMMON}{CRYSTAL_POPUP_UNAVAILABLE}");

            m_viewModel.CrystalsButton.gameObject.SetActive(true);
            // Also sets the buy button's interactable state and look from ad availability.
            UpdateCrystalAdButton();
            SetAdIcon(PopupType.Crystal);
          }

          // Both listeners are added in either case; in the non-free case the free button was
          // hidden by ClearState and stays hidden.
          m_viewModel.GetFreeCrystalsButton.onClick.AddListener(AddFreeCrystalReward);
          m_viewModel.BuyButton.onClick.AddListener(() => { BuyButtonClick(ShowCrystalAd); });
          
          m_type = ShopWindowElementType.FreeCrystal;
          break;
        default:
          // Any PopupType other than Energy or Crystal stops configuration with an exception.
          throw new ArgumentOutOfRangeException(nameof(m_runtimeData.PopupType), m_runtimeData.PopupType, null);
      }

      // Both counters are refreshed whichever popup type was configured.
      UpdateEnergyCount();
      UpdateInventory();
    }

    public void WindowClose()
    {
      m_eventHolder.OnSetupFreeCrystalButtonIngamePanel();
      m_eventHolder.OnEnergyValueChanged();
      m_eventHolder.OnInventoryCounterChanged();

      m_eventHolder.OnMapActive();
      m_dataBaseHolder.SessionData.IsShowPopUpWindow = false;
      // Example: closed by the close button with nothing claimed, both flags are false, so
      // OnCloseAction runs here. After a buy, m_closingFromAd is true, so it is skipped and
      // OnAdClosed decides instead.
      if (!m_isRewardApplied && !m_closingFromAd)
      {
        m_runtimeData.OnCloseAction?.Invoke();
      }
    }

    #endregion

    #region Handle UI

    public void BuyButtonClick(Action adPlayAction)
    {
      // Disabled before the action runs, so repeated taps cannot start a second ad flow.
      m_viewModel.BuyButton.interactable = false;
      adPlayAction.Invoke();
    }

    public void OnCloseButtonClick()
    {
      m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
    }

    public void OnEnergyButtonClick()
    {
      m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.EnergyTab);
    }
    
    public void OnCrystalButtonClick()
    {
      m_eventHolder.ShowShopWindow(ShopWindow.ShopWindow.ShopWindowTab.CrystalTab);
    }

    public void FreeCrystalTimeTick(TimeSpan span)
    {
      // Anything up to 0.1 s counts as finished. For example, 90.7 s is shown as FmtInterval(90),
      // since the cast truncates, while 0.05 s shows the placeholder and re-checks the ad button.
      if (span.TotalSeconds > 0.1)
      {
        m_viewModel.CrystalsAdTimerText.text = Fmt.FmtInterval((int) span.TotalSeconds);
      }
      else
      {
        m_viewModel.CrystalsAdTimerText.text = END_TIME_TEXT;
        UpdateCrystalAdButton();
      }
    }

    private void UpdateCrystalAdButton()
    {
      bool adAvailable = ApplicationContainer.Instance.PopupShowController.IsPopupAdAvailable(PopupType.Crystal);
      
      if (adAvailable)
      {
        // A null material restores the default look; otherwise the BwMaterial greyed look and a
        // recharge timer label are shown.
        m_viewModel.BuyButton.image.material = null;
        m_viewModel.CrystalsAdLabel.gameObject.SetActive(false);
      }
      else
      {
        m_viewModel.BuyButton.image.material = m_viewModel.BwMaterial;
        InitializeAdTimerLabel();
        m_viewModel.CrystalsAdLabel.gameObject.SetActive(true);
      }
      
      // The button is clickable exactly when a crystal ad is available.
      m_viewModel.BuyButton.interactable = adAvailable;
    }

    private void InitializeAdTimerLabel()
    {
      TimeSpan counter = ApplicationContainer.Instance.MotivationADSHolder.MotivationTriggerTimeToRecharge(MotivationTriggerType.RewardCrystals);
      // A zero or negative recharge time shows the placeholder instead of a timer.
      if (counter.TotalSeconds > 0)
      {
        m_viewModel.CrystalsAdTimerText.text = Fmt.FmtInterval((int)counter.TotalSeconds);
      }
      else
      {
        m_viewModel.CrystalsAdTimerText.text = END_TIME_TEXT;
      }
    }

    #endregion

    #region Inner

    private void ClearState()
    {
      m_viewModel.EnergyObject.SetActive(false);
      m_viewModel.CrystalObject.SetActive(false);

      m_viewModel.EnergyButton.gameObject.SetActive(false);
      m_viewModel.CrystalsButton.gameObject.SetActive(false);
      m_viewModel.GetFreeCrystalsButton.gameObject.SetActive(false);
      
      m_viewModel.BuyButton.onClick.RemoveAllListeners();
    }

    #endregion

    #region Energy popup

    private void BuyEnergy()
    {
      ShowEnergyAdAsync().Forget();
    }
    
    private async UniTask ShowEnergyAdAsync()
    {
      // The FreeEnergy crystal price is passed to ShowRewardedAD, matching the price shown on the
      // button in ConfigureWindow.
      int crystalPrice = ApplicationContainer.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.FreeEnergy];
      
      // Set before the close event so that WindowClose, when it runs, skips OnCloseAction.
      m_closingFromAd = true;
      m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);

      // Completion grants the reward; close and failure both go to OnAdClosed, which then sees
      // whether the reward was applied.
      ApplicationContainer.Instance.MotivationADSHolder.ShowRewardedAD(MotivationTriggerType.RewardEnergy, crystalPrice,
        AdPlacementType.PopupEnergy,
        onComplete: AddEnergyReward,
        onStart: () =>
        {
          ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("offer energy adv", "reward x2 energy",
            "started");
        }, 
        onClose: OnAdClosed,
        onFail: OnAdClosed);
    }

    private void AddEnergyReward()
    {
      ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("offer energy adv", "reward x2 energy", "finished");
      ApplicationContainer.Instance.EnergyController.RestoreEnergyByADS(true);
      ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, true);
      // Marks the reward so the following OnAdClosed shows the reward display instead of only
      // invoking OnCloseAction.
      m_isRewardApplied = true;
      m_eventHolder.OnPlayMapEnergyUpdateAnimation();
    }

    #endregion

    #region Crystals popup

    private void ShowCrystalAd()
    {
      ShowCrystalAdAsync().Forget();
    }
    
    /// <summary>
    /// Contains no await. It closes the window and goes straight to OnAdClosed without showing an
    /// ad, which runs OnCloseAction unless a reward is already marked applied.
    /// </summary>
    private async UniTask ShowCrystalAdAsync()
    {
      m_closingFromAd = true;
      m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
      OnAdClosed();
    }
    
    /// <summary>
    /// Adds CRYSTALPACK_FREEFORADS crystals, registers a non-ad-doubled shop reward and marks the
    /// reward applied for OnAdClosed.
    /// </summary>
    private void AddCrystalReward()
    {
      ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("offer map adv", "add crystals", "finished");
      m_dataBaseHolder.Profiles.AddCrystal(ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_FREEFORADS);
      m_eventHolder.OnInventoryCounterChanged();
      ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, false);
      m_isRewardApplied = true;
      m_eventHolder.OnSetupFreeCrystalButtonIngamePanel();
    }
    
    private void OnAdClosed()
    {
      // When a reward was applied, OnCloseAction is handed to DisplayRewards as its callback
      // instead of being invoked at once.
      if (m_isRewardApplied)
      {
        ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, m_runtimeData.OnCloseAction);
        m_eventHolder.OnSetupFreeCrystalButtonIngamePanel();
      }
      else
      {
        m_runtimeData.OnCloseAction?.Invoke();
      }
    }

    private void AddFreeCrystalReward()
    {
      // The done key is written first, so the ConfigureWindow callback below takes the non-free
      // crystal case and hides the free button.
      m_dataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.GET_FREE_CRYSTALS_DONE, 1);
      m_dataBaseHolder.Profiles.AddCrystal(ApplicationContainer.Instance.GlobalConst.CRYSTALPACK_FREEFORADS);
      m_eventHolder.OnInventoryCounterChanged();
      ApplicationContainer.Instance.RewardClaimHandler.RegisterNewShopReward(m_type, false);
      // Passing ConfigureWindow rebuilds the popup after the reward display, clearing and rewiring
      // the buy button.
      ApplicationContainer.Instance.RewardClaimHandler.DisplayRewards(RewardClaimType.Rewarded, ConfigureWindow);
    }

    #endregion

    #region Helpers

    public void UpdateInventory()
    {
      m_viewModel.CrystalCount.text = m_dataBaseHolder.Profiles.CurrentProfile.CristalCount.ToString();
    }

    public void UpdateEnergyCount()
    {
      // Unlimited energy shows the infinity sign and a full-width bar, hides the count and returns
      // without starting the loop.
      if (ApplicationContainer.Instance.EnergyController.IsEnergyUnlimit())
      {
        m_viewModel.InfinityEnergySign.gameObject.SetActive(true);
        // Update energy bar width with default value
        m_viewModel.EnergyBarRect.sizeDelta = new Vector2(ApplicationContainer.Instance.GlobalConst.GLOBAL_ENERGY_BAR_WIDTH, m_viewModel.EnergyBarRect.sizeDelta.y);
        m_viewModel.EnergyCount.gameObject.SetActive(false);
        return;
      }
      
      m_viewModel.InfinityEnergySign.gameObject.SetActive(false);
      m_viewModel.EnergyCount.gameObject.SetActive(true);
      
      // Stops the previous loop, so each refresh leaves at most one loop running.
      if (m_energyCounterCycle != null)
      {
        m_viewModel.ThisWindow.StopCoroutine(m_energyCounterCycle);
        m_energyCounterCycle = null;
      }

      float localEnergy = ApplicationContainer.Instance.EnergyController.UpdateCounter();

      // At or above the maximum, static text and a bar are shown with no loop. For example, 30 of
      // 30 gives "30/30" and a full-width bar; Floor drops any fraction.
      if (localEnergy >= ApplicationContainer.Instance.EnergyController.MaxEnergy)
      {
        float energyBarCoef = localEnergy / ApplicationContainer.Instance.EnergyController.MaxEnergy;
        m_viewModel.EnergyCount.text =
          $"{Mathf.Floor(localEnergy).ToString()}/{ApplicationContainer.Instance.EnergyController.MaxEnergy}";

        if (energyBarCoef >= 1f)
        {
          m_viewModel.EnergyBarRect.sizeDelta = new Vector2(ApplicationContainer.Instance.GlobalConst.GLOBAL_ENERGY_BAR_WIDTH, m_viewModel.EnergyBarRect.sizeDelta.y);
        }
        else
        {
          m_viewModel.EnergyBarRect.sizeDelta = new Vector2(ApplicationContainer.Instance.GlobalConst.GLOBAL_ENERGY_BAR_WIDTH * energyBarCoef, m_viewModel.EnergyBarRect.sizeDelta.y);
        }
      }
      else
      {
        // Below the maximum, the loop runs on the window's MonoBehaviour, so it is bound to that
        // object's coroutines.
        m_energyCounterCycle = m_viewModel.ThisWindow.StartCoroutine(EnergyCounterCycle());
      }
    }

    /// <summary>
    /// Repeats forever until stopped. Each cycle fades in the count and holds it 5 s, fades out,
    /// then shows the restore timer counting down for up to 5 s. For example, with 15 of 30 energy
    /// the bar is half of GLOBAL_ENERGY_BAR_WIDTH.
    /// </summary>
    private IEnumerator EnergyCounterCycle()
    {
      // Infinity loop
      while (true)
      {
        float localEnergy = ApplicationContainer.Instance.EnergyController.UpdateCounter();
        // Energy counter panel display
        m_viewModel.EnergyCount.text =
          $"{Mathf.Floor(localEnergy).ToString()}/{ApplicationContainer.Instance.EnergyController.MaxEnergy}";

        // Energy count bar filling
        m_viewModel.EnergyBarRect.sizeDelta = new Vector2(
          ApplicationContainer.Instance.GlobalConst.GLOBAL_ENERGY_BAR_WIDTH * (localEnergy /
          ApplicationContainer.Instance.EnergyController.MaxEnergy),
          m_viewModel.EnergyBarRect.sizeDelta.y);

        // View energy in menu a bit
        yield return ApplicationContainer.Instance.Utility.TransformAnimation.Fade(m_viewModel.EnergyCount, 1, 0.4f);
        yield return new WaitForSecondsRealtime(5f);
        yield return ApplicationContainer.Instance.Utility.TransformAnimation.Fade(m_viewModel.EnergyCount, 0, 0.4f);

        // Transit to energy restore timer after some seconds
        ApplicationContainer.Instance.EnergyController.UpdateCounter();
        // UpdateCounter is called just before reading LeftSecond; its return value is not used
        // here.
        double seconds = ApplicationContainer.Instance.EnergyController.LeftSecond;
        // The format shows only the minutes and seconds parts; for example, 125 s shows "02:05".
        m_viewModel.EnergyCount.text = TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss");

        // Energy timer panel display
        yield return ApplicationContainer.Instance.Utility.TransformAnimation.Fade(m_viewModel.EnergyCount, 1, 0.4f);
        // With 125 s this shows 02:04 down to 02:00, one per second, and it stops early if seconds
        // reaches 0.
        for (int iter = 0; iter < 5 && seconds > 0; iter++)
        {
          seconds--;

          m_viewModel.EnergyCount.text = TimeSpan.FromSeconds(seconds).ToString(@"mm\:ss");
          yield return new WaitForSecondsRealtime(1f);
        }

        yield return ApplicationContainer.Instance.Utility.TransformAnimation.Fade(m_viewModel.EnergyCount, 0, 0.4f);
      }
    }

    private void SetAdIcon(PopupType popupType)
    {
    }

    #endregion
  }
}
