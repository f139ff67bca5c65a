/*
 * Shows one day cell of the daily offer popup. Initialize writes the day number and routes the
 * continue button to an internal event. Outside code listens through SubscribeOnContinueAction and
 * ends its subscription by disposing the returned object. SetUpView picks the opened, current or
 * closed object from the view status. PlayOpenAnimation plays the Spine open clip, fades the text,
 * and hides the closed object once the clip's length has passed.
 */
using Assets.Scripts.System.Tools.DailyRewardOffer.Model;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Scripts.System.Tools.MemoryUtils.Disposables;
using Spine.Unity;

namespace Assets.Scripts.UI.Elements.DailyOffer
{
    public sealed class DailyOfferPopupElement : MonoBehaviour
    {
        [Header("Last Reward Only")]
        [SerializeField] private bool m_isLastReward;
        [SerializeField] private Image m_lastRewardImage;
        [SerializeField] private TextMeshProUGUI m_lastRewardText;
        [Header("Open Animation")]
        [SerializeField] private SkeletonGraphic m_animator;
        [SerializeField] private AnimationReferenceAsset m_openClip;
        [SerializeField] private CanvasGroup m_textCanvas;
        [SerializeField] private int m_rewardDayIndex;
        [SerializeField] private DailyPopupTier m_tier;
        [SerializeField] private GameObject m_closedViewObject;
        [SerializeField] private GameObject m_openedViewObject;
        [SerializeField] private GameObject m_currentViewObject;
        [SerializeField] private TextMeshProUGUI m_numberText;
        [SerializeField] private Button m_continueButton;

        /// <summary>
        /// Starts with an empty handler that is never removed, so invoking the event needs no null
        /// check even with no subscribers.
        /// </summary>
        private event Action m_requestedContinueButtionClick = () => { };

        public int RewardDayIndex => m_rewardDayIndex;
        public DailyPopupTier ElementTier => m_tier;
        public bool IsLastReward => m_isLastReward;

        public void Initialize()
        {
            SetTextNumber();
            m_continueButton.onClick.AddListener(OnContinueButtonClick);
        }

        public IDisposable SubscribeOnContinueAction(Action action)
        {
            m_requestedContinueButtionClick += action;

            // Disposing removes exactly the action added here; other subscribers stay attached.
            return new Disposable(() =>
            {
                m_requestedContinueButtionClick -= action;
            });
        }

        public void SetUpView(DailyTaroViewStatus viewStatus)
        {
            m_openedViewObject.SetActive(false);
            m_currentViewObject.SetActive(false);
            m_closedViewObject.SetActive(false);

            // All three objects are hidden first, so exactly one shows for the listed statuses and
            // none for any other value.
            switch (viewStatus)
            {
                case DailyTaroViewStatus.Opened: m_openedViewObject.SetActive(true); break;
                case DailyTaroViewStatus.Current: m_currentViewObject.SetActive(true); break;
                case DailyTaroViewStatus.Closed: m_closedViewObject.SetActive(true); break;
            }
        }

        public void PlayOpenAnimation()
        {
            // Turns on the current object without hiding the others; the closed object is turned
            // off only after the clip's length has passed.
            m_currentViewObject.SetActive(true);

            PlayAnimationOpenClip();
        }

        public void SetLastRewardView(Sprite image, string text)
        {
            m_lastRewardImage.sprite = image;
            m_lastRewardText.text = text;
        }

        private void SetTextNumber()
        {
            m_numberText.text = $"{m_rewardDayIndex}";
        }

        private void PlayAnimationOpenClip()
        {
            // Plays on track 1 with looping off, so the clip stops on its last frame.
            m_animator.AnimationState.SetAnimation(1, m_openClip, false);
            // The text starts fading after 0.3 s and lasts 0.7 s, so it is fully transparent 1.0 s
            // after the call.
            m_textCanvas.DOFade(0, 0.7f).SetDelay(0.3f);

            DelayClosedViewDisable().Forget();
        }

        private async UniTask DelayClosedViewDisable()
        {
            // Waits for the clip's own duration in seconds, then re-checks for null in case the
            // object was destroyed during the wait.
            await UniTask.Delay(TimeSpan.FromSeconds(m_openClip.Animation.Duration));
            if (m_closedViewObject != null)
            {
                m_closedViewObject.SetActive(false);
            }
        }

        private void OnContinueButtonClick()
        {
            m_requestedContinueButtionClick();
        }
    }
}
