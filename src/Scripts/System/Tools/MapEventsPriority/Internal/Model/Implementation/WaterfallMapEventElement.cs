/*
 * Shows the waterfall offer button on the map and its timer. UpdateWaterfallPopupMapView hides the
 * button unless the offer is available and its popup has been shown once. With a pending reward it
 * uses the regular skin, the animated clip, the regular text material, the royal icon and a
 * coroutine that blinks the timer's colon. With no pending reward it uses the black-and-white
 * skin, the idle clip and the cooldown material, with plain timer text. Ticks either feed the
 * coroutine through m_timerValue or write the text directly, and a span of half a second or less
 * closes the element.
 */
using System;
using System.Collections;
using System.Threading;
using Assets.Scripts.Core;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.Popup;
using Assets.Scripts.System.Tools.Waterfall;
using Assets.Scripts.UI;
using Cysharp.Threading.Tasks;
using I2.Loc;
using Scripts.System.Tools.MapEventsPriority.Internal.Data;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using EventHolder = Assets.Scripts.System.Tools.EventHolder;

namespace Scripts.System.Tools.MapEventsPriority.Internal.Model.Implementation
{
    public sealed class WaterfallMapEventElement : Scripts.System.Tools.MapEventsPriority.Internal.Abstraction.AbstractMapEventElement
    {
        [SerializeField] private Button m_waterfallPopupButton;
        
        [SerializeField] private TextMeshProUGUI m_waterfallPopupOfferTimerText;
        [SerializeField] private SkeletonGraphic m_waterfallAnimator;

        [SerializeField] private string m_regularWaterfallSkinName;
        [SerializeField] private string m_bwWaterfallSkinName;

        [SerializeField] private AnimationReferenceAsset m_animatedWaterfallClip;
        [SerializeField] private AnimationReferenceAsset m_idleWaterfallClip;

        [SerializeField] private Material m_onCdWaterFallTextMaterial;
        [SerializeField] private Material m_regularWaterFallTextMaterial;
        
        [Header("Delimiter Animation")]
        [SerializeField] private float m_withDelimiterAnimationDuration = 1.2f;
        [SerializeField] private float m_withoutDelimiterAnimationDuration = 0.3f;

        [Header("Royal")]
        [SerializeField]
        private UI.Spine_Elements.AnimatedRoyalElement.AnimatedRoyalElement m_royalElement;

        /// <summary>
        /// The loop restarts the clip every 2 + 15 = 17 seconds.
        /// </summary>
        private const float WATERFALL_ANIMATION_DURATION = 2f;
        private const float PREWATERFALL_ANIMATION_DELAY = 15f;
        /// <summary>
        /// The blink replaces each ':' in the timer text with a space, so "05:30" becomes "05 30".
        /// </summary>
        private const string DELIMITER_TIMER_VALUE = ":";
        private const string EMPTY_TIMER_VALUE = " ";

        private EventHolder m_eventsHolder;
        private DataBaseHolder m_dataBaseHolder;
        private GlobalConst m_globalConst;

        private IWaterfallController m_waterfallController;
        private MotivationADSHolder m_motivationAdsHolder;
        private ApplicationController m_applicationController;
        private UIController m_uiController;

        /// <summary>
        /// Cancelled and replaced each time the skin and clip change, which ends the previous
        /// animation loop.
        /// </summary>
        private CancellationTokenSource m_waterfallAnimationToken;
        private CancellationTokenSource m_waterfallTimerTextAnimationToken;

        /// <summary>
        /// True when the controller has no current reward. It decides between direct timer writes
        /// and the blinking coroutine, and it ends AnimateTimer's loop.
        /// </summary>
        private bool m_hasWaterfallOfferFinished;
        private bool m_waterfallAdWatchConfirmed;

        /// <summary>
        /// Handle of the running AnimateTimer, kept so a refresh can stop it before starting
        /// another.
        /// </summary>
        private Coroutine m_timerCoroutine;

