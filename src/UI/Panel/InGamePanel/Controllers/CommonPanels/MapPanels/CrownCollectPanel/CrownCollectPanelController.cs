/*
 * Shows a chapter's crown progress on the map: a bar sized by crowns over MAX_CROWNS_COUNT, a
 * "current/max" label, a reward chest button and a timed tip listing the rewards. The chapter
 * comes from GetMapIndex, the achievement is the crown achievement targeting that chapter, and the
 * shown count is read from game state under a per-chapter key. In the game scene, when the stored
 * count differs from the chapter's target, a DOTween sequence grows the bar to the target. It then
 * saves the target and, at MAX_CROWNS_COUNT or more, spawns an animated chest that grants the
 * achievement's rewards. A second path spawns a separate animated bar object whose collect
 * animation ends in the same reward check. m_onFinishOrTrigger is the shared completion callback.
 */
namespace UI.Panel.InGamePanel.Controllers.CommonPanels.MapPanels.CrownCollectPanel
{
    using Assets.Scripts.System.DataBase.Models.Achievements.MainAchievements.Chapter_Crown_Achievements;
    using Assets.Scripts.System.DataBase.Models.Achievements;
    using Assets.Scripts.System.DataBase.Tools;
    using Assets.Scripts.System.DataBase;
    using Assets.Scripts.System.Tools;
    using Assets.Scripts.System.Application;
    using Cysharp.Threading.Tasks;
    using DG.Tweening;
    using System;
    using System.DataBase.Models.Achievements;
    using UI.Panel.InGamePanel.Models.MapModels;
    using UI.Window.AnimatedRewardController.ChestAnimation;
    using UnityEngine;
    using Assets.Scripts.UI.Panel.InGamePanel.Controllers.CommonPanels.MapPanels.CrownCollectPanel;
    using Assets.Scripts.UI.Spine_Elements.CrownCollectController;
    using Assets.Scripts.System.DataBase.Models.Level;

    public class CrownCollectPanelController : InGamePanelState
    {
        private readonly CrownCollectViewModel m_crownCollectViewModel;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private readonly LevelDataController m_levelDataController;
        private readonly AchievementsManager m_achievementsManager;
        private readonly DataBaseHolder m_dataBaseHolder;

        private CrownAchievement m_currentAchievement;
        /// <summary>
        /// Callback stored by UpdateCrownsProgressBar. It is invoked when the count already matches
        /// the target, when the reward check finds fewer than the maximum, or by the chest
        /// animation. It is null during the check run from Initialize until the first update event.
        /// </summary>
        private Action m_onFinishOrTrigger;
        private SessionDataContainer m_sessionDataContainer;
        private Sequence m_rewardDisplaySequence;
        private Sequence m_barFillSequence;
        /// <summary>
        /// Animated bar instance, spawned lazily by the event handlers and removed through the
        /// destroy event whenever the static progress is reinitialized.
        /// </summary>
        private AnimatedCrownCollectController m_animatedCrownProgressBar;

        public CrownCollectPanelController(CrownCollectViewModel crownCollectViewModel) : base()
        {
            m_crownCollectViewModel = crownCollectViewModel;
            m_eventHolder = ApplicationContainer.Instance.EventHolder;
            m_globalConst = ApplicationContainer.Instance.GlobalConst;
            m_levelDataController = ApplicationContainer.Instance.DataBaseHolder.LevelDataController;
            m_achievementsManager = ApplicationContainer.Instance.AchievementsManager;
            m_dataBaseHolder = ApplicationContainer.Instance.DataBaseHolder;
            m_sessionDataContainer = ApplicationContainer.Instance.DataBaseHolder.SessionData;
        }

        public override void Initialize()
        {
            base.Initialize();
            InitializeButtons();
            InitializeEvents();
            // Progress panels are set up before CheckCurrentCrownsProgress, which may start the
            // fill animation and reward check against them.
            InitializeCurrentCrownProgress();
            CheckCurrentCrownsProgress();
        }

        public override void Enter()
        {
            base.Enter();
            InitializeCurrentCrownProgress();
        }

