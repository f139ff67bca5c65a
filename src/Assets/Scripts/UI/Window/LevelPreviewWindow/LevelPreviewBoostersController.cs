/*
 * Runs the pre-level booster ad flow for LevelPreviewBoosterElement, keeping its state in the
 * shared PreLevelRunTimeData. Clicking the booster button checks energy, then either shows a
 * rewarded ad or, while the tutorial is unfinished, grants the reward directly. Each grant
 * increments TotalPreLevelBoostersTypeCount, and Update redraws the panels and button from that
 * count. SetBoostersAndClearData turns the count into unlimited-booster grants when the level
 * starts and then resets the shared state.
 */
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using UnityEngine;

namespace Assets.Scripts.UI.Window.LevelPreviewWindow
{
    public class LevelPreviewBoostersController
    {
        private readonly LevelPreviewBoostersViewModel m_viewModel;

        public LevelPreviewBoostersController(LevelPreviewBoostersViewModel viewModel)
        {
            m_viewModel = viewModel;
        }

        public void Initialize()
        {
            InitializeButtons();
            SetUpTutorialViewIfNeeded();
        }

        /// <summary>
        /// Called by the element's Show and passed as a callback to the acquire window, so the view
        /// is refreshed after each grant.
        /// </summary>
        public void Update()
        {
            m_viewModel.CanWatchAdForBoosters = !m_viewModel.RuntimePreLevelRunTimeData.HasDeclinedSecondOffer;
            ChangePreLevelView();
        }

        public void Dispose()
        {
            DisposeButtons();
        }

        /// <summary>
        /// Example: with count 1 the hint booster gets HintRewardCount added and the line hint is
        /// set to 0. Counts above 2 match no case, so boosters are left untouched. Either way the
        /// state is cleared afterwards.
        /// </summary>
        public void SetBoostersAndClearData(bool hasDeclinedOffer)
        {
            if (hasDeclinedOffer)
                m_viewModel.RuntimePreLevelRunTimeData.TotalPreLevelBoostersTypeCount = 0;

            switch (m_viewModel.RuntimePreLevelRunTimeData.TotalPreLevelBoostersTypeCount)
            {
                case 0:
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetUnlimBust<IUnlimHint>(0);
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetUnlimBust<IUnlimLineHint>(0);
                    break;
                case 1:
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub
                        .AddUnlimBoost<IUnlimHint>(m_viewModel.HintRewardCount);
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub.SetUnlimBust<IUnlimLineHint>(0);
                    break;
                case 2:
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub
                        .AddUnlimBoost<IUnlimHint>(m_viewModel.HintRewardCount);
                    Singleton<ApplicationContainer>.Instance.UnlimBoostHub
                        .AddUnlimBoost<IUnlimLineHint>(m_viewModel.LineHintRewardCount);
                    break;
            }

            m_viewModel.RuntimePreLevelRunTimeData.TotalPreLevelBoostersTypeCount = 0;
            m_viewModel.RuntimePreLevelRunTimeData.HasDeclinedSecondOffer = false;
        }

        private void InitializeButtons()
        {
            m_viewModel.PreLevelBoosterButton.onClick.AddListener(OnAdButtonClicked);
        }

        private void DisposeButtons()
        {
            m_viewModel.PreLevelBoosterButton.onClick.RemoveListener(OnAdButtonClicked);
        }

        /// <summary>
        /// Unlimited energy or enough energy to load the level both lead to the ad; otherwise the
        /// optional no-energy callback runs.
        /// </summary>
        private void OnAdButtonClicked()
        {
            if (Singleton<ApplicationContainer>.Instance.EnergyController.IsEnergyUnlimit())
            {
                LoadAd();
                return;
            }
            if (Singleton<ApplicationContainer>.Instance.EnergyController.CanLoadLevel)
            {
                LoadAd();
                return;
            }
            m_viewModel.NoEnergyAction?.Invoke();
        }

        private void LoadAd()
        {
            // Until the tutorial key is saved, the first boost skips the ad: the tutorial is
            // completed and the reward granted, without the "finished" ad analytics.
            if (m_viewModel.IsTutorialPassed)
            {
                ShowAd();
            }
            else 
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(TutorialTriggerType.Complete,
                    Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_FREE_BOOST_ADS, 0);
                ShowPreLevelBoostersWindow(false);
            }
        }