        /// <summary>
        /// Empty until the first tick arrives; AnimateTimer waits an extra interval while it stays
        /// empty.
        /// </summary>
        private string m_timerValue = string.Empty;

        private WaitForSeconds m_timerWithDelimiterDuration;
        private WaitForSeconds m_timerWithoutDelimiterDuration;

        private IPopupShowController m_popupShowController;

        [Inject]
        private void Construct(EventHolder eventHolder,
                               DataBaseHolder dataBaseHolder,
                               GlobalConst globalConst,
                               IWaterfallController waterfallController,
                               IPopupShowController popupShowController)
        {
            m_eventsHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_waterfallController = waterfallController;
            m_popupShowController = popupShowController;

            m_motivationAdsHolder = Singleton<ApplicationContainer>.Instance.MotivationADSHolder;
            m_applicationController = Singleton<ApplicationContainer>.Instance.ApplicationController;
            m_uiController = Singleton<ApplicationContainer>.Instance.UIController;
        }
        
        public override void Initialize()
        {
            // Created once so every blink cycle reuses the same wait objects; their durations are
            // the serialized values at the time Initialize runs.
            m_timerWithDelimiterDuration = new WaitForSeconds(m_withDelimiterAnimationDuration);
            m_timerWithoutDelimiterDuration = new WaitForSeconds(m_withoutDelimiterAnimationDuration);
            
            // The royal element is constructed here, before SetAdIcon initializes it during
            // UpdateElement.
            m_royalElement.Construct();
            
            m_eventsHolder.OnWaterfallTimerTickEvent += WaterfallPopupOfferTimerTick;
            m_waterfallPopupButton.onClick.AddListener(OnWaterfallOfferButtonClick);
        }

        public override void UpdateElement()
        {
            UpdateWaterfallPopupMapView();
        }

        public override void Dispose()
        {
            m_eventsHolder.OnWaterfallTimerTickEvent -= WaterfallPopupOfferTimerTick;
            m_waterfallPopupButton.onClick.RemoveListener(OnWaterfallOfferButtonClick);
        }
        
        private void OnWaterfallOfferButtonClick()
        {
            // A pending reward goes through the access checks in TryInvokeWaterfallAd; with no
            // reward, the popup opens directly with the flag false.
            if (m_waterfallController.CurrentReward != null)
            {
                TryInvokeWaterfallAd(() => { TriggerAdIfHas().Forget(); });
            }
            else
            {
                ShowWaterfallPopup(false);
            }
        }