        public override void Exit()
        {
            base.Exit();
            // Killing the fill sequence before it completes skips its callback, so the new count
            // is not saved and the reward check does not run for that visit.
            DisposeDoTween();
        }

        public override void Dispose()
        {
            base.Dispose();
            DisposeButtons();
            DisposeEvents();
        }

        private void InitializeButtons()
        {
            m_crownCollectViewModel.SliderButton.onClick.AddListener(OnSliderButtonClick);
            m_crownCollectViewModel.RewardChestButton.onClick.AddListener(OnRewardButtonClick);
        }

        private void InitializeEvents()
        {
            m_eventHolder.OnInitializeCurrentCrownProgressEvent += InitializeCurrentCrownProgress;
            m_eventHolder.OnUpdateChapterCrownsProgressBarEvent += UpdateCrownsProgressBar;
            m_eventHolder.OnIngamePanelElementsMoveEvent += ChapterSwitchAnimation;
            m_eventHolder.OnTriggerCrownStarParticleEvent += TriggerStarParticle;
            m_eventHolder.OnSpawnCrownProgressBarEvent += SpawnAnimatedProgressBar;
            m_eventHolder.OnActivateAnimatedProgressBarFillEvent += ActivateAnimatedProgressBarFill;
        }

        private void DisposeButtons()
        {
            m_crownCollectViewModel.SliderButton.onClick.RemoveListener(OnSliderButtonClick);
            m_crownCollectViewModel.RewardChestButton.onClick.RemoveListener(OnRewardButtonClick);
        }

        private void DisposeEvents()
        {
            if (m_eventHolder == null)
            {
                return;
            }

            m_eventHolder.OnInitializeCurrentCrownProgressEvent -= InitializeCurrentCrownProgress;
            m_eventHolder.OnUpdateChapterCrownsProgressBarEvent -= UpdateCrownsProgressBar;
            m_eventHolder.OnIngamePanelElementsMoveEvent -= ChapterSwitchAnimation;
            m_eventHolder.OnTriggerCrownStarParticleEvent -= TriggerStarParticle;
            m_eventHolder.OnSpawnCrownProgressBarEvent -= SpawnAnimatedProgressBar;
            m_eventHolder.OnActivateAnimatedProgressBarFillEvent -= ActivateAnimatedProgressBarFill;
        }

        private void DisposeDoTween() 
        {
            m_barFillSequence.Kill();
            m_rewardDisplaySequence.Kill();
        }

        private void UpdateCrownsProgressBar(Action onFinishOrTrigger)
        {
            m_onFinishOrTrigger = onFinishOrTrigger;
            CheckCurrentCrownsProgress();
        }

        /// <summary>
        /// Looks up the crown achievement whose TargetChapter equals the current chapter;
        /// m_currentAchievement becomes null when there is none.
        /// </summary>
        private void InitializeCurrentAchievement()
        {
            int currentIndex = GetMapIndex();
            m_currentAchievement = m_achievementsManager.GetCrownAchievements().Find(achievement => achievement.TargetChapter == currentIndex);

            if (m_currentAchievement == null)
            {
                Debug.Log($"NO ACHIEVEMENT FOR CHAPTER NUMBER {currentIndex}");
            }
        }

        private void InitializeCurrentCrownProgress(Action onFinish = null)
        {
            string bar_played_flag = ApplicationContainer.Instance.GlobalConst.ANIM_CROWN_BAR_PLAYED;
            // First-level case: when the animated bar has never been spawned and exactly one level
            // is complete, it returns before touching any panel or the current achievement,
            // leaving the display to the animated bar path.
            if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(bar_played_flag))
            {
                if (m_levelDataController.GetLevelCountComplete() == 1)
                {
                    onFinish?.Invoke();
                    return;
                }
            }

            // Removes an animated bar spawned earlier through the destroy event so the static
            // panel represents progress again.
            if (m_animatedCrownProgressBar != null)
            {
                ApplicationContainer.Instance.EventHolder.OnDestroyObject(m_animatedCrownProgressBar.gameObject);
            }

