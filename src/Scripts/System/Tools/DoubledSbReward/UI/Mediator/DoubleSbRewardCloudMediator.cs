/*
 * Drives the double-reward cloud window. It fills the view model at setup, plays the Spine show
 * clip, reveals content when named Spine events fire, and resolves the offer through the reward
 * service. SetModel must come first, then SetUpWindowView, then DisplayWindowContent.
 * m_isWindowShowed stops repeated shows from replaying until the skip path resets it. Coroutines
 * run on the window itself, and skip taps stay locked until a delay coroutine marks them valid.
 * Skip or close discards the doubling, clears the service's subscribers, disables the buttons and
 * shrinks the cloud before asking for the window to close.
 */
using System.Collections;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.RoyalClub;
using Assets.Scripts.System.Tools.TapToContinueAnimator.Data;
using Assets.Scripts.UI.Window;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Scripts.System.Tools.DoubledSbReward.Abstractions;
using Scripts.System.Tools.DoubledSbReward.UI.ViewModel;
using Spine;
using UnityEngine;

namespace Scripts.System.Tools.DoubledSbReward.UI.Mediator
{
    public sealed class DoubleSbRewardCloudMediator : IDoubleSbRewardCloudMediator
    {
        #region Fields

        private readonly EventHolder m_eventHolder;
        private readonly RoyalClubController m_royalClubController;
        private readonly GlobalConst m_globalConst;
        private readonly IDoubleSbRewardResolveService m_sbRewardResolveService;

        /// <summary>
        /// Set by SetModel through an as-cast, so a view model of another type leaves this null and
        /// later member access throws.
        /// </summary>
        private IDoubleSbRewardCloudViewModel m_viewModel;

        private MotivationADSHolder m_motivationAdsHolder;

        /// <summary>
        /// Spine event data looked up by name in SetUpWindowView and compared by reference in
        /// OnUserSpineEvent.
        /// </summary>
        private EventData m_firstEventTrigger;
        private EventData m_secondEventTrigger;

        private bool m_isWindowShowed;
        private bool m_isAdWatched;

        /// <summary>
        /// Handle of the running pulse coroutine, or null when none is tracked.
        /// </summary>
        private Coroutine m_currentLabelAnimation;

        #endregion

        public DoubleSbRewardCloudMediator(EventHolder eventHolder, RoyalClubController royalClubController, GlobalConst globalConst,
                                           IDoubleSbRewardResolveService sbRewardResolveService)
        {
            m_eventHolder = eventHolder;
            m_royalClubController = royalClubController;
            m_globalConst = globalConst;
            m_sbRewardResolveService = sbRewardResolveService;

            m_motivationAdsHolder = Singleton<ApplicationContainer>.Instance.MotivationADSHolder;
        }

        #region Public methods

        public void SetModel(IViewModel viewModel)
        {
            m_viewModel = viewModel as IDoubleSbRewardCloudViewModel;
        }

        /// <summary>
        /// Resets the watched flag and the bottom row, looks up the trigger events, prepares the
        /// crown element and hides the content at start scale. UpdateBottomSide sets the label to
        /// tap-to-continue, and the last line overwrites it with tap-to-skip, so that final call
        /// decides what the player sees.
        /// </summary>
        public void SetUpWindowView()
        {
            m_isAdWatched = false;
            UpdateBottomSide();

            m_firstEventTrigger = m_viewModel.CloudAnimator.Skeleton.Data.FindEvent(m_viewModel.ShowFirstTrigger);
            m_secondEventTrigger = m_viewModel.CloudAnimator.Skeleton.Data.FindEvent(m_viewModel.ShowSecondTrigger);

            m_viewModel.AnimatedRoyalElement.Construct();

            ResetContent();
            SetAdIcon();

            m_viewModel.TapToContinueAnimator.SetUpLabel(TapToType.TapToSkip, false, false);
        }

        /// <summary>
        /// Guarded by m_isWindowShowed, so a second Show before a skip neither restarts the delay
        /// nor replays the clip.
        /// </summary>
        public void DisplayWindowContent()
        {
            if (m_isWindowShowed == true)
                return;

            m_isWindowShowed = true;

            DelaySkipButtonTap();

            AnimateCloudShow();
        }

