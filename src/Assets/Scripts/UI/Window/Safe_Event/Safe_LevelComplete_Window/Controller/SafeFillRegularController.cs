/*
 * Runs the strongbox fill window shown after a level. Initialize writes the won crystal count and
 * the skip prompt, hooks the tap button and, when the feature config enables the alternative view,
 * sets the progress labels and animates the bar. Show creates the Spine service and starts DOTween
 * sequences for the dragon's fill and idle clips, the label fade and the tap prompt reveal. A
 * first opening waits for the fill clip before revealing the prompt and records the first open.
 * The tap handler and Close finish the flow.
 */
using Assets.Scripts.System.Tools.SpineTools;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Application;
using DG.Tweening;
using UnityEngine;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.RuntimeData;
using Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.ViewModel;
using Assets.Scripts.System.Tools.TapToContinueAnimator;

namespace Assets.Scripts.UI.Window.Safe_Event.Safe_LevelComplete_Window.Controller
{
    public class SafeFillRegularController : ISafeFillController
    {
        private readonly ISafeFillViewModel m_viewModel;
        private readonly ISafeFillRuntimeData m_runtimeData;
        private readonly EventHolder m_eventHolder;
        private readonly GlobalConst m_globalConst;
        private readonly DataBaseHolder m_dataBaseHolder;

        /// <summary>
        /// These fields hold the running tweens; each sequence is created with SetAutoKill, so
        /// DOTween removes it once it completes.
        /// </summary>
        private Sequence m_tapShowSequence;
        private Sequence m_animRegularLifeCycleSequence;
        private Sequence m_tapButtonSequence;
        private Sequence m_animationSequence;
        private Sequence m_labelFadeSequence;

        /// <summary>
        /// Zero is the threshold for an empty bar, and one is the full-alpha target of the fade
        /// tweens.
        /// </summary>
        private readonly float ZERO_PERCENT_VALUE = 0f;
        private readonly float HUNDRED_PERCENT_VALUE = 1f;
        /// <summary>
        /// This is the width of a full progress bar; the bar's sizeDelta.x is this value times a
        /// fraction of the maximum crystals.
        /// </summary>
        private readonly float REGULAR_PROGRESS_BAR_WIDTH = 340f;

        private UISpineAnimationService m_spineAnimationService;

        public SafeFillRegularController(ISafeFillViewModel viewModel,
                                         ISafeFillRuntimeData runtimeData,
                                         EventHolder eventHolder,
                                         GlobalConst globalConst,
                                         DataBaseHolder dataBaseHolder
                                         )
        {
            m_viewModel = viewModel;
            m_runtimeData = runtimeData;
            m_eventHolder = eventHolder;

            m_globalConst = globalConst;
            m_dataBaseHolder = dataBaseHolder;
        }

        public void Initialize()
        {
            m_viewModel.SafeFullCanvasGroup.gameObject.SetActive(false);
            SetBeginData();
            InitButtons();

            SwitchAlternativeProgressView();
        }

        private void SwitchAlternativeProgressView()
        {
            bool isNewLook = Singleton<ApplicationContainer>.Instance.
            FeatureConfigManager.Config.AlternativeSafeViewEnabled;

            // The holder follows the flag either way, but its texts and bar are filled only when
            // the flag is on.
            m_viewModel.AlternativeHolder.SetActive(isNewLook);

            if (isNewLook)
            {
                SetProgressBarText();
                SetProgressBarValue();
            }
        }

        public void Show()
        {
            // This must come first, because every later step that sets a Spine animation uses this
            // service.
            SetUpSafeAnimator();
            TriggerRegularIdleAnimation();
            // Only the first opening runs the long routine; later openings get the shorter prompt
            // delay from StartTapButtonDelay.
            InitWindow();
            InitializeDragonLabel();
            StartDragonLabelAnimation();
            StartRegularAnimationRoutine();
            StartTapButtonDelay();
        }

