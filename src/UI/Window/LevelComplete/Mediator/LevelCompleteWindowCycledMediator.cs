/*
 * Runs the cycled variant of the level-complete window on top of LevelCompleteWindowBaseMediator.
 * DisplayWindow prepares a win, scales the window in and starts the main animation; the OK button
 * then works in two steps. On a win, the first tap skips the entry animation, sets the bar, stars
 * or cups and score counters to their final values, and keeps the window open. The next tap, or
 * the only tap on a loss, leaves to the map and closes the window. Cups replace stars while a Cups
 * permanent event is active, and the extra-star offer is never available here.
 */
using System;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using DG.Tweening;
using UI.Window.LevelComplete.CupsEvent;
using UI.Window.LevelComplete.RuntimeData;
using UI.Window.LevelComplete.ViewModel;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using UI.Window.LevelComplete.Elements.OneShot;

namespace UI.Window.LevelComplete.Mediator
{
    public class LevelCompleteWindowCycledMediator : LevelCompleteWindowBaseMediator
    {
        private ICycledLevelCompleteWindowViewModel m_cycledViewMpdel;
        private Tween m_highScoreLabelTween;
        private Tween m_commonWindowScaleTween;
        
        /// <summary>
        /// Read fresh on each access; a missing GameEventsHub counts as no active Cups event.
        /// </summary>
        private bool m_isCupsEventActive =>
            Singleton<ApplicationContainer>.Instance.GameEventsHub?.FindActivePermanentEvent(GameEventType.Cups) != null;
        
        
        public LevelCompleteWindowCycledMediator(EventHolder eventHolder, DataBaseHolder dataBaseHolder, GlobalConst globalConst, LevelCompleteWindowRuntimeData runtimeData, UnlimBoostHub unlimBoostHub) : base(eventHolder, dataBaseHolder, globalConst, runtimeData, unlimBoostHub)
        {
        }
        
        public override void SetModel(IViewModel viewModel)
        {
            // A view model that does not implement ICycledLevelCompleteWindowViewModel makes this
            // as-cast yield null, and the next line throws.
            m_cycledViewMpdel = viewModel as ICycledLevelCompleteWindowViewModel;
            m_cycledViewMpdel.LeaderBord = null;
            base.SetModel(viewModel);
        }
        