        /// <summary>
        /// Ignored until the delay coroutine has set IsSkipOfferClickValid. Discard runs before
        /// ClearRequests, so the discard subscribers fire once and are then dropped.
        /// </summary>
        public void OnSkipOfferButtonClick()
        {
            if (m_viewModel.IsSkipOfferClickValid == false)
                return;

            m_sbRewardResolveService.RequestDiscardDoubleReward();
            m_sbRewardResolveService.ClearRequests();

            SwitchButtonsInteractStatus(false);

            HideCloudBubble();

            // Reset so that the next Show plays the cloud again.
            m_isWindowShowed = false;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Re-enables the buttons a previous skip left disabled and hides the three content
        /// objects. Their scale goes back to ContentStartScale; the Vector2 converts to a Vector3
        /// whose z is 0.
        /// </summary>
        private void ResetContent()
        {
            SwitchButtonsInteractStatus(true);

            m_viewModel.ButtonObject.SetActive(false);
            m_viewModel.TextObject.SetActive(false);
            m_viewModel.DecoratedButtonObject.SetActive(false);

            m_viewModel.TextObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.ButtonObject.transform.localScale = m_viewModel.ContentStartScale;
            m_viewModel.DecoratedButtonObject.transform.localScale = m_viewModel.ContentStartScale;
        }

        /// <summary>
        /// Before an ad is watched, the second ad button shows and the claimed text hides; after,
        /// the reverse.
        /// </summary>
        private void UpdateBottomSide()
        {
            m_viewModel.SecondAdButton.gameObject.SetActive(!m_isAdWatched);
            m_viewModel.RewardClaimedTextObject.gameObject.SetActive(m_isAdWatched);

            m_viewModel.TapToContinueAnimator.SetUpLabel(TapToType.TapToContinue, true, false);
        }

        /// <summary>
        /// The coroutine needs an active window to start on. If the window is inactive here, this
        /// path never sets IsSkipOfferClickValid and skip clicks stay ignored.
        /// </summary>
        private void DelaySkipButtonTap()
        {
            if (m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeSelf)
            {
                m_viewModel.ThisWindow.StartCoroutine(SkipButtonTapDelayRoutine());
            }
        }

        /// <summary>
        /// Waits RegularSkipButtonTapDelay, 1 second by default, before accepting skip clicks.
        /// </summary>
        private IEnumerator SkipButtonTapDelayRoutine()
        {
            yield return m_viewModel.RegularSkipButtonTapDelay;

            m_viewModel.IsSkipOfferClickValid = true;
        }

        private void SwitchButtonsInteractStatus(bool value)
        {
            m_viewModel.ADButton.interactable = value;
            m_viewModel.SecondAdButton.interactable = value;
            m_viewModel.SkipOfferButton.interactable = value;
            m_viewModel.CloseOfferButton.interactable = value;
        }

        #endregion

        #region Button clicks

        /// <summary>
        /// TriggerAdAsync runs synchronously up to its first await, so the buttons are already
        /// disabled when the pulse is stopped on the next line.
        /// </summary>
        public void OnAdButtonClick()
        {
            TriggerAdAsync().Forget();

            EndAdButtonCurrentRoutine();
        }

        /// <summary>
        /// All four buttons stay disabled until the crown element's click task completes.
        /// </summary>
        private async UniTask TriggerAdAsync()
        {
            SwitchButtonsInteractStatus(false);

            await m_viewModel.AnimatedRoyalElement.OnButtonClicked();
            // No ad is shown after the crown element, so no reward is confirmed: the buttons come
            // back on as after an ad, and the skip or close discards the doubling once.
            SwitchButtonsInteractStatus(true);
        }

        private void ConfirmWatchedAd()
        {
            m_isAdWatched = true;
            UpdateBottomSide();
        }

        private void ApplyRewardAfterAd()
        {
            if (m_isAdWatched)
            {
                m_sbRewardResolveService.RequestApplyDoubleReward();
            }
            else
            {
                m_sbRewardResolveService.RequestDiscardDoubleReward();
            }

            SwitchButtonsInteractStatus(true);
        }

        /// <summary>
        /// The ad icon hides when the royal club check passes. The crown element is initialised
        /// either way with the infinite-count value.
        /// </summary>
        private void SetAdIcon()
        {
            bool isRoyalClubActive = m_royalClubController.IsOfferPurchasedOrSubscribedOrHasCrowns();

            m_viewModel.AdIcon.SetActive(!isRoyalClubActive);
            m_viewModel.AnimatedRoyalElement.Initialize(m_globalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);
        }

        #endregion

        #region Animation

        /// <summary>
        /// Plays the show clip once on track 1; its Spine events then drive AnimateFirstElements
        /// and AnimateSecondElements.
        /// </summary>
        private void AnimateCloudShow()
        {
            m_viewModel.CloudAnimator.AnimationState.SetAnimation(1, m_viewModel.ShowClip, false);
        }

        /// <summary>
        /// The window subscribes this to the animator's event stream. Events other than the two
        /// triggers are ignored.
        /// </summary>
        public void OnUserSpineEvent(TrackEntry trackEntry, Spine.Event trackEvent)
        {
            if (trackEvent.Data == m_firstEventTrigger)
            {
                AnimateFirstElements();

                return;
            }

            if (trackEvent.Data == m_secondEventTrigger)
            {
                AnimateSecondElements();

                return;
            }
        }

        /// <summary>
        /// The text and the decorated button grow from ContentStartScale to ContentEndScale with an
        /// overshooting OutBack ease over ElementsShowDuration.
        /// </summary>
        private void AnimateFirstElements()
        {
            m_viewModel.TextObject.SetActive(true);
            m_viewModel.DecoratedButtonObject.SetActive(true);

            m_viewModel.TextObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration).SetEase(Ease.OutBack)
                .SetRecyclable(true).Play();
            m_viewModel.DecoratedButtonObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration).SetEase(Ease.OutBack)
                .SetRecyclable(true).Play();
        }

