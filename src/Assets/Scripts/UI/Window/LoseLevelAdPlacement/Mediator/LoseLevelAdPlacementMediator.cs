/*
 * Drives the lose-level popup, where the player can watch a series of ads for extra boosters
 * before continuing the level. m_currentAdsWatched is the shared step counter. It picks the next
 * booster reward, which tickets look watched, whether the ad button shows, which body text appears
 * and, on continue, which extra boosters are granted. SetUpWindowView resets the counter and flags
 * on each open, and UpdateWindowView refreshes the view after an ad. Continue sends the runtime
 * time and booster flags with the level-restore event and unpauses the game; closing clears those
 * flags.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.Model;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.RuntimeData;
using Assets.Scripts.UI.Window.LoseLevelAdPlacement.ViewModel;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Zenject;
using Assets.Scripts.Services.UnlimBoostersService;

namespace Assets.Scripts.UI.Window.LoseLevelAdPlacement.Mediator
{
    public class LoseLevelAdPlacementMediator : ILoseLevelAdPlacementMediator
    {
        private const string REGULAR_BODY_TEXT_KEY = "common/preLevel_first_free_boosterFooter";
        private const string FULL_BODY_TEXT_KEY = "common/preLevel_second_free_boosterFooter";
        private const string SECONDS_TEXT_KEY = "common/seconds_single_text";
        private const string LOCKED_BOOSTER_HEADER_KEY = "common/boostLocked_header";
        private const string LOCKED_BOOSTER_BODY_KEY = "common/boostLocked_message";
        
        /// <summary>
        /// These are the counter values at which the next ad offers a Hint or a LineHint. They are
        /// also the switch cases in ApplyRewardsForAds and UpdateAdButtonRewardImage.
        /// </summary>
        private const int HINT_REWARD_INDEX = 1;
        private const int LINEHINT_REWARD_INDEX = 2;
        
        private readonly EventHolder m_eventHolder;
        private readonly AudioController m_audioController;
        private readonly FeatureConfigManager m_featureConfigManager;
        private readonly LoseLevelAdPlacementRuntimeData m_runtimeData;
        private readonly UnlimBoostHub m_unlimBoostHub;
        
        private ILoseLevelAdPlacementViewModel m_viewModel;
        
        /// <summary>
        /// Only OnRewardWasGiven sets this to true. OnFinishAd advances the counter only when it is
        /// true, so an ad closed without a reward changes nothing.
        /// </summary>
        private bool m_hasAppliedAdReward = false;
        /// <summary>
        /// Starts at 1, so the first ticket already shows as watched. With three tickets, ticket 0
        /// is lit and tickets 1 and 2 are grayed.
        /// </summary>
        private int m_currentAdsWatched = 1;
        
        private ConsumableLevelBoostType m_nextBoosterReward;
        /// <summary>
        /// Blocks repeated taps from restarting the locked-booster tip while it is still visible.
        /// </summary>
        private bool m_isTipPressed = false;
        
        public LoseLevelAdPlacementMediator(EventHolder eventHolder, FeatureConfigManager featureConfigManager,
            LoseLevelAdPlacementRuntimeData runtimeData, UnlimBoostHub unlimBoostHub)
        {
            m_eventHolder = eventHolder;
            m_featureConfigManager = featureConfigManager;
            m_runtimeData = runtimeData;
            m_unlimBoostHub = unlimBoostHub;
            m_audioController = ApplicationContainer.Instance.AudioController;
        }

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as ILoseLevelAdPlacementViewModel;
        }

        /// <summary>
        /// Resets the counter and flags left from any earlier opening before the view steps read
        /// them. The reward type must be updated before the button image step checks whether it is
        /// locked.
        /// </summary>
        public void SetUpWindowView()
        {
            m_currentAdsWatched = 1;
            m_hasAppliedAdReward = false;
            m_isTipPressed = false;
            UpdateNextBoosterType();
            m_viewModel.LockedTipHolder.SetActive(false);
            SetUpFirstTicketView();
            SetWatchTimeText();
            SwitchTicketsView();
            SwitchAdButtonView();
            UpdateAdButtonRewardImage();
            SwitchBodyText();
            CheckForRoyalActive();
        }
        
        /// <summary>
        /// Repeats the setup view steps except the first-ticket and crown setup. It also turns off
        /// the raycast blocker switched on in OnWatchAdButtonClick.
        /// </summary>
        public void UpdateWindowView()
        {
            UpdateNextBoosterType();
            SwitchRaycastBlocker(false);
            SwitchTicketsView();
            SwitchAdButtonView();
            UpdateAdButtonRewardImage();
            SwitchBodyText();
        }

        /// <summary>
        /// Cleared here so a later popup does not reapply time or boosters from this one.
        /// </summary>
        public void OnWindowClosed()
        {
            ResetWindowData();
        }

        public void OnContinueButtonClick()
        {
            PlayButtonClickSound();
            // Rewards are applied and the level restored before the close event is raised.
            ApplyRewardsAndStartLevel();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
        
        /// <summary>
        /// A counter of 1 gives Hint and 2 gives LineHint. Any other value keeps the previous type,
        /// and UpdateAdButtonRewardImage hides both icons in that case.
        /// </summary>
        private void UpdateNextBoosterType()
        {
            if (m_currentAdsWatched == HINT_REWARD_INDEX)
                m_nextBoosterReward = ConsumableLevelBoostType.Hint;
            
            if (m_currentAdsWatched == LINEHINT_REWARD_INDEX)
                m_nextBoosterReward = ConsumableLevelBoostType.LineHint;
        }

        public void OnWatchAdButtonClick()
        {
            // A locked booster shows the tip and starts no ad. Otherwise the raycast blocker stays
            // on until UpdateWindowView turns it off.
            if (!IsNextBoosterOpenedAndValid())
            {
                PlayLockedBoosterTipAnimation();
                return;
            }
            
            PlayButtonClickSound();
            SwitchRaycastBlocker(true);
            WatchAdForReward();
        }

        private void ApplyRewardsAndStartLevel()
        {
            ApplyRewardsForAds();
            float additionalSeconds = 0;
            // Extra time is sent only when the time flag is set. Otherwise 0 seconds go with the
            // restore event.
            if (m_runtimeData.HasAppliedTime)
                additionalSeconds = m_featureConfigManager.Config.AdditionalTimeRewardInSecondsValue;
            
            bool hasAppliedWildCard = m_runtimeData.HasAppliedWildCard;
            bool hasAppliedLineHint = m_runtimeData.HasAppliedLineHint;
            bool hasAppliedTimeFreeze = m_runtimeData.HasAppliedTimeFreeze;
            bool hasAppliedExtraMatches = m_runtimeData.HasAppliedExtraMatches;
            
            m_eventHolder.OnLevelTimeRestored(additionalSeconds, hasAppliedWildCard, 
                hasAppliedLineHint, hasAppliedTimeFreeze, hasAppliedExtraMatches);
            m_eventHolder.OnSetGamePaused(false, false);
        }

        private void ApplyRewardsForAds()
        {
            // At counter 1 nothing extra is granted. At 2 the IUnlimHint boost is added, and at 3
            // both IUnlimHint and IUnlimLineHint are added.
            switch (m_currentAdsWatched)
            {
                case LINEHINT_REWARD_INDEX:
                    ApplyExtraHintReward();
                    break;
                case 3:
                    ApplyExtraHintReward();
                    ApplyExtraLineHintReward();
                    break;
            }
        }

        private void ApplyExtraHintReward()
        {
            // Adds the configured amount and refreshes the level's booster view so the new count
            // shows at once.
            m_unlimBoostHub.AddUnlimBoost<IUnlimHint>(m_featureConfigManager.Config.SecondRewardCountValue);
            m_eventHolder.OnUpdateLevelUnlimBoostersView();
        }

        private void ApplyExtraLineHintReward()
        {
            m_unlimBoostHub.AddUnlimBoost<IUnlimLineHint>(m_featureConfigManager.Config.ThirdRewardCountValue);
            m_eventHolder.OnUpdateLevelUnlimBoostersView();
        }
        
        private void WatchAdForReward()
        {
            // Forget runs the UniTask without awaiting it, so the click handler returns at once.
            TriggerAdAsync().Forget();
        }

        /// <summary>
        /// The ad button ignores taps while the ad call is pending, so one click cannot start two
        /// ads. No ad is shown after the crown element, so the flow goes on as an ad closed
        /// without a reward (OnFinishAd), which grants nothing and clears the raycast blocker.
        /// </summary>
        private async UniTask TriggerAdAsync()
        {
            m_viewModel.WatchAdButton.image.raycastTarget = false;
            await m_viewModel.RoyalElement.OnButtonClicked();
            m_viewModel.WatchAdButton.image.raycastTarget = true;
            OnFinishAd();
        }
        
        private void PlayButtonClickSound()
        {
            m_audioController.OnButtonClickSound();
        }

        private void SetWatchTimeText()
        {
            float seconds = m_featureConfigManager.Config.AdditionalTimeRewardInSecondsValue;
            string secondsText = I2.Loc.LocalizationManager.GetTranslation(SECONDS_TEXT_KEY);
            // With a config value of 30, the text is "+30" followed by the translated seconds
            // word.
            m_viewModel.WatchAddTimeText.text = $"+{seconds}{secondsText}";
        }
        
        private void SwitchTicketsView()
        {
            for (int i = 0; i < m_viewModel.TicketModels.Count; i++)
            {
                // Tickets below the counter show as watched. A counter of 2 with three tickets
                // lights tickets 0 and 1 and grays ticket 2.
                if (i < m_currentAdsWatched)
                {
                    SwitchTicketView(i, isWatched: true);
                    continue;
                }
                
                SwitchTicketView(i, isWatched: false);
            }
        }

        private void SwitchTicketView(int index, bool isWatched)
        {
            LoseLevelAdPlacementTicketModel ticket = m_viewModel.TicketModels[index];
            if (isWatched)
            {
                // A null material puts back the default UI material, which removes the
                // black-and-white look.
                ticket.TicketBackgroundImage.material = null;
                ticket.TicketRewardImage.material = null;
                ticket.TicketTickObject.SetActive(true);
                return;
            }
            
            ticket.TicketBackgroundImage.material = m_viewModel.BwImageMaterial;
            ticket.TicketRewardImage.material = m_viewModel.BwImageMaterial;
            ticket.TicketTickObject.SetActive(false);
        }

        private void SwitchAdButtonView()
        {
            // The button hides once the counter reaches the ticket count, when no ticket is left
            // to earn.
            if (m_currentAdsWatched < m_viewModel.TicketModels.Count)
            {
                m_viewModel.WatchAdButtonObject.SetActive(true);
                return;
            }
            
            m_viewModel.WatchAdButtonObject.SetActive(false);
        }

        private void UpdateAdButtonRewardImage()
        {
            switch (m_currentAdsWatched)
            {
                case HINT_REWARD_INDEX:
                    m_viewModel.WatchAdHintObject.SetActive(true);
                    m_viewModel.WatchAdLineHintObject.SetActive(false);
                    break;
                
                case LINEHINT_REWARD_INDEX:
                    m_viewModel.WatchAdLineHintObject.SetActive(true);
                    m_viewModel.WatchAdHintObject.SetActive(false);
                    break;
                
                // Here both icons are hidden and the method returns before the locked-color step.
                default:
                    m_viewModel.WatchAdLineHintObject.SetActive(false);
                    m_viewModel.WatchAdHintObject.SetActive(false);
                    return;
            }

            // An open booster gets normal colors. A locked one gets the alternative
            // black-and-white material on the listed images and the gray font material.
            if (IsNextBoosterOpenedAndValid())
            {
                foreach (UnityEngine.UI.Image image in m_viewModel.ImagesForAlternativeBwColor)
                {
                    image.material = null;
                }
                
                m_viewModel.ADButtonText.fontMaterial = m_viewModel.ADButtonRegularMaterial;
                return;
            }
            
            foreach (UnityEngine.UI.Image image in m_viewModel.ImagesForAlternativeBwColor)
            {
                image.material = m_viewModel.AlternativeBwMaterial;
            }
            
            m_viewModel.ADButtonText.fontMaterial = m_viewModel.ADButtonBwMaterial;
        }

        private void SwitchBodyText()
        {
            string bodyText = string.Empty;
            // Uses the same threshold as SwitchAdButtonView: the regular text while tickets
            // remain, the full text once all are watched.
            if (m_currentAdsWatched < m_viewModel.TicketModels.Count)
            {
                bodyText = I2.Loc.LocalizationManager.GetTranslation(REGULAR_BODY_TEXT_KEY);
            }
            else
            {
                bodyText = I2.Loc.LocalizationManager.GetTranslation(FULL_BODY_TEXT_KEY);
            }

            m_viewModel.BodyText.text = bodyText;
        }

        private void ResetWindowData()
        {
            m_runtimeData.HasAppliedTime = false;
            m_runtimeData.HasAppliedExtraMatches = false;
            m_runtimeData.HasAppliedLineHint = false;
            m_runtimeData.HasAppliedTimeFreeze = false;
            m_runtimeData.HasAppliedWildCard = false;
        }
        
        private void SwitchRaycastBlocker(bool isEnabled)
        {
            m_viewModel.RaycastBlocker.SetActive(isEnabled);
        }

        private void SetUpFirstTicketView()
        {
            // The first ticket shows the extra-time and extra-match holders only for rewards
            // already flagged in runtime data.
            m_viewModel.ExtraTimeHolder.SetActive(m_runtimeData.HasAppliedTime);
            m_viewModel.ExtraMatchHolder.SetActive(m_runtimeData.HasAppliedExtraMatches);
        }
        
        private bool IsNextBoosterOpenedAndValid()
        {
            // The booster counts as open once completed levels reach its TUTOR_CBOOST_LEVEL entry.
            // For example, an entry of 10 with 10 levels done is open.
            if (ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete()
                >= ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[m_nextBoosterReward])
            {
                return true;
            }
            
            return false;
        }
        
        private void PlayLockedBoosterTipAnimation()
        {
            if (m_isTipPressed)
                return;
            
            m_isTipPressed = true;
            
            m_viewModel.TipHeaderText.text = I2.Loc.LocalizationManager.GetTranslation(LOCKED_BOOSTER_HEADER_KEY);
            // The unlock level is turned into its visible level number and put into the translated
            // message.
            m_viewModel.TipBodyText.text = string.Format(I2.Loc.LocalizationManager.GetTranslation(LOCKED_BOOSTER_BODY_KEY), 
                ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetVisibleLevelNumber(
                    ApplicationContainer.Instance.GlobalConst.TUTOR_CBOOST_LEVEL[m_nextBoosterReward]));
            
            m_viewModel.LockedTipHolder.SetActive(true);
            
            // SetUpdate(true) runs the tween apart from Unity's time scale, so the hide timer runs
            // even while the game is paused. The callback after TipDisplayDuration clears the
            // guard and hides the tip.
            Sequence sequence = DOTween.Sequence().SetRecyclable().SetUpdate(true);

            sequence.AppendInterval(m_viewModel.TipDisplayDuration);
            sequence.AppendCallback(() =>
            {
                m_isTipPressed = false;
                m_viewModel.LockedTipHolder.SetActive(false);
            });
        }

        private void CheckForRoyalActive()
        {
            // For crown users, the ad image hides and the crown element is set up for this
            // placement type. Otherwise the element is constructed but hidden, and the ad image
            // shows.
            if (ApplicationContainer.Instance.RoyalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns())
            {
                m_viewModel.ADImage.gameObject.SetActive(false);
                m_viewModel.RoyalElement.Construct();
                m_viewModel.RoyalElement.Initialize((int)AdPlacementType.LevelLoseExtraBooster);
                return;
            }
            
            m_viewModel.ADImage.gameObject.SetActive(true);
            m_viewModel.RoyalElement.Construct();
            m_viewModel.RoyalElement.gameObject.SetActive(false);
        }

        private void OnStartAd()
        {
            // The analytics label numbers the popup step as counter + 1.
            ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("level lost", $"extra booster popup {m_currentAdsWatched + 1}", "started");
            m_hasAppliedAdReward = false;
        }

        private void OnFinishAd()
        {
            ApplicationContainer.Instance.AnaliticsEventHolder.Advertisement("level lost", $"extra booster popup {m_currentAdsWatched + 1}", "finished");
            // After a rewarded ad, the counter goes from 1 to 2, so UpdateNextBoosterType then
            // offers LineHint.
            if (m_hasAppliedAdReward)
            {
                m_currentAdsWatched++;
            }
            
            // The view refreshes only if the window still exists and is active, since the ad may
            // finish after it closed.
            if (m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
                UpdateWindowView();
        }

        private void OnRewardWasGiven()
        {
            m_hasAppliedAdReward = true;
        }
    }
}