        public override void OnOkButtonClick()
        {
            // Both conditions hold only for the first tap on a win; DisplayWindow resets
            // m_firstTap for each showing.
            if (!m_viewModel.Lose && !m_firstTap)
            {
                m_firstTap = true;
                SetOkButtonInteract(false);
                m_viewModel.TtcGroup.alpha = 0f;
                // The OK button stays disabled for 0.3 s, the fade of FADE_DURATION and another
                // 0.5 s before it is enabled again.
                Sequence sequence = DOTween.Sequence().SetUpdate(true);
                sequence.AppendInterval(0.3f);
                sequence.Append(m_viewModel.TtcGroup.DOFade(FADE_END_VALUE, FADE_DURATION));
                sequence.AppendInterval(0.5f);
                sequence.AppendCallback(delegate { SetOkButtonInteract(true); });
                sequence.SetAutoKill();

                // With m_fullProgressBarValue at 1, a score of 800 out of 1000 fills the bar to
                // 0.8; the result is clamped to the range 0 to 1.
                float progressValueOnEntry = Mathf.Clamp01(m_currentLevelData.Score / (m_totalScore * m_fullProgressBarValue));

                // A score inside the 0.1 band just under the two-star or three-star fraction pulls
                // the bar back by 0.1. With TotalScore 1000, a full value of 1 and a two-star
                // fraction of 0.6, a score of 550 lies between 500 and 600, so a bar of 0.55
                // becomes 0.45; a score of exactly 600 is not reduced.
                if ((m_currentLevelData.Score < m_currentLevelData.TotalScore * m_twoStarsNeededProgressValue &&
                     m_currentLevelData.Score > m_currentLevelData.TotalScore * (m_twoStarsNeededProgressValue - 0.1f)) ||
                    (m_currentLevelData.Score < m_currentLevelData.TotalScore * m_threeStarsNeededProgressValue &&
                     m_currentLevelData.Score > m_currentLevelData.TotalScore * (m_threeStarsNeededProgressValue - 0.1f)))
                {
                    progressValueOnEntry -= 0.1f;
                }

                if (m_viewModel.ProgressBar != null)
                {
                    m_viewModel.ProgressBar.fillAmount = progressValueOnEntry;
                }
                
                // The star checks run in ascending order, so m_totalStars ends at the highest
                // threshold reached. It stays 0 if no threshold is met.
                m_totalStars = 0;
                if (m_currentLevelData.Score >= m_currentLevelData.TotalScore * m_oneStarNeededProgressValue)
                {
                    m_viewModel.StarGlow1.Play();
                    m_viewModel.Starts[FIRST_STAR_INDEX].SetActive(true);
                    m_totalStars = 1;
                }

                if (m_currentLevelData.Score >= m_currentLevelData.TotalScore * m_twoStarsNeededProgressValue)
                {
                    m_viewModel.StarGlow2.Play();
                    m_viewModel.Starts[SECOND_STAR_INDEX].SetActive(true);
                    m_totalStars = 2;
                }
                
                if (m_currentLevelData.Score >= m_currentLevelData.TotalScore * m_threeStarsNeededProgressValue)
                {
                    m_viewModel.StarGlow3.Play();
                    m_viewModel.Starts[THIRD_STAR_INDEX].SetActive(true);
                    m_totalStars = 3;
                }

                // m_cupsController exists only if SwitchCurrentStarObjects found the Cups event
                // active; otherwise both calls are skipped. With cups, the star count from above
                // becomes the cup count.
                m_cupsController?.InitializeCupsCount(m_totalStars);
                m_cupsController?.SwitchAnimationStatus(CupsAnimationStatus.Idle);

                m_viewModel.CombobonusFlyingObject.Stop();
                m_viewModel.CrystalFoundBlow.Stop();
                m_viewModel.CrystalFlyingObject.gameObject.SetActive(false);
                m_viewModel.CrystalFlyingObject.Stop();
                m_viewModel.CrystalCounterBlow.Stop();
                m_viewModel.ProgressParticleObject.Stop();

                if (m_currentLevelData.IsHighScore)
                {
                    m_viewModel.HighcoreLable.transform.localScale = Vector3.zero;
                    // The high-score label pops from zero to full scale over 0.4 s.
                    m_highScoreLabelTween = m_viewModel.HighcoreLable.transform.DOScale(Vector3.one, 0.4f).SetAutoKill();
                }

                // Stops the coroutine held in m_thread on the window, so it no longer runs beside
                // the counter coroutines started below.
                if (m_thread != null)
                {
                    m_viewModel.ThisWindow.StopCoroutine(m_thread);
                }
                
                DisableDoubleLableAnimation();
                CheckForEventUpgrade();
                // Each counter runs from ENTRY_SCORE_VALUE to its final value. The base, combo and
                // time parts are doubled when IsDouble is set, and the time part is rounded first,
                // so 45.6 becomes 46 and then 92. The sum uses Score as stored, without doubling.
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.BaseScore, ENTRY_SCORE_VALUE, m_currentLevelData.BaseScore * (m_currentLevelData.IsDouble ? 2 : 1)));
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.ComboScore, ENTRY_SCORE_VALUE, m_currentLevelData.ComboScore * (m_currentLevelData.IsDouble ? 2 : 1)));
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.TimeScore, ENTRY_SCORE_VALUE, Mathf.RoundToInt(m_currentLevelData.TimeScore) * (m_currentLevelData.IsDouble ? 2 : 1)));
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.ScoreSumm, ENTRY_SCORE_VALUE, m_currentLevelData.Score));
                m_viewModel.ThisWindow.StartCoroutine(SideThread(m_currentLevelData.CristalFound));
                CheckExtraCloudOffers();
                // Returning here keeps the window open; the exit code below runs only on a later
                // tap or on a loss.
                return;
            }
            else if (!m_isLoose)
            {
                // On a win, ExitToMap is passed to the Strongbox part-time event check as its
                // callback instead of being called directly.
                Singleton<ApplicationContainer>.Instance.PartTimeEventController.CheckAndCallCurrentEvent(PartTimeEventType.Strongbox, ExitToMap);

            }
            else
            {
                ExitToMap();
            }

            // After leaving, the window is reset for its next use: its start position is restored,
            // the leaderboard is scrolled to its right end, the layout is rebuilt when the score
            // is positive, the placeholder is destroyed, and the close is reported to the event
            // holder with both flags true.
            m_viewModel.ThisWindow.transform.localPosition = m_startPos;
            if (m_viewModel.LeaderBord != null)
            {
                m_viewModel.LeaderBord.horizontalNormalizedPosition = 1f;
            }

            if (m_score > 0f)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_viewModel.PlayersContent);
            }

            if (m_lastPlaceholder != null)
            {
                Object.Destroy(m_lastPlaceholder.gameObject);
            }

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
        }
        
        public override void DisplayWindow()
        {
            // A second call while the window is shown returns here without effect.
            if (m_isShow)
            {
                return;
            }
            
            m_isShow = true;
            m_firstTap = false;
            // Only a win resets runtime data and sets up stars or cups, leaderboard content, and
            // the event and reward views.
            if (!m_isLoose)
            {
                ResetRuntimeData();
                SwitchCurrentStarObjects();
                ReinitializeLeaderboardContent();
                CheckForBagsEvent();
                CheckForFlowersEvent();
                SetupEventView();
                SetUpBattlePassRewards();
                SetUpTreasurePathRewards();
            }
            
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                m_eventHolder.OnCloseStepTutorial();
            }

            m_viewModel.ObjectPlayers.SetActive(true);
            Singleton<ApplicationContainer>.Instance.AudioController.StopMusic();
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_levelCardSound);
            m_viewModel.ObjectPlayers.SetActive(false);
            // The window grows from zero width and height, with z kept at 1, to full scale over 1
            // s, and then RunMainAnimationThread starts; this method leaves the OK button
            // disabled.
            m_viewModel.CommonWindowTransform.localScale = new Vector3(0f, 0f, 1f);
            SetOkButtonInteract(false);
            m_commonWindowScaleTween = m_viewModel.CommonWindowTransform.DOScale(Vector3.one, 1f)
                .OnComplete(RunMainAnimationThread).SetAutoKill();
        }

        /// <summary>
        /// Hides both holders and shows one of them: cups with a new CupsLevelCompleteController
        /// while the Cups event is active, or stars otherwise, in which case m_cupsController is
        /// not reassigned.
        /// </summary>
        protected override void SwitchCurrentStarObjects()
        {
            m_cycledViewMpdel.CupsHolder.SetActive(false);
            m_viewModel.StarsHolder.SetActive(false);

            if (m_isCupsEventActive)
            {
                m_cycledViewMpdel.CupsHolder.SetActive(true);
                m_cupsController = new CupsLevelCompleteController(m_cycledViewMpdel.CupsModel);
            }
            else
            {
                m_viewModel.StarsHolder.SetActive(true);
            }
        }

        protected override bool IsExtraStarOfferAvailable()
        {
            // The extra-star ad offer is never available in this window.
            return false;
        }

        protected override bool IsDoubleCrystalOfferAvailable()
        {
            bool isOfferActive = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsDoubleCrystalAdOfferActive;
            bool showForAllLevels = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsDoubleCrystalAdOfferAvailableOnAllLevels;
            bool displayForPayingUsers = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsDoubleCrystalAdOfferAvailableForPayingUsers;

            // Unlike LevelCompleteWindowMediator, no start level is checked: the offer needs the
            // active and all-levels flags, and paying users see it only when the paying-users flag
            // is set.
            return isOfferActive && showForAllLevels && (displayForPayingUsers || !Singleton<ApplicationContainer>.Instance.PurchaseController.IsPayingUserOnSessionStart);
        }
        
        public override void SetUpWinCondition()
        {
            m_isLoose = false;

            if (m_viewModel.ProgressBar != null)
            {
                m_viewModel.ProgressBar.fillAmount = 0;
            }
            
            m_viewModel.TtcText.text = m_tapToSkipLocalization;
            m_viewModel.ThisWindow.transform.localPosition = m_startPos;
            m_currentLevelData = m_runtimeData.CurrentLevelData;
            // The level number is saved to GameState as the last completed level before the labels
            // are filled.
            m_dataBaseHolder.GameState.SetState(m_globalConst.LAST_COMPLETE_LEVEL, m_currentLevelData.LevelNumber);
            HideStars();
            if (m_dataBaseHolder.LevelDataController.GetLevelModel(m_currentLevelData.LevelNumber).Type == BONUS_TYPE_LEVEL)
            {

                // LevelNumber is shown plus one, so level 0 appears as 1; bonus levels use the
                // bonus name.
                m_viewModel.LevelNumber.text = $"{m_levelBonusNameLocalization} {m_currentLevelData.LevelNumber + 1}";
            }
            else
            {

                m_viewModel.LevelNumber.text = $"{m_levelNameLocalization} {m_currentLevelData.LevelNumber + 1}";
            }

            SetEntryScoreDataValues();

            m_viewModel.HighcoreLable.transform.localScale = Vector3.zero;
            m_score = m_runtimeData.CurrentLevelData.Score;
            m_totalScore = m_currentLevelData.TotalScore;
            float firstStarTrashHold = m_totalScore * m_oneStarNeededProgressValue;
            // m_score is raised to at least the one-star threshold: with TotalScore 1000 and a
            // fraction of 0.3, a score of 200 becomes 300. With a positive threshold, the layout
            // rebuild below therefore runs.
            if (m_score < firstStarTrashHold)
            {
                m_score = firstStarTrashHold;
            }
            
            if (m_score > 0f)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_viewModel.PlayersContent);
            }
        }

        protected override void LeaderBordInit()
        {
            base.LeaderBordInit();
        }

        protected override void SetUpBattlePassRewards()
        {
            // CanDisplayBattlePassData returns false, so the count stays 0.
            m_currentTempBPRewardCount = 0;
            if (!CanDisplayBattlePassData())
            {
                return;
            }
            
            m_currentTempBPRewardCount = CurrentLevelBPExperience();
        }

        private bool CanDisplayBattlePassData()
        {
            return false;
        }
        
        private int CurrentLevelBPExperience()
        {
            return 0;
        }
    }
}