        /// <summary>
        /// Once the button finishes scaling in, its completion callback starts the ad button pulse.
        /// </summary>
        private void AnimateSecondElements()
        {
            m_viewModel.ButtonObject.SetActive(true);

            m_viewModel.ButtonObject.transform.DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration).SetEase(Ease.OutBack)
                .SetRecyclable(true).OnComplete(TriggerAdButtonPulsateAnimation).Play();
        }

        #endregion

        #region Close bubble

        /// <summary>
        /// Skip clicks are invalidated first, so extra taps during the shrink are ignored. The
        /// cloud scales to zero with an InBack ease over CloudScaleDuration, 0.3 seconds by
        /// default, and only then is the close event raised.
        /// </summary>
        private void HideCloudBubble()
        {
            m_viewModel.IsSkipOfferClickValid = false;

            m_viewModel.CloudObject.transform.DOScale(Vector3.zero, m_viewModel.CloudScaleDuration)
                .SetEase(Ease.InBack)
                .SetRecyclable(true)
                .OnComplete(() =>
                {
                    m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true, true);
                }).Play();
        }

        /// <summary>
        /// Stops any tracked pulse before starting a new one, so at most one tracked pulse runs. A
        /// new pulse starts only while the window is active in the hierarchy.
        /// </summary>
        private void TriggerAdButtonPulsateAnimation()
        {
            EndAdButtonCurrentRoutine();

            if (m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
            {
                m_currentLabelAnimation = m_viewModel.ThisWindow.StartCoroutine(LabelScalePulseRoutine());
            }
        }

        /// <summary>
        /// The stop and the reset of the handle happen only while the window is active in the
        /// hierarchy; otherwise the handle is kept.
        /// </summary>
        private void EndAdButtonCurrentRoutine()
        {
            if (m_currentLabelAnimation != null && m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
            {
                m_viewModel.ThisWindow.StopCoroutine(m_currentLabelAnimation);
                m_currentLabelAnimation = null;
            }
        }

        private IEnumerator LabelScalePulseRoutine(global::System.Action onLabelScaledAction = null)
        {
            yield return StartLabelScalePulseAnimation();
        }

        /// <summary>
        /// Loops the ad button's scale between TTC_ANIM_START and TTC_ANIM_FINISH on every axis,
        /// with 1.6 seconds passed as the duration. The enumerator comes from the shared transform
        /// animation utility and is yielded by LabelScalePulseRoutine.
        /// </summary>
        private IEnumerator StartLabelScalePulseAnimation()
        {
            Vector3 scaleFrom = Singleton<ApplicationContainer>.Instance.GlobalConst.TTC_ANIM_START * Vector3.one;
            Vector3 scaleTo = Singleton<ApplicationContainer>.Instance.GlobalConst.TTC_ANIM_FINISH * Vector3.one;
            float scaleDuration = 1.6f;

            return Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.RealtimeSinusScaleLoop(m_viewModel.AdButtonToPulseTransform, scaleFrom,
                                                                                                               scaleTo,
                                                                                                               scaleDuration);
        }

        #endregion
    }
}