        private void TryInvokeWaterfallAd(Action onValidAction)
        {
            // Royal club subscribers or crown holders skip the network, login and authorization
            // checks.
            if (Singleton<ApplicationContainer>.Instance.RoyalClubController.IsOfferSubscribedOrHasCrowns())
            {
                onValidAction?.Invoke();
                return;
            }
            
            // Inside the callback, the action runs only with internet available, a PlayFab login
            // and Google authorization.
            m_applicationController.TestNetwork(() =>
                                                    {
                                                        if (m_applicationController.IsInternetAvailable() &&
                                                            m_dataBaseHolder.PlayFabService.IsPlayfabLoggedIn)
                                                        {
                                                            if (m_dataBaseHolder.SessionData.IsAutorisateInGoogle)
                                                            {
                                                                onValidAction?.Invoke();
                                                            }
                                                            else
                                                            {
                                                                // Without Google authorization, a localized dialog
                                                                // is shown and the action is not run.
                                                                string dialogHeader = LocalizationManager.GetTranslation("common/account_disconnected_header");
                                                                string dialogMessage = LocalizationManager.GetTranslation("common/account_disconnected_message");

                                                                m_uiController.ShowMessageDialog(
                                                                    dialogMessage,
                                                                    dialogHeader,
                    LocalizationManager.GetTranslation("common/confirm_button"));
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // The no-connection window's callback repeats the
                                                            // whole check, so each retry tests royal club status
                                                            // again before the network.
                                                            m_eventsHolder.ShowNoConnectionWindow(() =>
                                                            {
                                                                TryInvokeWaterfallAd(onValidAction);
                                                            });
                                                        }
                                                    });
        }
        
        private async UniTask TriggerAdIfHas()
        {
            // Once the free-offer key is stored, the click is handed to the royal element and
            // awaited; until then, the popup opens with the flag true.
            if (m_dataBaseHolder.GameState.HasKey(m_globalConst.WATERFALL_FREE_OFFER_SHOWN_KEY))
            {
                await m_royalElement.OnButtonClicked();
            }
            else
            {
                ShowWaterfallPopup(true); 
            }
        }

        private void OnWaterfallAdStarted()
        {
        }

        private void OnWaterfallRewardApplied()
        {
            m_waterfallAdWatchConfirmed = true;
        }
        
        private void OnWaterfallAdClosed()
        {
            if (m_waterfallAdWatchConfirmed)
            {
                if (m_waterfallController.IsOfferAvailable())
                {
                    ShowWaterfallPopup(true);
                }
                else
                {
                    m_waterfallController.CollectCurrentReward();
                    m_waterfallController.TriggerAllRewardsCollection(null);
                }
            }
            else
            {
                m_eventsHolder.IngamePanelElementsMove(false);
            }

            m_waterfallAdWatchConfirmed = false;
        }
        
        private void ShowWaterfallPopup(bool hasApplierRewardFromMap)
        {
            m_eventsHolder.OnShowWaterFallPopup(null, hasApplierRewardFromMap);
        }

        private void UpdateWaterfallPopupMapView()
        {
            bool isWaterfallActive = m_waterfallController.IsOfferAvailable();
            bool hasBeenFirstTimePurchased = m_popupShowController.IsPopupShownOnce(PopupType.WaterfallOffer);
            
            // Computed before the visibility check, so it also steers the timer coroutine and tick
            // handling while the button is hidden.
            m_hasWaterfallOfferFinished = m_waterfallController.CurrentReward == null;
            
            // Both conditions must hold for the button to show; if either is false, the button is
            // hidden whatever the reward state.
            if (!isWaterfallActive || !hasBeenFirstTimePurchased)
            {
                m_waterfallPopupButton.gameObject.SetActive(false);
            }
            else
            {
                m_waterfallPopupButton.gameObject.SetActive(true);

                if (m_hasWaterfallOfferFinished)
                {
                    SetUpWaterfallMapAnimation(false);
                    m_waterfallPopupOfferTimerText.fontMaterial = m_onCdWaterFallTextMaterial;
                    SetAdIcon(false);
                }
                else
                {
                    SetUpWaterfallMapAnimation(true);
                    m_waterfallPopupOfferTimerText.fontMaterial = m_regularWaterFallTextMaterial;
                    SetAdIcon(true);
                }
            }

            // Stopping first keeps at most one AnimateTimer per element, since every refresh may
            // start a new one.
            if (m_timerCoroutine != null)
            {
                StopCoroutine(m_timerCoroutine);
            }
            
            // Unity cannot start a coroutine on an inactive object, so the blink starts only when
            // the element is active in the hierarchy and a reward is pending.
            if (!m_hasWaterfallOfferFinished && gameObject.activeInHierarchy)
            {
                m_timerCoroutine = StartCoroutine(AnimateTimer());
            }
        }

        private void SetAdIcon(bool isOfferValid)
        {
            m_royalElement.gameObject.SetActive(isOfferValid);
            // The royal element's visibility is set first; then a valid offer passes
            // ROYAL_CLUB_INFINITE_COUNT_VALUE and an invalid one passes 0.
            int state = isOfferValid ? m_globalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE : 0;
            m_royalElement.Initialize(state);
        }

        private void SetUpWaterfallMapAnimation(bool isActiveView)
        {
            // Cancelling interrupts the running LoopAnimationWithDelay at its delay. The new
            // source must be assigned before the call below, because the loop reads
            // m_waterfallAnimationToken when it starts.
            m_waterfallAnimationToken?.Cancel();
            m_waterfallAnimationToken?.Dispose();
            
            string skinName = string.Empty;
            Spine.Unity.AnimationReferenceAsset animationReference = null;
            
            if (isActiveView)
            {
                skinName = m_regularWaterfallSkinName;
                animationReference = m_animatedWaterfallClip;
            }
            else
            {
                skinName = m_bwWaterfallSkinName;
                animationReference = m_idleWaterfallClip;
            }

            m_waterfallAnimator.Skeleton.SetSkin(skinName);
            
            m_waterfallAnimationToken = new CancellationTokenSource();
            
            LoopAnimationWithDelay(animationReference).Forget();
        }

        private async UniTask LoopAnimationWithDelay(Spine.Unity.AnimationReferenceAsset clip)
        {
            float waitDelay = WATERFALL_ANIMATION_DURATION + PREWATERFALL_ANIMATION_DELAY;
            
            // Linking to the destroy token also ends the loop when the component is destroyed, not
            // only when the view changes.
            CancellationToken removeCancellation = this.GetCancellationTokenOnDestroy();
            CancellationTokenSource linkedToken = CancellationTokenSource.CreateLinkedTokenSource(removeCancellation, m_waterfallAnimationToken.Token);

            while (!linkedToken.IsCancellationRequested)
            {
                // The clip plays once on track 1 (loop false) and is restarted after each delay,
                // which leaves a pause between plays.
                m_waterfallAnimator.AnimationState.SetAnimation(1, clip, false);
                
                try
                {
                    await UniTask.Delay(TimeSpan.FromSeconds(waitDelay), cancellationToken: linkedToken.Token);
                }
                catch (OperationCanceledException)
                {
                    break;
                }
            }
        }

        private void WaterfallPopupOfferTimerTick(TimeSpan span)
        {
            // At half a second or less, the tick counts as expiry: the element is closed through
            // the priority service and no text is written.
            if (span.TotalSeconds <= 0.5)
            {
                Singleton<ApplicationContainer>.Instance.MapsEventPriorityService.CloseFinishedElement(MapEventType.WaterfallEvent);
                return;
            }

            // The span is truncated to whole seconds before formatting.
            var resultTimerValue = Fmt.FmtInterval((int)span.TotalSeconds, false, true);
            
            // A finished offer has no blinking coroutine, so the text is written directly; an
            // active one only stores the value for AnimateTimer to show.
            if (m_hasWaterfallOfferFinished)
            {
                m_waterfallPopupOfferTimerText.text = resultTimerValue;
            }
            else
            {
                m_timerValue = resultTimerValue;
            }
        }

        private IEnumerator AnimateTimer()
        {
            while (!m_hasWaterfallOfferFinished)
            {
                // Before the first tick the value is empty, so the loop waits an extra interval,
                // then writes the empty text anyway and continues.
                if (m_timerValue == string.Empty)
                {
                    yield return m_timerWithDelimiterDuration;
                }
                
                // Each cycle shows the value with the colon for m_withDelimiterAnimationDuration
                // (1.2 s by default) and without it for m_withoutDelimiterAnimationDuration (0.3
                // s), 1.5 s in all. Each write reads the latest stored value.
                m_waterfallPopupOfferTimerText.text = m_timerValue;
                yield return m_timerWithDelimiterDuration;
                
                m_waterfallPopupOfferTimerText.text = m_timerValue.Replace(DELIMITER_TIMER_VALUE, EMPTY_TIMER_VALUE);
                yield return m_timerWithoutDelimiterDuration;
            }
        }
    }
}