            InitializeCurrentAchievement();

            if (m_currentAchievement == null)
            {
                onFinish?.Invoke();
                return;
            }

            // The panel and chest are hidden once the reward is claimed or while no level is
            // complete.
            if (m_currentAchievement.IsRewardClaimed() || m_levelDataController.GetLevelCountComplete() <= 0)
            {
                SetProgressPanelActivity(false);
                SetChestDisplayActivity(false);
                onFinish?.Invoke();
                return;
            }

            SetProgressPanelActivity(true);
            SetChestDisplayActivity(true);
            onFinish?.Invoke();
        }

        /// <summary>
        /// Example: target 3 and stored 1 set the label to "1/max" and the bar to the width for 1.
        /// In the game scene the bar then animates to 3; in any other scene it stops there without
        /// invoking the callback.
        /// </summary>
        private void CheckCurrentCrownsProgress()
        {
            int currentMapIndex = GetMapIndex();
            string crownCounterId = $"{m_globalConst.COLLECTED_CROWNS_BY_CHAPTER}{currentMapIndex}";
            int targetCrownsCount = m_levelDataController.GetCrownsCountByChapter(currentMapIndex);
            int currentCrownsCount = m_dataBaseHolder.GameState.GetStateIntValue(crownCounterId, 0);

            SetCrownCountText(currentCrownsCount);
            SetProgressBarValue(currentCrownsCount);

            // Equal counts mean nothing is left to animate, so the completion callback runs at
            // once.
            if (currentCrownsCount == targetCrownsCount)
            {
                m_onFinishOrTrigger?.Invoke();
                return;
            }

            if (ApplicationContainer.Instance.ApplicationController.CurrentScene != SceneLoaded.Game)
            {
                return;
            }

            TriggerBarFillAnimation(targetCrownsCount);
        }

        private int GetMapIndex()
        {
            // CurrentMapChapter is offset by one. When the result is 0 or less, the fallback is
            // the smaller of the current puzzle and map indices plus one: puzzle 2 and map 4 give
            // chapter 3.
            int mapIndex = m_sessionDataContainer.CurrentMapChapter + 1;

            if (mapIndex <= 0)
            {
                int currentPuzzleIndex = m_levelDataController.GetCurrentPuzzleIndex();
                int currentMapIndex = m_levelDataController.GetCurrentMapIndex();
                mapIndex = Mathf.Min(currentPuzzleIndex, currentMapIndex) + 1;
            }

            return mapIndex;
        }

        private void SetCrownCountText(int currentCrownsCount)
        {
            m_crownCollectViewModel.CurrentCrownsText.text = $"{currentCrownsCount}/{m_crownCollectViewModel.MAX_CROWNS_COUNT}";
        }

        private void SetProgressBarValue(int currentCrownsCount)
        {
            m_crownCollectViewModel.LeftSliderEdge.SetActive(false);
            // Width is proportional to crowns: 2 of 5 crowns with a maximum width of 400 gives
            // 160. The height is kept, and the left edge stays hidden at 0 crowns.
            float fillRatio = (float)currentCrownsCount / m_crownCollectViewModel.MAX_CROWNS_COUNT;
            m_crownCollectViewModel.ProgressBarSliderRect.sizeDelta = new Vector2(
                m_crownCollectViewModel.MAX_PROGRESS_BAR_WIDTH * fillRatio,
                m_crownCollectViewModel.ProgressBarSliderRect.sizeDelta.y);

            if (currentCrownsCount <= 0)
            {
                return;
            }

            m_crownCollectViewModel.LeftSliderEdge.SetActive(true);
        }

