/*
 * Drives the daily offer popup, which combines a calendar of milestone rewards, a row of daily
 * tarot cards and a progress bar, all read from IDailyRewardOfferController. InitializePopupAction
 * builds a static view: online, it refreshes the calendar and tarot progress and fills the
 * elements; offline, it shows the no-internet panel and a bar at the previous day.
 * UpdatePopupAction then plays the timed sequence that animates the bar, collects today's
 * milestone and opens today's card. The refresh button retests the network and, once online,
 * reruns both steps. Subscriptions made during setup are kept in m_disposables for
 * DisposePopupAction.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.DailyRewardOffer;
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using Assets.Scripts.UI.Elements.DailyOffer;
using Assets.Scripts.UI.Window.DailyOffer.RuntimeData;
using Assets.Scripts.UI.Window.DailyOffer.ViewModel;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;

namespace Assets.Scripts.UI.Window.DailyOffer.Mediator
{
    public sealed class DailyOfferMediator : IDailyOfferMediator
    {
        /// <summary>
        /// Fill ratios at or below this hide the progress bar object instead of drawing a near-zero
        /// width.
        /// </summary>
        private const float MIN_SIZE_TOLLERANCE = 0.01f;

        private readonly IDailyRewardOfferController m_dailyRewardOfferController;
        private readonly EventHolder m_eventHolder;
        private readonly IDailyOfferRuntimeData m_dailyOfferRuntimeData;
        /// <summary>
        /// Collects the tap-to-continue subscriptions from each tarot element so DisposePopupAction
        /// can release them.
        /// </summary>
        private readonly Stack<IDisposable> m_disposables = new();

        private IDailyOfferViewModel m_viewModel;

        public DailyOfferMediator(
            IDailyRewardOfferController dailyRewardOfferController,
            EventHolder eventHolder,
            IDailyOfferRuntimeData dailyOfferRuntimeData
            )
        {
            m_dailyRewardOfferController = dailyRewardOfferController;
            m_eventHolder = eventHolder;
            m_dailyOfferRuntimeData = dailyOfferRuntimeData;
        }

        public void SetModel(IViewModel viewModel)
        {
            // The as cast yields null for any model that is not an IDailyOfferViewModel.
            m_viewModel = viewModel as IDailyOfferViewModel;
        }

        public void InitializePopupAction()
        {
            if (IsInternetConnected())
            {
                m_viewModel.RegularViewParent.SetActive(true);
                m_viewModel.ProgressBarAreaViewParent.SetActive(true);
                m_viewModel.NoInternetViewParent.SetActive(false);

                // Progress is refreshed before the view is built, because the milestone and tarot
                // setup read DayProgress and the current bundle from the controllers.
                SetUpOfferControllers();
                SetUpWindowDefaultView();
                SetUpMilestoneRewards();
                SetUpDailyTaroRewards();
            }
            else
            {
                m_viewModel.NoInternetViewParent.SetActive(true);
                m_viewModel.RegularViewParent.SetActive(false);
                // The progress bar area stays visible offline; only the reward panels are swapped
                // for the no-internet view.
                m_viewModel.ProgressBarAreaViewParent.SetActive(true);

                // Offline, progress comes from saved data instead of UpdateUserProgress, and the
                // bar is then drawn without animation.
                m_dailyRewardOfferController.CalendarRewardController.InitializeLastEnteredDayFromSave();
                SetTempProgressBar();
            }
        }

        public void UpdatePopupAction()
        {
            if (IsInternetConnected())
            {
                // This is fire-and-forget: the caller does not wait for the animation and reward
                // sequence, and nothing happens while offline.
                TriggerWindowRoutine().Forget();
            }
        }

        public void DisposePopupAction()
        {
            // Enumerating a Stack visits the most recent subscription first and the oldest last.
            foreach (var disposable in m_disposables)
            {
                disposable.Dispose();
            }
        }

        public void OnCloseButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            // The shared callback runs after the close request; the same callback is also
            // forwarded to the tarot popup on tap-to-continue.
            m_dailyOfferRuntimeData.OnCloseOrTriggerAction?.Invoke();
        }

        public void OnRefreshInternetButtonClick()
        {
            TryCheckInternet();
        }

        public void OnCoreLoopButtonClick()
        {
            // Hides and stops the tap-to-continue prompt before requesting the core loop popup.
            ChangeTapToViewState(false);
            m_eventHolder.OnShowDailyOfferCoreLoopPopup();
        }

        #region Internet operations
        private bool IsInternetConnected()
        {
            return Singleton<ApplicationContainer>.Instance.ApplicationController.IsInternetAvailable();
        }

        private void TryCheckInternet()
        {
            // The check is asynchronous. The callback queries availability again and, if online,
            // rebuilds the view and replays the reward sequence; otherwise the offline view is
            // left as it is.
            Singleton<ApplicationContainer>.Instance.ApplicationController.TestNetwork(() =>
            {
                if (IsInternetConnected())
                {
                    InitializePopupAction();
                    UpdatePopupAction();
                }
            });
        }
        #endregion

        #region Window view state
        private void SetUpWindowDefaultView()
        {
            ChangeTapToViewState(false);
        }

        #endregion

        #region Offer controller flow
        private void SetUpOfferControllers()
        {
            m_dailyRewardOfferController.CalendarRewardController.UpdateUserProgress();

            m_dailyRewardOfferController.TarotProgressController.UpdateUserProgress();
            // The deck is set up from the actual deck for the current bundle only after the tarot
            // progress has been refreshed.
            UpdateTarotProgress();
        }

        private void UpdateTarotProgress()
        {
            TarotBundleModel currentBundle = m_dailyRewardOfferController.TarotProgressController.GetCurrentBundle();
            TarotDeckModel actualDeck = m_dailyRewardOfferController.TarotProgressController.GetActualDeckForBundle(currentBundle);

            m_dailyRewardOfferController.TarotDeckController.SetupDeck(actualDeck);
        }
        #endregion

        #region Window single process routine
        private async UniTask TriggerWindowRoutine()
        {
            // This call is not awaited, so the bar animation overlaps the steps below. The
            // milestone is collected at 0.45 s while the bar still shows the previous day, and the
            // bar starts moving at 1 s.
            PlayProgressAnimation(false).Forget();

            await UniTask.Delay(TimeSpan.FromSeconds(0.45f));

            TryCollectCurrentMilestone();
            OpenCurrentDailyReward();
            // The tap-to-continue prompt appears only after the rewards are handled, letting the
            // player move on to the tarot popup.
            ChangeTapToViewState(true);
        }
        #endregion

        #region Tarot rewards controller
        private void SetUpDailyTaroRewards()
        {
            int currentProgress = m_dailyRewardOfferController.TarotProgressController.DayProgress;

            foreach (var viewElement in m_viewModel.TaroDailyRewardList)
            {
                viewElement.Initialize();

                // Every element's continue action leads to OnTapToContinueButtonClick, and the
                // returned handle is stored for disposal.
                m_disposables.Push(viewElement.SubscribeOnContinueAction(OnTapToContinueButtonClick));

                // Cards with an index below DayProgress show as opened; today's card and later
                // ones stay closed until OpenCurrentDailyReward animates today's card. For
                // example, DayProgress 2 opens indices 0 and 1.
                viewElement.SetUpView((viewElement.RewardDayIndex < currentProgress)
                    ? DailyTaroViewStatus.Opened
                    : DailyTaroViewStatus.Closed);
                }
        }

        private void OpenCurrentDailyReward()
        {
            int currentDayReward = m_dailyRewardOfferController.TarotProgressController.DayProgress;

            // Expects an element whose RewardDayIndex equals DayProgress; List.Find returns null
            // when none matches.
            DailyOfferPopupElement currentViewElement = m_viewModel.TaroDailyRewardList.Find(it => it.RewardDayIndex == currentDayReward);
            currentViewElement.PlayOpenAnimation();

            if (currentViewElement.IsLastReward)
            {
                // The last card previews the top-tier card still left in the deck. This expects
                // such a card to remain, since Find returns null otherwise.
                TarotRewardModel currentRewardModel = m_dailyRewardOfferController.TarotDeckController.RemainingCards.Find(it => it.Tier == TarotRewardTier.Top);
                Sprite rewardIcon = m_dailyRewardOfferController.GetSpriteFromReward(currentRewardModel.RewardType);
                string rewardLocalizedText = m_dailyRewardOfferController.ParseRewardText(currentRewardModel.RewardType, currentRewardModel.Count);

                currentViewElement.SetLastRewardView(rewardIcon, rewardLocalizedText);
            }

        }
        #endregion

        #region Calendar offer controller
        private void SetUpMilestoneRewards()
        {
            foreach (var bundleModel in m_dailyRewardOfferController.CalendarRewardController.RewardBundles)
            {
                var rewardModel = m_dailyRewardOfferController.CalendarRewardController.GetCurrentReward(bundleModel);

                Sprite rewardIcon = m_dailyRewardOfferController.GetSpriteFromReward(rewardModel.RewardType);
                string rewardLocalizedText = m_dailyRewardOfferController.ParseRewardText(rewardModel.RewardType, rewardModel.Count);

                // Each bundle is matched to the milestone element with the same day. That element
                // is initialized, labeled with the day, shown as collected or not, and given a tip
                // for its current reward.
                DailyOfferMilestoneElement currentViewElement = m_viewModel.DailyCalendarRewardsList.Find(it => it.RewardDayIndex == bundleModel.Day);

                currentViewElement.Initialize();
                currentViewElement.SetText(bundleModel.Day);
                currentViewElement.UpdateView(bundleModel.IsCollected);
                currentViewElement.SetUpTips(rewardIcon, rewardLocalizedText);
            }
        }

        private void TryCollectCurrentMilestone()
        {
            CalendarBundleModel currentModel = m_dailyRewardOfferController.CalendarRewardController.GetBundleForTodayProgress();

            // A null bundle skips the collection, the animations and the grant.
            if (currentModel == null)
            {
                return;
            }

            var rewardModel = m_dailyRewardOfferController.CalendarRewardController.GetCurrentReward(currentModel);

            Sprite rewardIcon = m_dailyRewardOfferController.GetSpriteFromReward(rewardModel.RewardType);
            string rewardLocalizedText = m_dailyRewardOfferController.ParseRewardText(rewardModel.RewardType, rewardModel.Count);

            DailyOfferMilestoneElement currentViewElement = m_viewModel.DailyCalendarRewardsList.Find(it => it.RewardDayIndex == currentModel.Day);
            currentViewElement.SetUpFlyingRewards(rewardIcon);
            currentViewElement.PlayRewardCollectAnimation();

            // The bundle is marked collected before the reward is granted through
            // CollectCurrentReward, which receives the icon and text built above.
            m_dailyRewardOfferController.CalendarRewardController.SetRewardCollected(currentModel);

            m_dailyRewardOfferController.CollectCurrentReward(
                rewardModel.RewardType,
                rewardModel.Count, rewardIcon, rewardLocalizedText);
        }
        #endregion

        #region Progress Bar View
        private void SetTempProgressBar()
        {
            // Both clamp bounds derive from DayProgress. The result is DayProgress - 1 when
            // DayProgress is one or more, and 0 when it is zero; for example, DayProgress 4 draws
            // 3 days.
            int currentDay = Mathf.Clamp(
                m_dailyRewardOfferController.CalendarRewardController.DayProgress - 1,
                0, m_dailyRewardOfferController.CalendarRewardController.DayProgress - 1);

            int maxDay = m_dailyRewardOfferController.CalendarRewardController.MaxDayProgress;

            float progressValue = CalculateProgressValue(currentDay, maxDay);

            SetProgressEndSize(CalculateSize(progressValue));
        }

        private async UniTask PlayProgressAnimation(bool isInstant)
        {
            int currentDay = m_dailyRewardOfferController.CalendarRewardController.DayProgress;
            // For a currentDay of one or more this is currentDay - 1, so the bar first snaps to
            // the previous day. For example, day 3 of 7 snaps to 2/7 (about 0.29), then after one
            // second grows to 3/7 (about 0.43).
            int backgroundCurrentDay = Mathf.Clamp(currentDay, 0, currentDay - 1);

            int maxDay = m_dailyRewardOfferController.CalendarRewardController.MaxDayProgress;

            float backgroundPrevProgressValue = CalculateProgressValue(backgroundCurrentDay, maxDay);

            SetProgressEndSize(CalculateSize(backgroundPrevProgressValue));

            await UniTask.Delay(TimeSpan.FromSeconds(1));

            float progressValue = CalculateProgressValue(currentDay, maxDay);

            // Hides the bar for a ratio at or below 0.01 rather than showing a sliver.
            UpdateProgressObjects(progressValue > MIN_SIZE_TOLLERANCE);
            Vector2 endSize = CalculateSize(progressValue);

            if (isInstant)
            {
                SetProgressEndSize(endSize);
            }
            else
            {
                AnimateProgressBar(endSize);
            }
        }

        private float CalculateProgressValue(int currentDay, int maxDay)
        {
            // The cast to float comes first so that, for example, 3 / 7 gives about 0.43 rather
            // than integer 0.
            return (float)currentDay / maxDay;
        }

        private Vector2 CalculateSize(float progressValue)
        {
            // Only the width scales with progress; the height stays at the maximum.
            return new Vector2(m_viewModel.ProgressBarMaxSize.x * progressValue, m_viewModel.ProgressBarMaxSize.y);
        }

        private void UpdateProgressObjects(bool activationStatus)
        {
            m_viewModel.ProgressBarRect.gameObject.SetActive(activationStatus);
        }

        private void AnimateProgressBar(Vector2 endSize)
        {
            m_viewModel.ProgressBarRect.DOSizeDelta(endSize, m_viewModel.ProgressBarFillSpeed)
                .SetEase(m_viewModel.ProgressBarFillEase)
                .OnComplete(() => SetProgressEndSize(endSize))
                .SetAutoKill(true);
        }

        private void SetProgressEndSize(Vector2 endSize)
        {
            m_viewModel.ProgressBarRect.sizeDelta = endSize;
        }
        #endregion

        #region Tap To Continue Section
        public void OnTapToContinueButtonClick()
        {
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow);
            // Closes this popup and opens the tarot popup, passing along the same close-or-trigger
            // callback.
            m_eventHolder.OnShowTaroOfferPopup(m_dailyOfferRuntimeData.OnCloseOrTriggerAction);
        }
        #endregion

        private void ChangeTapToViewState(bool isActive)
        {
            if (isActive)
            {
                m_viewModel.TapToController.gameObject.SetActive(true);
                m_viewModel.TapToController.PlayScalePulseAnimation();
            }
            else
            {
                // Stops the running pulse routine before deactivating the object.
                m_viewModel.TapToController.EndCurrentRoutine();
                m_viewModel.TapToController.gameObject.SetActive(false);
            }
        }
    }
}
