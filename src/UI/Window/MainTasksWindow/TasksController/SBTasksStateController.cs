/*
 * Runs the star-building tasks tab. On entry it reads the current chapter progress and menu data,
 * then builds the task elements, sizes the progress bar and shows the fix or improvement gift
 * markers. It also collects the rewards that belong to this chapter or location. Handlers
 * registered during initialization let other code ask for claimable gifts, grow the bar by one
 * step, toggle scroll input and highlight tutorial objects. InitializeState must run before Enter,
 * because it stores the star text and the gift tip controller that later steps use. Exit hides
 * gifts and destroys spawned tasks, and DisposeState removes the handlers.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.StarBuilding;
using DG.Tweening;
using System.DataBase.Models.Achievements;
using Scripts.System.Tools.DoubledSbReward.Abstractions;
using System.Tools.DoubledSbReward.Data;
using TMPro;
using UI.Window.AnimatedRewardController;
using UI.Window.MainTasksWindow.TasksController;
using UI.Window.MainTasksWindow.GiftTip;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.MainTasksWindow.TasksController
{
    public class SBTasksStateController : SbTabState
    {
        [SerializeField] float m_firstProgressDelayTime = .1f;

        /// <summary>
        /// Thresholds are fractions of chapter progress, where 1 is a finished chapter; they pick
        /// which bar state and which improvement gift markers are shown.
        /// </summary>
        private const float FIVE_PERCENT_VALUE = .05f;
        private const float THIRTY_PERCENT_VALUE = .30f;
        private const float SIXTY_PERCENT_VALUE = .60f;
        private const float HUNDRED_PERCENT_VALUE = 1f;
        /// <summary>
        /// Full bar width in UI units; a fraction f gives width 316 * f, so 0.5 gives 158.
        /// </summary>
        private const float MAX_PROGRESSBAR_WIDTH = 316;
        /// <summary>
        /// Step ids appended to TUTORIAL_STEP_NUMBER to form the GameState keys that ShowTutorial
        /// checks.
        /// </summary>
        private const int STAR_PANEL_TUTORIAL_ID = 3;
        private const int FIRST_PURCHASE_TUTORIAL_ID = 15;
        private const int SECOND_PURCHASE_TUTORIAL_ID = 22;
        /// <summary>
        /// Seconds the DOTween size tween in FillBar lasts.
        /// </summary>
        private const int PROGRESS_BAR_FILL_TIME = 1;

        private string m_tutorialLocalizationPath => Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_LOCALIZATION_PATH;
        private string m_tutorialStepKey => Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_KEY;

        /// <summary>
        /// Read from the container on every access rather than cached.
        /// </summary>
        private AchievementsManager m_achievementManager => Singleton<ApplicationContainer>.Instance.AchievementsManager;
        /// <summary>
        /// Builds a fresh WaitForSeconds from the serialized delay on every read.
        /// </summary>
        private WaitForSeconds m_firstProgressDelay => new WaitForSeconds(m_firstProgressDelayTime);

        [Header("Tasks Components")]
        [SerializeField] private TextMeshProUGUI m_chapterNumber;
        [SerializeField] private GameObject m_chapterTextObject;
        [SerializeField] private RectTransform m_taskElementsHolder;
        [SerializeField] private Image m_scrollBarViewport;

        [Header("Chapter Progress Bar")]
        [SerializeField] private GameObject m_leftFakeProgressIcon;
        [SerializeField] private GameObject m_rightFakeProgressIcon;
        [SerializeField] private RectTransform m_progressBarValue;
        [SerializeField] private GameObject m_improvementDividersHolder;
        
        [Header("Task Element Prefab")]
        [SerializeField] private TaskElement m_taskElementPrefab;

        [Header("Tutorial Task Elements")]
        [SerializeField] GameObject m_firstEnterTasksHolder;
        /// <summary>
        /// Prebuilt elements for the first-enter tutorial, paired by index with entries of
        /// m_itemMenuData.
        /// </summary>
        [SerializeField] List<TaskElement> m_firstEnterTasks;

        [Header("Fix Type Gift Components")]
        [SerializeField] private GameObject m_fixGiftHolder;
        [SerializeField] private GameObject m_fixGiftImage;

        [Header("Improve Type Gift Components")]
        [SerializeField] private GameObject m_improveGiftHolder;
        [SerializeField] private GameObject m_thirtyPercentGiftObject;
        [SerializeField] private GameObject m_sixtyPercentGiftObject;
        [SerializeField] private GameObject m_hundredPercentGiftObject;

        [Header("Gift Prize")]
        [SerializeField] AnimatedReward m_giftAnimatedReward;
        [Header("Gift Tip")]
        [SerializeField] GiftTipViewModel m_giftTipModel;

        /// <summary>
        /// Refreshed on every Enter; ShowTutorial and the task builders read it afterwards.
        /// </summary>
        private List<StarBuildingItemMenuData> m_itemMenuData;
        /// <summary>
        /// Recreated on each Enter, holding either spawned or prebuilt task elements.
        /// </summary>
        private List<TaskElement> m_currentTasks;
        private TextMeshProUGUI m_starCountText;

        private int m_currentChapterIndex;

        private ChapterTasksProgress m_currentChapterProgress;
        /// <summary>
        /// Created lazily by ActivateGift, which only spawns and plays a reward while this is still
        /// null.
        /// </summary>
        private AnimatedReward m_animatedRewardController;
        /// <summary>
        /// Set by GetGiftSpawnPosition just before the animated reward is initialized with it.
        /// </summary>
        private RewardGiftType m_currentRewardType;
        /// <summary>
        /// Filled by InitializeCurrentGift and kept across visits; the Contains checks there keep
        /// each reward in the list once.
        /// </summary>
        private List<SBRewardBase> m_currentGifts = new List<SBRewardBase> ();
        private GiftTipController m_giftTipController;

        /// <summary>
        /// Set from outside through ActiveMainTasks; the second first-enter tutorial highlight only
        /// fires while it is true.
        /// </summary>
        private bool m_isActiveMainTasks;

        public override void InitializeState(TextMeshProUGUI textComponent)
        {
            // The star text is stored here so every task element built later on Enter receives the
            // same component.
            base.InitializeState(textComponent);
            m_starCountText = textComponent;
            // Built before InitializeButtons, whose click lambdas call this controller.
            m_giftTipController = new GiftTipController(m_giftTipModel);
            m_giftTipController.Initialize();
            InitializeButtons();
            InitEvents();
        }

        public override void Enter()
        {
            base.Enter();
            // Must run first: it loads m_currentChapterProgress and m_itemMenuData, which task
            // building, ShowTutorial and gift collection all read.
            InitializeCurrentChapter();
            InitializeTaskElements();
            ShowTutorial();
            InitializeCurrentGift();
        }
        public override void Exit()
        {
            // Hiding every gift object here lets the next Enter show only the markers that the new
            // progress needs.
            base.Exit();
            DeactivateAllGifts();
            m_giftTipController.DisableGifts();
            // Spawned task elements are destroyed so the next Enter can rebuild them from fresh
            // menu data.
            ClearTab();
        }
        public override void DisposeState()
        {
            base.DisposeState();
            // Removes the same handlers InitEvents added, so the disposed state no longer receives
            // events.
            UnInitEvents();
        }
        public void ActiveMainTasks(bool state)
        {
            // Gates the second first-enter tutorial highlight in SwitchTutorialObjects.
            m_isActiveMainTasks = state;
        }
        private void InitEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckForSBGiftEvent += CheckIfGiftAvailable;
            // The manager's method is subscribed directly; the matching removal in UnInitEvents
            // works because delegate equality compares target and method, as long as the property
            // returns the same manager.
            Singleton<ApplicationContainer>.Instance.EventHolder.UpdateCurrentChapterProgress += m_achievementManager.UpdateGiftRewards;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowStarBuyTutorialEvent += ShowTutorial;
            Singleton<ApplicationContainer>.Instance.EventHolder.UpdateSBTaskProgressBarEvent += ActivateProgressBarFill;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivityEvent += SetScrollViewActivity;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
        }
        private void UnInitEvents()
        {
            // With no container singleton there is no event holder to unsubscribe from, so it
            // returns early.
            if (Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckForSBGiftEvent -= CheckIfGiftAvailable;
            Singleton<ApplicationContainer>.Instance.EventHolder.UpdateCurrentChapterProgress -= m_achievementManager.UpdateGiftRewards;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowStarBuyTutorialEvent -= ShowTutorial;
            Singleton<ApplicationContainer>.Instance.EventHolder.UpdateSBTaskProgressBarEvent -= ActivateProgressBarFill;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivityEvent -= SetScrollViewActivity;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
        }
        
        private void InitializeButtons()
        {
            // Each lambda looks up its gift at click time, so it sees m_currentGifts as filled by
            // the latest Enter; if nothing matches, Find returns null and that null is passed on.
            m_giftTipModel.GreenGiftButton.onClick.AddListener(() => 
            {
                m_giftTipController.OnTipPressed(RewardGiftType.GiftGreen, m_currentGifts.Find(it => it.CurrentType == SBRewardType.Improve && it.CurrentImproveType == RewardGiftType.GiftGreen));
            });
            m_giftTipModel.BlueGiftButton.onClick.AddListener(() => 
            {
                m_giftTipController.OnTipPressed(RewardGiftType.GiftBlue, m_currentGifts.Find(it => it.CurrentType == SBRewardType.Improve && it.CurrentImproveType == RewardGiftType.GiftBlue));
            });
            m_giftTipModel.RegularImproveGiftButton.onClick.AddListener(() => 
            {
                m_giftTipController.OnTipPressed(RewardGiftType.GiftRegular, m_currentGifts.Find(it => it.CurrentType == SBRewardType.Improve && it.CurrentImproveType == RewardGiftType.GiftRegular));
            });
            m_giftTipModel.RegularFixGiftButton.onClick.AddListener(() => 
            {
                // The fix button matches on reward type alone, so it takes the first fix reward in
                // the list, whichever chapter it belongs to.
                m_giftTipController.OnTipPressed(RewardGiftType.GiftRegular, m_currentGifts.Find(it => it.CurrentType == SBRewardType.Fix));
            });
        }

        private void InitializeCurrentChapter()
        {
            // The chapter number is zero-based; index 0 is shown as "1" below.
            m_currentChapterProgress = Singleton<ApplicationContainer>.Instance.EventHolder.GetCurrentChapterProgress();
            m_currentChapterIndex = m_currentChapterProgress.CurrentChapterNumber;
            m_itemMenuData = Singleton<ApplicationContainer>.Instance.EventHolder.GetStarBuildingMenuData();

            // Improvement stages have no chapter number, so the label object is hidden.
            if (m_currentChapterProgress.IsImprovementStage)
            {
                m_chapterTextObject.SetActive(false);
            }
            else
            {
                m_chapterTextObject.SetActive(true);
                m_chapterNumber.text = (m_currentChapterIndex + 1).ToString();
            }

            // The bar is sized from the freshly loaded progress before the gift markers are
            // chosen.
            UpdateChapterProgress();
            ActivateCurrentGiftHolder();
        }

        private void ActivateCurrentGiftHolder()
        {
            // Improvement stages show the divider marks and threshold gifts; fix stages show a
            // single gift image without dividers.
            if (m_currentChapterProgress.IsImprovementStage)
            {
                m_improveGiftHolder.SetActive(true);
                m_improvementDividersHolder.SetActive(true);
                ActivateImproveGiftObjects();
            }
            else
            {
                m_fixGiftHolder.SetActive(true);
                m_fixGiftImage.SetActive(true);
                m_improvementDividersHolder.SetActive(false);
            }
        }

        private void InitializeTaskElements()
        {
            m_currentTasks = new List<TaskElement>();

            // Regular tasks are spawned only after both first-enter tutorial keys hold nonzero
            // values; otherwise the prebuilt first-enter elements are used instead.
            if(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST) != 0 &&
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND) != 0)
            {
                m_taskElementsHolder.gameObject.SetActive(true);
                m_firstEnterTasksHolder.SetActive(false);
                
                for(int i = 0; i < m_itemMenuData.Count; i++)
                {
                    InitializeTask(m_itemMenuData[i]);
                }
            }
            else
            {
                m_taskElementsHolder.gameObject.SetActive(false);
                m_firstEnterTasksHolder.SetActive(true);
                // The loop runs over m_firstEnterTasks and indexes m_itemMenuData by the same i,
                // so the menu data needs at least as many entries as there are prebuilt tasks.
                for (int i = 0; i < m_firstEnterTasks.Count; i++)
                {
                    m_firstEnterTasks[i].InitializeTask(m_itemMenuData[i], m_starCountText);
                    m_currentTasks.Add(m_firstEnterTasks[i]);
                }
            }
        }

        private void InitializeTask(StarBuildingItemMenuData data)
        {
            // Parented under m_taskElementsHolder so that ClearTab finds and destroys it on Exit.
            TaskElement taskElementObject = Instantiate(m_taskElementPrefab, m_taskElementsHolder);
            taskElementObject.InitializeTask(data, m_starCountText);
            m_currentTasks.Add(taskElementObject);
        }

        private void UpdateChapterProgress()
        {
            if (m_currentChapterProgress == null)
            {
                return;
            }

            // Three cases: at 0 or below, the bar and icons are hidden. Above 0 and up to 0.05,
            // they are shown but the width is left as it was. Above 0.05, the width is scaled; for
            // example, 0.4 gives 316 * 0.4 = 126.4.
            if (m_currentChapterProgress.CurrentPercentValue <= 0)
            {
                m_progressBarValue.gameObject.SetActive(false);
                m_leftFakeProgressIcon.SetActive(false);
                m_rightFakeProgressIcon.SetActive(false);
            }
            else if (m_currentChapterProgress.CurrentPercentValue <= FIVE_PERCENT_VALUE)
            {
                m_leftFakeProgressIcon.SetActive(true);
                m_rightFakeProgressIcon.SetActive(true);
                m_progressBarValue.gameObject.SetActive(true);
            }
            else
            {
                m_leftFakeProgressIcon.SetActive(true);
                m_rightFakeProgressIcon.SetActive(true);
                m_progressBarValue.gameObject.SetActive(true);
                m_progressBarValue.sizeDelta = new Vector2(MAX_PROGRESSBAR_WIDTH * m_currentChapterProgress.CurrentPercentValue, m_progressBarValue.sizeDelta.y);
            }

        }

        private void ClearTab()
        {
            // Only children of m_taskElementsHolder are destroyed; the first-enter tasks live
            // under their own holder and stay. Unity's Destroy takes effect at the end of the
            // frame.
            foreach(RectTransform task in m_taskElementsHolder)
            {
                Destroy(task.gameObject);
            }
        }

        public void DeactivateAllGifts()
        {
            // Also hides the fix and improve holders, so the next ActivateCurrentGiftHolder call
            // decides again which one shows.
            m_improveGiftHolder.SetActive(false);
            m_fixGiftHolder.SetActive(false);
            m_thirtyPercentGiftObject.SetActive(false);
            m_sixtyPercentGiftObject.SetActive(false);
            m_hundredPercentGiftObject.SetActive(false);
        }

        private void ActivateImproveGiftObjects()
        {
            // Markers are shown for thresholds not yet reached. Below 0.3, all three show; at
            // 0.45, the sixty and hundred markers show; at 1.0 or above, none show.
            if(m_currentChapterProgress.CurrentPercentValue < THIRTY_PERCENT_VALUE)
            {
                m_thirtyPercentGiftObject.SetActive(true);
                m_sixtyPercentGiftObject.SetActive(true);
                m_hundredPercentGiftObject.SetActive(true);
                return;
            }
            if (m_currentChapterProgress.CurrentPercentValue < SIXTY_PERCENT_VALUE)
            {
                m_sixtyPercentGiftObject.SetActive(true);
                m_hundredPercentGiftObject.SetActive(true);
                return;

            }
            if (m_currentChapterProgress.CurrentPercentValue < HUNDRED_PERCENT_VALUE)
            {
                m_hundredPercentGiftObject.SetActive(true);
            }
        }

        private void InitializeCurrentGift()
        {
            // In improvement stages, rewards are matched by location name.
            if (m_currentChapterProgress.IsImprovementStage)
            {
                foreach (SBRewardBase reward in m_achievementManager.GetImprovementRewards)
                {
                    if(reward.LocationName == m_currentChapterProgress.CurrentLocationName)
                    {
                        if (!m_currentGifts.Contains(reward))
                        {
                            m_currentGifts.Add(reward);
                        }
                    }
                }
            }
            else
            {
                // In fix stages, every fix reward up to and including the current chapter is
                // gathered, so earlier chapters' rewards are included too; CheckIfGiftAvailable
                // later filters them by location.
                foreach (SBRewardBase reward in m_achievementManager.GetFixRewards)
                {
                    if (reward.ChapterNumber <= m_currentChapterProgress.CurrentChapterNumber)
                    {
                        if (!m_currentGifts.Contains(reward))
                        {
                            m_currentGifts.Add(reward);
                        }
                    }
                }
            }
        }

        private void CheckIfGiftAvailable(Action onFinish)
        {
            var isGiftAvailable = false;
            // Every completed, unclaimed gift at the current location goes to ActivateGift.
            foreach (SBRewardBase gift in m_currentGifts)
            {
                if (gift.IsCompleted() && !gift.IsRewardClaimed() && gift.LocationName == m_currentChapterProgress.CurrentLocationName)
                {
                    ActivateGift(gift, onFinish);
                    isGiftAvailable = true;
                }
            }
            // When nothing qualifies, the caller's callback runs at once; otherwise it is handed
            // to ActivateGift together with the gift.
            if (!isGiftAvailable)
            {
                onFinish?.Invoke();
            }
        }

        private void ActivateGift(SBRewardBase gift, Action onFinish = null)
        {
            // Called first because it also sets m_currentRewardType and hides the gift marker the
            // animation replaces.
            Vector3 giftSpawnPosition = GetGiftSpawnPosition(gift);

            if (m_animatedRewardController == null)
            {
                // The reward is parented under the windows transform so it draws in the window
                // layer.
                m_animatedRewardController = Instantiate(m_giftAnimatedReward, Singleton<ApplicationContainer> .Instance.UIController.WindowsTransform);

                // Registers a doubled-reward request, whose callback claims this gift with the
                // same onFinish.
                HandleDoubleSbRewardCheck(gift, onFinish);

                // Uses the reward type chosen in GetGiftSpawnPosition and the gift's reward
                // models; the animation's completion also invokes onFinish.
                m_animatedRewardController.Initialize(m_currentRewardType, giftSpawnPosition, gift.RewardModels, () =>
                {
                    onFinish?.Invoke();
                });
                m_animatedRewardController.StartRewardAnimationSequence();

                gift.ClaimRewards(onFinish);
                
                // Star-building controls and camera touch are switched off while the reward plays.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveStarBuildingControls(false);
                Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(false);
            }
        }

        private void HandleDoubleSbRewardCheck(SBRewardBase gift, Action onFinish)
        {
            IDoubleSbRewardRequestService doubleSbRewardService = Singleton<ApplicationContainer>.Instance.DoubleSbRewardRequestService;
            
            DoubleSbRewardPayload checkDoubleSbRewardRequestPayload = new DoubleSbRewardPayload(NeedDoubleCloudWindow(gift), () =>
            {
                gift.ClaimRewards(onFinish);

            });

            doubleSbRewardService.RegisterNewSbDoubledRequest(checkDoubleSbRewardRequestPayload);
        }

        private bool NeedDoubleCloudWindow(SBRewardBase gift)
        {
            // Only fix rewards ask for the doubled-reward window; every other type gets false.
            switch (gift.CurrentType)
            {
                case SBRewardType.Fix:
                    return true;
                default:
                    return false;
            }
        }

        private Vector3 GetGiftSpawnPosition(SBRewardBase sbRewardBase)
        {
            // In improvement stages, the gift's improve type picks the marker: green uses the
            // thirty-percent object, blue the sixty, and regular the hundred. The marker is
            // hidden, and its world position becomes the spawn point.
            if (m_currentChapterProgress.IsImprovementStage)
            {
                m_currentRewardType = sbRewardBase.CurrentImproveType;
                switch (sbRewardBase.CurrentImproveType)
                {
                    case RewardGiftType.GiftGreen:
                        m_thirtyPercentGiftObject.SetActive(false);
                        return m_thirtyPercentGiftObject.transform.position;
                    case RewardGiftType.GiftBlue:
                        m_sixtyPercentGiftObject.SetActive(false);
                        return m_sixtyPercentGiftObject.transform.position;
                    case RewardGiftType.GiftRegular:
                        m_hundredPercentGiftObject.SetActive(false);
                        return m_hundredPercentGiftObject.transform.position;
                }
            }
            // Fix stages, and any improve type not listed above, use the fix gift image with the
            // regular reward type.
            m_fixGiftImage.SetActive(false);
            m_currentRewardType = RewardGiftType.GiftRegular;
            return m_fixGiftImage.transform.position;
        }

        private void ActivateProgressBarFill()
        {
            // The bar is grown first, then made visible in case UpdateChapterProgress hid it when
            // progress was zero.
            FillBar();
            
            if (!m_progressBarValue.gameObject.activeInHierarchy)
            {
                m_leftFakeProgressIcon.SetActive(true);
                m_rightFakeProgressIcon.SetActive(true);
                m_progressBarValue.gameObject.SetActive(true);
            }
        }

        private void SetScrollViewActivity(bool isActive)
        {
            // Turning off raycastTarget on the viewport image stops the scroll view from receiving
            // pointer input.
            m_scrollBarViewport.raycastTarget = isActive;
        }

        private void FillBar()
        {
            // These are the fractions before and after one more progress unit. For progress 2 of 5
            // computed as fractions, the bar goes from 316 * 0.4 = 126.4 to 316 * 0.6 = 189.6.
            var fromValue = m_currentChapterProgress.CurrentProgress / m_currentChapterProgress.NeededProgress;
            var toValue = (m_currentChapterProgress.CurrentProgress + 1) / m_currentChapterProgress.NeededProgress;

            var newProgressBarSize = m_progressBarValue.sizeDelta;
            var fromSizeDeltaX = new Vector2(MAX_PROGRESSBAR_WIDTH * fromValue, newProgressBarSize.y);
            var toSizeDeltaX = new Vector2(MAX_PROGRESSBAR_WIDTH * toValue, newProgressBarSize.y);

            newProgressBarSize = fromSizeDeltaX;

            // The start width is set before tweening, so the animation starts from the current
            // progress and not from whatever width the bar had.
            m_progressBarValue.sizeDelta = newProgressBarSize;
            // DOTween animates sizeDelta to the target width over PROGRESS_BAR_FILL_TIME seconds
            // with InQuad easing.
            m_progressBarValue.DOSizeDelta(toSizeDeltaX, PROGRESS_BAR_FILL_TIME).SetEase(Ease.InQuad);
        }

        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            // On the named tutorial steps, the first first-enter task is highlighted after a 0.2
            // second wait run as a coroutine on this component.
            if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_FIRST)
            {
                if (index == 4)
                {
                    if (isActive)
                    {
                        StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(.2f, () =>
                        {
                            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>()
                        {
                            m_firstEnterTasks[0].transform
                        });
                        }));
                    }
                }
            
            }
            else if (name == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND)
            {
                if (index == 2 && m_isActiveMainTasks)
                {
                    // Unity cannot start a coroutine on an inactive GameObject, so the step is
                    // skipped while this tab is hidden.
                    if (!gameObject.activeInHierarchy)
                    {
                        return;
                    }
                    if (!isActive)
                    {
                        return;
                    }
                    StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(.2f, () =>
                    {
                            Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>()
                        {
                        m_firstEnterTasks[0].transform
                        });

                    }));
                }
            }
        }
        private void ShowTutorial()
        {
            // While the second first-enter tutorial is running, the first prebuilt task is
            // highlighted after the same 0.2 second delay.
            if (Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_ENTER_TO_SB_SECOND
                && Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(.2f, () =>
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjectsUI(new List<Transform>()
                    {
                        m_firstEnterTasks[0].transform
                    });

                }));
            }
            // The later checks need the GameState keys for tutorial steps 3 and 15; if either is
            // missing, the method returns.
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                    HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + STAR_PANEL_TUTORIAL_ID.ToString()))
            {
                return;
            }
            if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                            HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + FIRST_PURCHASE_TUTORIAL_ID.ToString()))
            {
                return;
            }
            // The Count check guards the index-0 access, whose upgrade price is compared with the
            // player's star count.
            if(m_itemMenuData.Count > 0 
                && Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount() >= m_itemMenuData[0].UpgradePrice)
            {
                if(Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() == 2)
                {
                    if(!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.
                        HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + SECOND_PURCHASE_TUTORIAL_ID.ToString()))
                    {
                    }
                }
            }
        }
    }
}