        private void TriggerBarFillAnimation(int endCrownsValue)
        {
            // The left edge is shown up front even when the target is 0. The ratio is not clamped,
            // so a target above the maximum widens the bar past MAX_PROGRESS_BAR_WIDTH.
            m_crownCollectViewModel.LeftSliderEdge.SetActive(true);
            float endFillRatio = (float)endCrownsValue / m_crownCollectViewModel.MAX_CROWNS_COUNT;
            Vector2 endSize = new Vector2(
                m_crownCollectViewModel.MAX_PROGRESS_BAR_WIDTH * endFillRatio,
                m_crownCollectViewModel.ProgressBarSliderRect.sizeDelta.y);

            m_barFillSequence = DOTween.Sequence();
            // Runs a one-second pause, then the width tween from the current size to the target
            // size, then the label update and reward check.
            m_barFillSequence.AppendInterval(1.0f);

            m_barFillSequence.Append(m_crownCollectViewModel.ProgressBarSliderRect.DOSizeDelta(
                    endSize,
                    m_crownCollectViewModel.ProgressBarFillDuration));

            m_barFillSequence.AppendCallback(() =>
            {
                SetCrownCountText(endCrownsValue);
                CheckForCrownReward();
            });
        }

        private void CheckForCrownReward()
        {
            // This uses GetMapIndex, so the key matches the one read by CheckCurrentCrownsProgress.
            int currentMapIndex = GetMapIndex();

            string crownsCountKey = $"{m_globalConst.COLLECTED_CROWNS_BY_CHAPTER}{currentMapIndex}";
            int crownsCount = m_levelDataController.GetCrownsCountByChapter(currentMapIndex);
            // Saving the chapter target as the collected count makes later checks see equal counts
            // and skip the animation.
            m_dataBaseHolder.GameState.SetState(crownsCountKey, crownsCount);


            // Below the maximum there is no chest, so the flow ends with the callback.
            if (crownsCount < m_crownCollectViewModel.MAX_CROWNS_COUNT)
            {
                m_onFinishOrTrigger?.Invoke();
                return;
            }

            // Without an achievement the check returns without invoking the callback.
            if (m_currentAchievement == null)
            {
                return;
            }

            SetChestDisplayActivity(false);
            ActivateGift();
        }

        private void ActivateGift()
        {
            // The chest is spawned under the windows transform at its position and given the chest
            // button position, the reward list, the completion callback, and an action that hides
            // the progress panel.
            Transform windowTransform = ApplicationContainer.Instance.UIController.WindowsTransform;
            var animatedRewardObject = m_eventHolder.OnCreateInGamePanelNewObject(
                m_crownCollectViewModel.AnimatedChestPrefab.gameObject,
                windowTransform.position,
                Quaternion.identity,
                windowTransform).GetComponent<ChestAnimatedRewardController>();

            animatedRewardObject.InitializeForMapAnimation(
                m_crownCollectViewModel.RewardChestButton.transform.position, 
                m_currentAchievement.RewardModels, 
                m_onFinishOrTrigger,
                () =>
                {
                    SetProgressPanelActivity(false);
                });

            animatedRewardObject.StartRewardAnimationSequence();
            // Rewards are claimed right after the animation sequence is started, not from its
            // callbacks.
            m_currentAchievement.ClaimRewards();
        }

        private void OnSliderButtonClick()
        {
            m_eventHolder.OnShowCrownCollectionCoreLoopWindow();
        }

        private void OnRewardButtonClick()
        {
            EnableRewardTip();
            DisplayCurrentRewards();
            ActivateTipSequence();
        }

        private void EnableRewardTip()
        {
            m_crownCollectViewModel.RewardsTipHolder.SetActive(true);
        }

        /// <summary>
        /// Tip slot i shows reward model i, so this needs a current achievement with at least as
        /// many reward models as tip slots.
        /// </summary>
        private void DisplayCurrentRewards()
        {
            if (m_crownCollectViewModel.TipRewardsList == null)
            {
                return;
            }

            for(int i = 0; i < m_crownCollectViewModel.TipRewardsList.Count; i++)
            {
                m_crownCollectViewModel.TipRewardsList[i].InitializeReward(m_currentAchievement.RewardModels[i]);
            }
        }