        public void Close()
        {
            DisposeButtons();
            if (m_viewModel.IsOpenedFirstTime)
            {
                // The first open is also recorded at the end of AnimationRoutine, so a close
                // before that routine's last callback still records it here.
                m_dataBaseHolder.GameState.SetState(m_globalConst.STRONGBOX_FIRST_OPEN, 1);
            }
            if(m_viewModel.TapToContinueAnimator != null)
            {
                if(m_viewModel.ThisWindow != null)
                {
                    // Stops the pulse that started when the prompt appeared.
                    m_viewModel.TapToContinueAnimator.EndCurrentRoutine();
                }
            }
        }

        private void InitButtons()
        {
            m_viewModel.TapToContinueButton.onClick.AddListener(OnTapToContinueClick);
        }

        private void DisposeButtons()
        {
            m_viewModel.TapToContinueButton.onClick.RemoveListener(OnTapToContinueClick);
        }

        private void OnTapToContinueClick()
        {
            // The prompt switches to the continue text and the dragon returns to idle before the
            // close callback and the window close event run.
            SetEndData();
            TriggerRegularIdleAnimation();
            AllowInterstitialToShow();
            m_runtimeData.OnWindowCloseAction?.Invoke();
            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow,true, true);
        }

        private void AllowInterstitialToShow()
        {
            // Interstitials are allowed only once the completed level count reaches the configured
            // threshold. With a threshold of 3, two completed levels return early and three set
            // the flag to 1.
            if (Singleton<ApplicationContainer>.Instance
                .DataBaseHolder.LevelDataController.GetLevelCountComplete() < Singleton<ApplicationContainer>.Instance
                .FeatureConfigManager.Config.InterstitialAfterLevel)
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance
                .DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.
                Instance.GlobalConst.ADS_INTERSTITIAL_CAN_SHOW, 1);
        }

        private void SetUpSafeAnimator()
        {
            m_spineAnimationService = new UISpineAnimationService(m_viewModel.DragonAnimator);
        }

        private void InitWindow()
        {
            if (m_viewModel.ThisWindow.gameObject.activeSelf
                && m_viewModel.ThisWindow != null
                && m_viewModel.IsOpenedFirstTime)
            {
                AnimationRoutine();
            }
        }

        private void SetBeginData()
        {
            m_viewModel.CrystalCounterText.text = string.Format("{0}", m_viewModel.WinCrystalCount);
            // The prompt starts as the skip text; SetEndData later switches it to the continue
            // text.
            m_viewModel.TapToText.text = m_viewModel.TapToSkipLocalized;
        }

        private void SetEndData()
        {
            m_viewModel.TapToText.text = m_viewModel.TapToContinueLocalized;
        }

        private void ActivateWindowButtons(bool isActive)
        {
            // Showing goes through the fade-in, which also turns on the text object; hiding
            // switches both objects off at once.
            if (isActive)
            {
                TapToContinueShowAnimation();
                return;
            }
            m_viewModel.TapToContinueButtonObject.SetActive(isActive);
            m_viewModel.TapToContinueTextObject.SetActive(isActive);
        }

        private void TapToContinueShowAnimation()
        {
            m_viewModel.TapToContinueFadeGroup.alpha = 0;
            m_viewModel.TapToContinueButtonObject.SetActive(true);
            // The button is visible but not clickable until the sequence's last callback.
            m_viewModel.TapToContinueButton.interactable = false;

            m_tapShowSequence = DOTween.Sequence();
            m_tapShowSequence.SetAutoKill();
            // Fade and scale run together over TextFadeDuration, and the button becomes clickable
            // TapButtonInterractableDelayDuration later; 0.3 s plus 0.5 s makes it clickable 0.8 s
            // after the reveal starts.
            m_tapShowSequence.Append(m_viewModel.TapToContinueFadeGroup.DOFade(HUNDRED_PERCENT_VALUE, m_viewModel.TextFadeDuration));
            m_tapShowSequence.Join(m_viewModel.TapToContinueFadeGroup.transform.DOScale(Vector3.one,
                m_viewModel.TextFadeDuration));
            m_tapShowSequence.AppendCallback(() =>
            {
                m_viewModel.TapToContinueTextObject.SetActive(true);

                if(m_viewModel.TapToContinueAnimator != null)
                {                   
                    m_viewModel.TapToContinueAnimator.PlayScalePulseAnimation();
                }                                
            });
            m_tapShowSequence.AppendInterval(m_viewModel.TapButtonInterractableDelayDuration);
            m_tapShowSequence.AppendCallback(() =>
            {
                m_viewModel.TapToContinueButton.interactable = true;
            });

            m_tapShowSequence.Play();
        }

        private void InitializeDragonLabel() => m_viewModel.LabelCanvasGroup.alpha = 0;

        private void StartRegularAnimationRoutine() => AnimationRegularLifeCycle();

        private void AnimationRegularLifeCycle()
        {
            m_animRegularLifeCycleSequence = DOTween.Sequence();
            m_animRegularLifeCycleSequence.SetAutoKill();

            m_animRegularLifeCycleSequence.AppendCallback(TriggerRegularFillAnimation);

            // Waiting for the fill clip's length hands over to idle just as the clip ends.
            m_animRegularLifeCycleSequence.AppendInterval(m_viewModel.DragonFillAnimation.Animation.Duration);

            m_animRegularLifeCycleSequence.AppendCallback(TriggerRegularIdleAnimation);

            m_animRegularLifeCycleSequence.Play();
        }

        private void StartTapButtonDelay()
        {
            // First openings get their prompt from AnimationRoutine, so this delay is skipped for
            // them.
            if (m_viewModel.IsOpenedFirstTime)
            {
                return;
            }

            DelayTapButtonClick();
        }

        private void DelayTapButtonClick()
        {
            m_tapButtonSequence = DOTween.Sequence();
            m_tapButtonSequence.SetAutoKill();

            m_tapButtonSequence.AppendCallback(() =>
            {
                ActivateWindowButtons(false);
            });

            // The prompt stays hidden for TapActivateLabelDuration before its fade-in begins.
            m_tapButtonSequence.AppendInterval(m_viewModel.TapActivateLabelDuration);
            m_tapButtonSequence.AppendCallback(() =>
            {
                ActivateWindowButtons(true);
            });

            m_tapButtonSequence.Play();
        }

        /// <summary>
        /// Uses the service's overload without a track number, unlike AnimationRoutine, which sets
        /// idle on track 1.
        /// </summary>
        private void TriggerRegularIdleAnimation() =>
            m_spineAnimationService.SetAnimation(m_viewModel.DragonIdleAnimation, true);

        private void TriggerRegularFillAnimation() 
        {
            m_spineAnimationService.SetAnimation(m_viewModel.DragonFillAnimation);
        }
        
        private void AnimationRoutine()
        {
            m_animationSequence = DOTween.Sequence();
            m_animationSequence.SetAutoKill();

            m_animationSequence.AppendCallback(() =>
            {
                ActivateWindowButtons(false);
            });

            // On the first opening the buttons stay hidden for one fill clip length.
            m_animationSequence.AppendInterval(m_viewModel.DragonFillAnimation.Animation.Duration);

            m_animationSequence.AppendCallback(() =>
            {
                ActivateWindowButtons(true);
                SetEndData();
                m_spineAnimationService.SetAnimation(1, m_viewModel.DragonIdleAnimation, true);

                if (m_viewModel.IsOpenedFirstTime)
                {
                    m_dataBaseHolder.GameState.SetState(m_globalConst.STRONGBOX_FIRST_OPEN, 1);
                }

            });

            m_animationSequence.Play();
        }

        private void StartDragonLabelAnimation() => LabelFadeRoutine();

        private void LabelFadeRoutine()
        {
            m_labelFadeSequence = DOTween.Sequence();

            // The label, made transparent by InitializeDragonLabel, fades to full alpha after
            // StartAnimationDelay.
            m_labelFadeSequence.AppendInterval(m_viewModel.StartAnimationDelay);
            m_labelFadeSequence.Append(m_viewModel.
                LabelCanvasGroup.DOFade(HUNDRED_PERCENT_VALUE,
                m_viewModel.LableFadeAnimationTime));

            m_labelFadeSequence.SetAutoKill();

            m_labelFadeSequence.Play();
        }

        private void SetProgressBarValue()
        {
            // The start fraction subtracts this window's WinCrystalCount from the profile total,
            // and the tween below then grows the bar to the full total.
            int winCrystalCountValue = Singleton<ApplicationContainer>.Instance
                .DataBaseHolder.Profiles.CurrentProfile.StrongBoxCrystalCount;

            // The float casts avoid integer division. With a maximum of 100, a total of 60 and a
            // win of 20, the start is 0.4 (width 136), tweened to 0.6 (width 204).
            float earnProgressValue = (float)(winCrystalCountValue -
                m_viewModel.WinCrystalCount) / (float)Singleton<ApplicationContainer>.
                Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS;                      

            // A start at or below zero, such as a total of 20 with a win of 20, gives width 0 with
            // the edge images hidden. Any positive start shows the slider and both edges.
            if (earnProgressValue <= ZERO_PERCENT_VALUE)
            {
                SetEmptySafeState(earnProgressValue);
            }
            else
            {
                SetSafeFillProgressState(earnProgressValue);
            }

            float finalProgressValue = (float)winCrystalCountValue / (float)Singleton<ApplicationContainer>.
                Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS;

            Vector2 finalBarSize = new Vector2(REGULAR_PROGRESS_BAR_WIDTH * finalProgressValue,
                m_viewModel.ProgressBarSliderRect.sizeDelta.y);

            // After FillProgressDelay, the width tweens to the final fraction over
            // FillProgressDuration. OnStart turns on the slider and both edges, so a bar that
            // started empty appears as growth begins.
            m_viewModel.ProgressBarSliderRect.DOSizeDelta(finalBarSize,
                m_viewModel.FillProgressDuration).SetAutoKill().SetDelay(m_viewModel.FillProgressDelay).OnStart(() =>
            {
                m_viewModel.ProgressBarSliderRect.gameObject.SetActive(true);

                m_viewModel.LeftBarEdgeImage.SetActive(true);
                m_viewModel.RightBarEdgeImage.SetActive(true);
            });
        }

        private void SetSafeFillProgressState(float currentPercentValue)
        {
            m_viewModel.ProgressBarSliderRect.gameObject.SetActive(true);
            m_viewModel.LeftBarEdgeImage.SetActive(true);
            m_viewModel.RightBarEdgeImage.SetActive(true);
            m_viewModel.ProgressBarSliderRect.sizeDelta = new Vector2(REGULAR_PROGRESS_BAR_WIDTH * currentPercentValue,
                 m_viewModel.ProgressBarSliderRect.sizeDelta.y);
        }

        private void SetEmptySafeState(float currentPercentValue)
        {
            m_viewModel.ProgressBarSliderRect.sizeDelta = new Vector2(REGULAR_PROGRESS_BAR_WIDTH * currentPercentValue,
                m_viewModel.ProgressBarSliderRect.sizeDelta.y);
            m_viewModel.LeftBarEdgeImage.SetActive(false);
            m_viewModel.RightBarEdgeImage.SetActive(false);
        }

        private void SetProgressBarText()
        {
            m_viewModel.MaxCrystalProgressText.text = string.Format("{0}", Singleton<ApplicationContainer>.
                  Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_COUNT_IN_SAFE);

            m_viewModel.NeededCrystalProgressText.text = string.Format("{0}", Singleton<ApplicationContainer>.
                  Instance.GlobalConst.STRONGBOX_MIN_CRYSTALS_FOR_SALE);

            m_viewModel.MaxCrystalProgressText.text = string.Format("{0}", Singleton<ApplicationContainer>.
                  Instance.GlobalConst.STRONGBOX_MAX_CRYSTALS);
        }
    }
}