        private void ShowAd()
        {
            void OnStart()
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement("pre level", "add booster 1", "started");
            }

            LevelModel levelModel = m_viewModel.RuntimePreLevelRunTimeData.LevelModel;
            bool isOneHitLevel = levelModel.IsOneHitLevel;
            int crystalPlacementCrystalCount = Singleton<ApplicationContainer>.Instance.GlobalConst.CRYSTAL_PLACEMENT_PRICES[CrystalPlacementType.PrelevelBoostHint];
            // The button is disabled for the duration of the ad to block repeated requests.
            // OnAdClosed is passed in two of the callback slots and re-enables it, and a
            // successful view grants the reward.
            SwitchAdButtonInteractStatus(false);
            Singleton<ApplicationContainer>.Instance.MotivationADSHolder.ShowRewardedAD(crystalPlacementCrystalCount,
                AdPlacementType.LevelPreviewBoosterHint, () => ShowPreLevelBoostersWindow(true), OnAdClosed, OnStart, OnAdClosed);
        }

        /// <summary>
        /// Grants one booster type, then hands Update to the acquire window event so the panels can
        /// be redrawn.
        /// </summary>
        private void ShowPreLevelBoostersWindow(bool isNeedAdAnalytics = true)
        {
            if (isNeedAdAnalytics)
            {
                LevelModel levelModel = m_viewModel.RuntimePreLevelRunTimeData.LevelModel;
                bool isOneHitLevel = levelModel.IsOneHitLevel;
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.Advertisement("pre level", "add booster 1", "finished");
            }
            ApplyFirstReward(!isNeedAdAnalytics);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowPreLevelBoostAcquireWindow(Update);
        }

        private void OnAdClosed()
        {
            SwitchAdButtonInteractStatus(true);
        }

        private void ChangePreLevelView()
        {
            EnableBoosterView();
            EnableBottomLabelView();
            UpdateWatchAdButton();
        }

        /// <summary>
        /// Both panels are hidden first, so exactly one is shown for counts 0 to 2: the double
        /// panel for 0 or 2, the single panel for 1. Any other count is logged and leaves both
        /// hidden.
        /// </summary>
        private void EnableBoosterView()
        {
            m_viewModel.SingleBoosterPanel.gameObject.SetActive(false);
            m_viewModel.DoubleBoosterPanel.gameObject.SetActive(false);
            switch (m_viewModel.RuntimePreLevelRunTimeData.TotalPreLevelBoostersTypeCount)
            {
                case 0:
                    m_viewModel.DoubleBoosterPanel.gameObject.SetActive(true);
                    break;
                case 1:
                    m_viewModel.SingleBoosterPanel.gameObject.SetActive(true);
                    break;
                case 2:
                    m_viewModel.DoubleBoosterPanel.gameObject.SetActive(true);
                    break;
                default:
                    Debug.Log("Not valid booster count value");
                    break;
            }
        }

        /// <summary>
        /// The tick plate appears once at least one booster type has been collected.
        /// </summary>
        private void EnableBottomLabelView()
        {
            m_viewModel.TickLabelPlate.gameObject.SetActive(false);
            if (m_viewModel.RuntimePreLevelRunTimeData.TotalPreLevelBoostersTypeCount > 0)
                m_viewModel.TickLabelPlate.gameObject.SetActive(true);
        }

        /// <summary>
        /// Follows CanWatchAdForBoosters, which Update derives from HasDeclinedSecondOffer. This is
        /// also what re-enables the button after a successful ad.
        /// </summary>
        private void UpdateWatchAdButton()
        {
            m_viewModel.PreLevelBoosterButton.interactable = m_viewModel.CanWatchAdForBoosters;
        }

        private void ApplyFirstReward(bool isRewardedByTutorial)
        {
            m_viewModel.RuntimePreLevelRunTimeData.TotalPreLevelBoostersTypeCount++;
        }

        private void SwitchAdButtonInteractStatus(bool value)
        {
            m_viewModel.PreLevelBoosterButton.interactable = value;
        }

        private void SetUpTutorialViewIfNeeded()
        {
            _ = m_viewModel.IsTutorialPassed;
        }
    }
}