        /// <summary>
        /// When shown, the label and bar are filled from the stored count, not from the chapter
        /// target.
        /// </summary>
        private void SetProgressPanelActivity(bool isActive)
        {
            m_crownCollectViewModel.CrownCollectPanelHolder.SetActive(isActive);

            if (!isActive)
            {
                return;
            }

            int currentMapIndex = GetMapIndex();
            string crownCounterId = $"{m_globalConst.COLLECTED_CROWNS_BY_CHAPTER}{currentMapIndex}";
            int crownsCount = m_dataBaseHolder.GameState.GetStateIntValue(crownCounterId, 0);

            SetCrownCountText(crownsCount);
            SetProgressBarValue(crownsCount);
        }

        private void SetChestDisplayActivity(bool isActive)
        {
            m_crownCollectViewModel.RewardChestButton.gameObject.SetActive(isActive);
        }

        private void ChapterSwitchAnimation(bool isSwitching)
        {
            // Only the start of a chapter switch hides the tip; a running tip sequence still calls
            // DisableRewardTip later.
            if (!isSwitching)
            {
                return;
            }

            DisableRewardTip();
        }

        private void DisableRewardTip()
        {
            m_crownCollectViewModel.RewardsTipHolder.SetActive(false);
        }

        private void TriggerStarParticle(Vector3 startPosition)
        {
            // The star is created without a parent and placed at the world start position. It is
            // then moved under the Effects transform with unit scale and flies to the star end
            // position with no completion callback.
            CrownFlyController animatedCrownStar = ApplicationContainer.Instance.EventHolder.OnCreateInGamePanelNewObjectNoParent(
                m_crownCollectViewModel.AnimatedStarParticleObject).GetComponent<CrownFlyController>();

            animatedCrownStar.transform.position = startPosition;
            animatedCrownStar.transform.SetParent(ApplicationContainer.Instance.UIController.Effects);
            animatedCrownStar.transform.localScale = Vector3.one;
            animatedCrownStar.Initialize(animatedCrownStar.transform.position, m_crownCollectViewModel.StarEndFlyPosition.transform.position, null);
        }

        private void ActivateTipSequence()
        {
            // Each click builds a new sequence and overwrites the field; a sequence from an
            // earlier click keeps running and hides the tip at its own time.
            m_rewardDisplaySequence = DOTween.Sequence();
            m_rewardDisplaySequence.AppendInterval(m_crownCollectViewModel.TipDisplayDuration);
            m_rewardDisplaySequence.AppendCallback(DisableRewardTip);
        }

        private void SpawnAnimatedProgressBar(Action onFinish)
        {
            if(m_animatedCrownProgressBar == null)
            {
                m_animatedCrownProgressBar = SpawnAnimatedProgressBar();
            }

            // Reuses the existing animated bar if there is one and plays its appear animation with
            // the caller's callback.
            m_animatedCrownProgressBar.RunAnimation(CrownCollectAnimationType.Appear, onFinish);
        }

        private void ActivateAnimatedProgressBarFill(Action onFinish)
        {
            if (m_animatedCrownProgressBar == null)
            {
                m_animatedCrownProgressBar = SpawnAnimatedProgressBar();
            }

            // Delegate combination runs the caller's callback first and CheckForCrownReward second
            // when the collect animation reports completion.
            onFinish += CheckForCrownReward;
            m_animatedCrownProgressBar.RunAnimation(CrownCollectAnimationType.Collect, onFinish);
        }

        private AnimatedCrownCollectController SpawnAnimatedProgressBar()
        {
            string bar_played_flag = ApplicationContainer.Instance.GlobalConst.ANIM_CROWN_BAR_PLAYED;
            // Setting this flag is what InitializeCurrentCrownProgress checks with HasKey, so
            // after the first spawn the first-level early return no longer applies.
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(bar_played_flag, 1);

            return ApplicationContainer.Instance.EventHolder.OnCreateInGamePanelNewObject(
                m_crownCollectViewModel.AnimatedProgressBar.gameObject,
                m_crownCollectViewModel.SpawnObjectHolder.transform.position,
                Quaternion.identity,
                m_crownCollectViewModel.SpawnObjectHolder.transform).GetComponent<AnimatedCrownCollectController>();
        }
    }
}
