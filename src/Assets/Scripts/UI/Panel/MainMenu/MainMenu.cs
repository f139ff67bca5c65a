/*
 * Main menu panel. On show it plays menu music, animates the logo and buttons, may show a
 * removed-boosters window and triggers the resource download check. While bundles download, events
 * queue target percentages, and each target is animated in turn as bar width plus percentage text.
 * When the queue is empty and progress has reached 1, the bar is hidden and the buttons return.
 * The Play button opens the season window when a season or final-story key exists. Otherwise it
 * shows the loading screen and goes either to the first-time story or to the map. Event
 * subscriptions are added in Initialize and removed in Close.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Assets.Scripts.System.Application;
using I2.Loc;

namespace Assets.Scripts.UI.Panel.MainMenu
{
    public class MainMenu : ObjectPanel
    {
        [SerializeField]
        private Image m_logo;
        [SerializeField]
        private RectTransform m_logoRect;
        [SerializeField]
        private Transform m_logoTarget;
        [SerializeField]
        private Image m_playButton;
        [SerializeField]
        private Image m_optionsButton;

        [SerializeField]
        private GameObject m_assetBundleLoadingHolder;
        [SerializeField]
        private RectTransform m_bundleProgressRect;
        [SerializeField]
        private TextMeshProUGUI m_progressText;
        [Header("Asset Bundle Loading")]
        readonly float BUNDLE_LOADING_MAX_WIDHT = 548.0f;
        /// <summary>
        /// Small starting width, so the bar is visible before the first percentage arrives.
        /// </summary>
        readonly float BUNDLE_START_LOADING_WIDHT = 6.0f;
        /// <summary>
        /// EndProgressLoading hides the bar only once the displayed value has reached this.
        /// </summary>
        readonly float MAX_LOADING_PROGRESS_VALUE = 1.0f;
        [SerializeField]
        private float m_loadingSectionAnimationDuration = 2.0f;
        /// <summary>
        /// Non-null while a step is running; its completion callback sets it back to null before
        /// chaining the next step.
        /// </summary>
        Sequence m_bundleLoadingSequence;
        /// <summary>
        /// Targets wait here in arrival order, so updates that arrive faster than the animation are
        /// played one after another instead of interrupting it.
        /// </summary>
        Queue<float> m_bundleLoadingPercentageQueue = new();
        /// <summary>
        /// Value currently shown in the text, updated every tween frame; it becomes the start value
        /// of the next step.
        /// </summary>
        float m_currentProgressValue;
        /// <summary>
        /// Target of the step in progress, taken from the queue.
        /// </summary>
        float m_currentEndProgressValue;

        public override void Initialize()
        {
            base.Initialize();
          InitEvents();
        }

        public override void Close()
        {
            base.Close();
            DisposeEvents();
        }

        public override void Show()
        {
            base.Show();
            PlayLogoAnimation();
            ShowRemovedBoostersWindowIfNeeded();
            ApplicationContainer.Instance.AutoUpdatesVersion.AddStarForPlayers();

            // CheckVersion runs only when DownloadSetsIfNeeded returns true.
            if (ApplicationContainer.Instance.ResourceService.DownloadSetsIfNeeded())
            {
               ApplicationContainer.Instance.AutoUpdatesVersion.CheckVersion();
            }
        }

        private void InitEvents()
        {
            ApplicationContainer.Instance.EventHolder.OnSetDownloadCompleteEvent += BundlesPreloadComplete;
            ApplicationContainer.Instance.EventHolder.OnStartProgressLoadingEvent += StartProgressLoading;
            ApplicationContainer.Instance.EventHolder.OnSetDownloadPercentageUpdateEvent += UpdateProgressbar;
        }

        private void DisposeEvents()
        {
            // During teardown the container may already be gone; the method then returns without
            // unsubscribing.
            if (ApplicationContainer.Instance == null)
            {
                return;
            }

            ApplicationContainer.Instance.EventHolder.OnSetDownloadCompleteEvent -= BundlesPreloadComplete;
            ApplicationContainer.Instance.EventHolder.OnStartProgressLoadingEvent -= StartProgressLoading;
            ApplicationContainer.Instance.EventHolder.OnSetDownloadPercentageUpdateEvent -= UpdateProgressbar;
        }

        private void BundlesPreloadComplete()
        {
            Debug.Log("[Addressable] Main menu: bundle preload complete, enable buttons");
        }

        private void UpdateProgressbar(float percent)
        {
            // Every update is queued; it starts at once only if no step is running.
            m_bundleLoadingPercentageQueue.Enqueue(percent);
            TryStartNextBundleProgress();
        }

        private void RunBundleLoadingProgress()
        {
            // Callers only reach this method when the queue is non-empty, which matters because
            // Queue.Dequeue throws on an empty queue.
            m_currentEndProgressValue = m_bundleLoadingPercentageQueue.Dequeue();
            m_bundleLoadingSequence = DOTween.Sequence();
            m_bundleLoadingSequence.SetRecyclable(true);
            m_bundleLoadingSequence.Append(PlayProgressBarAnimation());
            // Join runs the text tween in parallel with the bar tween, and the callback fires
            // after both have finished.
            m_bundleLoadingSequence.Join(PlayProgressTextAnimation());
            m_bundleLoadingSequence.AppendCallback(() =>
            {
                m_bundleLoadingSequence = null;
                TryStartNextBundleProgress();
            });
        }

        private Tween PlayProgressBarAnimation()
        {
            // The width is set from the absolute target, not from a difference, so out-of-order
            // percentages move the bar backwards.
            Vector2 bundleTargetSize = new Vector2(BUNDLE_LOADING_MAX_WIDHT * m_currentEndProgressValue, m_bundleProgressRect.sizeDelta.y);
            return m_bundleProgressRect.DOSizeDelta(bundleTargetSize, m_loadingSectionAnimationDuration).SetRecyclable(true);
        }

        private Tweener PlayProgressTextAnimation()
        {
            return DOVirtual.Float(m_currentProgressValue, m_currentEndProgressValue, m_loadingSectionAnimationDuration, (float newValue) =>
            {
                m_currentProgressValue = newValue;
                // Convert.ToInt32 rounds to the nearest integer, sending exact halves to even:
                // 0.456 shows 46%, and 0.125 shows 12%.
                int convertedProgress = Convert.ToInt32(m_currentProgressValue * 100);
                m_progressText.text = $"{convertedProgress}%";
            });
        }

        private void TryStartNextBundleProgress()
        {
            // A running step chains the next one itself when it finishes.
            if (m_bundleLoadingSequence != null && m_bundleLoadingSequence.IsPlaying())
            {
                return;
            }

            if (m_bundleLoadingPercentageQueue.Count > 0)
            {
                RunBundleLoadingProgress();
                return;
            }

            // Reached when the queue is drained; EndProgressLoading acts only if progress has
            // reached 1.
            EndProgressLoading();
        }

        /// <summary>
        /// Hides the buttons during the download and zeroes both values, so the text counts up from
        /// 0%.
        /// </summary>
        private void StartProgressLoading()
        {
            Vector2 bundleTargetSize = new Vector2(BUNDLE_START_LOADING_WIDHT, m_bundleProgressRect.sizeDelta.y);
            m_bundleProgressRect.sizeDelta = bundleTargetSize;
            m_assetBundleLoadingHolder.SetActive(true);

            m_playButton.gameObject.SetActive(false);
            m_optionsButton.gameObject.SetActive(false);
            m_currentProgressValue = 0.0f;
            m_currentEndProgressValue = 0.0f;
        }

        private void EndProgressLoading()
        {
            // If the queue drains at, for example, 0.7, the bar stays visible and waits for
            // further updates.
            if (m_currentProgressValue < MAX_LOADING_PROGRESS_VALUE)
            {
                return;
            }

            m_assetBundleLoadingHolder.SetActive(false);
            m_playButton.gameObject.SetActive(true);
            m_optionsButton.gameObject.SetActive(true);
            m_currentProgressValue = 0.0f;
            m_currentEndProgressValue = 0.0f;
            m_bundleLoadingPercentageQueue.Clear();
            // Repeats the same star and version checks that Show performs, now that the download
            // has finished.
            ApplicationContainer.Instance.AutoUpdatesVersion.AddStarForPlayers();

            if (ApplicationContainer.Instance.ResourceService.DownloadSetsIfNeeded())
            {
                ApplicationContainer.Instance.AutoUpdatesVersion.CheckVersion();
            }
        }

        private void PlayLogoAnimation()
        {
            // Moves the menu to the front so it draws over its sibling panels.
            transform.SetAsLastSibling();
            ApplicationContainer.Instance.AudioController.PlayMusic(MusicTrackList.main_menu.ToString());

            // The move and the punch scale both last 2 s; when the punch ends, the scale snaps
            // back to the target scale.
            m_logoRect.transform.DOMove(m_logoTarget.transform.position, 2).SetEase(Ease.InOutElastic);
            m_logoRect.transform.DOPunchScale(m_logoTarget.transform.localScale / 10, 2, 10, 1).OnComplete(delegate ()
            {
                m_logoRect.transform.DOScale(m_logoTarget.transform.localScale, 0.1f);
            });

            UnfadeAnimation();
            m_logoRect.transform.DOScale(m_logoTarget.transform.localScale, 0.1f);
        }

        private void UnfadeAnimation()
        {
            // After a 1 s delay, both buttons fade to opaque white and grow to scale 1 over 0.7 s;
            // their starting colour and scale come from the scene setup.
            m_logoRect.transform.DOScale(m_logoTarget.transform.localScale, 0.1f).SetDelay(1f);
            m_playButton.DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.7f).SetDelay(1f);
            m_optionsButton.DOColor(new Color(1.0f, 1.0f, 1.0f, 1.0f), 0.7f).SetDelay(1f);

            m_playButton.transform.DOScale(1f, 0.7f).SetDelay(1f);
            m_optionsButton.transform.DOScale(1f, 0.7f).SetDelay(1f);
        }

        public void OnPlayButtonClick()
        {
            ApplicationContainer.Instance.EnergyController.Initialize();
            // Kills every running DOTween tween, including the logo and bundle progress tweens,
            // before leaving the menu.
            DOTween.KillAll();
            ApplicationContainer.Instance.EventHolder.OnCheckAutoCompleteTutorial();

            // first way for system is when user click on play button , and system player find in db value ACTIVE_SEASON
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.ACTIVE_SEASON))
            {
                SwitchUIElements(false);
                ApplicationContainer.Instance.EventHolder.OnShowSisonWindow(this, OnSeasonWindowClose);
                return;
            }

            // second way for system is when user finish puzzled of story
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_FINALSTORY))
            {
                // Stores an active season, so later clicks take the first branch directly.
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.ACTIVE_SEASON, 1);
                SwitchUIElements(false);
                ApplicationContainer.Instance.EventHolder.OnShowSisonWindow(this, OnSeasonWindowClose);
                return;
            }

            // Reached only when neither season key exists.
            ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentSeason = 1;

            ApplicationContainer.Instance.DataBaseHolder.LevelDataController.LoadPazzleIndex();

            ApplicationContainer.Instance.EventHolder.ShowLoadingScreen();
            ApplicationContainer.Instance.EventHolder.OnCloseAllWindows();
            ApplicationContainer.Instance.EventHolder.OnPlayButtonClick();
            ApplicationContainer.Instance.EventHolder.OnGenerateLocalLeaderboard();

            // With no FIRST_ENTER key, the enter counter starts at 1, the profile time is saved
            // and the loading screen shows the story once it fills.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.FIRST_ENTER))
            {
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.COUNT_ENTER_GAME, 1);
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PROFILE_CREATION_TIME, DateTime.UtcNow.ToString());
                ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(ShowStory);
            }
            else
            {
                ApplicationContainer.Instance.EventHolder.ShowLoadingScreen();
                // A missing counter reads as 1, so the first counted return stores 2.
                int count = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.COUNT_ENTER_GAME, 1);
                count++;
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.COUNT_ENTER_GAME, count);

                // Players with fewer than two completed levels who have not yet entered star
                // building also get the first-play and map-active events.
                if (ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() < 2 &&
                    ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(ApplicationContainer.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST, 0) == 0)
                {
                    ApplicationContainer.Instance.EventHolder.OnFirstPlay();
                    ApplicationContainer.Instance.EventHolder.OnExitToMap(false);
                    ApplicationContainer.Instance.EventHolder.OnLoadMap(ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex(), false);
                    ApplicationContainer.Instance.EventHolder.OnMapActive();
                }
                else
                {
                    ApplicationContainer.Instance.EventHolder.OnExitToMap(false);
                    ApplicationContainer.Instance.EventHolder.OnLoadMap(ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex(), false);
                }

                // Guards against a missing loading screen, unlike the first-enter branch above.
                if (ApplicationContainer.Instance.UIController.Loadingscreen != null)
                {
                    ApplicationContainer.Instance.UIController.Loadingscreen.FinalizeLoading(null);
                }

                ApplicationContainer.Instance.ApplicationController.IsPlaying = true;
                // Backfills a creation time for profiles saved without one.
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.PROFILE_CREATION_TIME))
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.PROFILE_CREATION_TIME, DateTime.UtcNow.ToString());
                }
            }

            // Both non-season routes close the menu once navigation has been requested.
            ApplicationContainer.Instance.EventHolder.OnClosePanel(this);
        }

        public void OnSettingButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.OnSettingButtonClick();
        }

        public void OnCreditsButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.OnCreditsButtonClick();
        }

        public void OnProfileButtonClick()
        {
            // Menu effects are switched off before the profile opens.
            ApplicationContainer.Instance.EventHolder.OnSetActiveMainMenuEffects(false);
            ApplicationContainer.Instance.EventHolder.OnProfileButtonClick();
        }

        public void OnExitButtonClick()
        {
            ApplicationContainer.Instance.EventHolder.OnExitButtonClick();
        }

        private void ShowStory()
        {
            ApplicationContainer.Instance.EventHolder.OnShowHistoryScren(true, null);
        }

        private void OnSeasonWindowClose()
        {
            SwitchUIElements(true);
        }

        /// <summary>
        /// Play, options and logo are hidden while the season window is open and restored by
        /// OnSeasonWindowClose.
        /// </summary>
        private void SwitchUIElements(bool isVisible)
        {
            m_playButton.gameObject.SetActive(isVisible);
            m_logo.gameObject.SetActive(isVisible);
            m_optionsButton.gameObject.SetActive(isVisible);
        }

        private void ShowRemovedBoostersWindowIfNeeded()
        {
            var boostMaxCombo = ApplicationContainer.Instance.DataBaseHolder.Profiles.GetBoostCountMaxCombo();
            // The window appears only for a positive saved max-combo count, which is passed along
            // with the conversion multiplier.
            if (boostMaxCombo <= 0)
            {
                return;
            }

            var title = I2.Loc.LocalizationManager.GetTranslation("common/boost_MaxCombo", true);
            ApplicationContainer.Instance.EventHolder.OnShowBoosterRemoveWindow(title, "max_combo", boostMaxCombo,
                ApplicationContainer.Instance.GlobalConst.REMOVED_BOOSTER_CONVERT_MULT);
        }
    }
}
