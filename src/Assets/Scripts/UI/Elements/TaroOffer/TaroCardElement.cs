/*
 * Drives one card in the offer popup: it shows the front or back side, flips, pulses in size,
 * sways while idle, flies to a target and reports taps by its index. Initialize subscribes the
 * button and Dispose unsubscribes it, so the two calls are meant to be paired. Taps are forwarded
 * only after the idle sway has fully started, and any card move turns them off again. Flips and
 * moves rotate the card rect, while the idle sway rotates a separate parent, so the two rotations
 * stack. An optional front-side fade overlay appears only when the game state holds the
 * DAILY_TAROT_TUTORIAL_KEY.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.UI.Window.TaroOffer.Mediator;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using System;
using Assets.Scripts.UI.Elements.WaterFall;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.UI.Elements.TaroOffer
{
    public sealed class TaroCardElement : MonoBehaviour
    {
        [Header("Content")]
        [SerializeField] private RectTransform m_cardRect = default;
        [SerializeField] private GameObject m_frontSideObject = default;
        [SerializeField] private GameObject m_backSideObject = default;
        [SerializeField] private Image m_rewardImage = default;
        [SerializeField] private TextMeshProUGUI m_rewardText = default;
        [SerializeField] private Image m_frontImage = default;
        [SerializeField] private Image m_backImage = default;
        [SerializeField] private Button m_cardButton = default;
        [SerializeField] private CanvasGroup m_cardContentCanvasGroup = default;
        [SerializeField] private GameObject m_frontSideFadeObject = default;
        [SerializeField] private CanvasGroup m_frontSideFadeCanvasGroup = default;
        /// <summary>
        /// Seconds the front-side fade overlay takes to go from alpha 0 to 1.
        /// </summary>
        [SerializeField] private float m_cardFadeDuration = 0.15f;

        [Header("Shine")]
        [SerializeField] private GameObject m_shineObject = default;
        [SerializeField] private Canvas m_cardCanvas = default;

        [Header("Animation")]
        [SerializeField] private float m_sizeChangeDuration = 0.6f;
        /// <summary>
        /// The scale pulse toggles between the two sizes below, and the direction is picked by
        /// whether the current x scale is above 1.
        /// </summary>
        [SerializeField] private Ease m_sizeChangeEase = Ease.InCubic;
        [SerializeField] private Vector3 m_regularSize = Vector3.one;
        [SerializeField] private Vector3 m_bigSize = new Vector3(1.15f, 1.15f, 1.15f);

        [Header("Idle Rotation")]
        [SerializeField] private RectTransform m_idleRotationParent = default;
        /// <summary>
        /// Peak sway in degrees around z; the loop swings between +angle and -angle.
        /// </summary>
        [SerializeField] private float m_idleRotationAngle = 8f;
        /// <summary>
        /// The first swing from rest takes this long, and each later swing between the extremes
        /// takes twice as long, e.g. 0.5 s, then 1 s per side.
        /// </summary>
        [SerializeField] private float m_idleRotationDuration = 0.5f;

        public RectTransform CardRect => m_cardRect;
        public int CardIndex { get; private set; }

        /// <summary>
        /// Set while a scale tween runs; scale requests made meanwhile are dropped.
        /// </summary>
        private bool m_scaleAnimationInProgress;
        private bool m_moveAnimationInProgress;

        private bool m_isIdleAnimationActive;
        /// <summary>
        /// Becomes true only once the idle loop has been built; AnimateCardMove clears it.
        /// </summary>
        private bool m_isCardTapEligible;
        private Sequence m_idleSequence;

        /// <summary>
        /// Starts with an empty handler, so it can be raised without a null check.
        /// </summary>
        public event Action<int> RequestedCardTapClick = _ => { };

        public void Initialize(int index)
        {
            CardIndex = index;
            m_cardButton.onClick.AddListener(HandleCardButtonClick);
        }

        /// <summary>
        /// Clearing the in-progress flags keeps a scale tween that never completed from blocking
        /// later scale requests; the card then shows its back at regular scale.
        /// </summary>
        public void Reset()
        {
            m_scaleAnimationInProgress = false;
            m_moveAnimationInProgress = false;

            SetUpDefaultView();
        }

        public void Dispose()
        {
            m_cardButton.onClick.RemoveListener(HandleCardButtonClick);
        }

        public void SwitchContentView(bool isActive)
        {
            m_cardContentCanvasGroup.alpha = isActive ? 1 : 0;
        }

        public void MarkResolvedCard()
        {
            StopIdleRotation();

            gameObject.SetActive(false);
        }

        public void SetUpImages(Sprite frontSprite, Sprite backSprite)
        {
            m_frontImage.sprite = frontSprite;
            m_backImage.sprite = backSprite;
        }

        /// <summary>
        /// Both branches first hide the fade overlay. Without animation the side switches at once,
        /// and only the front side may show the overlay straight away. With animation the sway is
        /// stopped and the overlay, if requested, appears after the flip ends, for either side.
        /// </summary>
        public void ChangeCardViewStatus(TaroCardViewStatus viewStatus, bool withAnimation = false, bool needCardFade = false)
        {
            SwitchCardFadeState(false);

            switch (viewStatus)
            {
                case TaroCardViewStatus.FrontSide:
                {
                    if (withAnimation)
                    {
                        StopIdleRotation();
                        PlayTurnTween( true, tweenTime:0.5f, needFade:needCardFade, onFinish:null );
                        return;
                    }

                    AnimateToFrontView();
                    SwitchCardFadeState(needCardFade);
                    break;
                }

                case TaroCardViewStatus.BackSide:
                {
                    if (withAnimation)
                    {
                        StopIdleRotation();
                        PlayTurnTween( false, tweenTime:0.5f, needFade:needCardFade, onFinish:null );
                        return;
                    }

                    AnimateToBackView();
                    break;
                }
            }
        }

        /// <summary>
        /// Flips in two halves: the rect turns to 90° on y, where it is edge-on, the active side
        /// object is swapped, and the rect turns back to 0°, so the swap is never seen. With
        /// tweenTime 0.5 each half takes 0.25 s. onFinish runs before the fade overlay is set.
        /// </summary>
        private void PlayTurnTween(bool toFront = true, float tweenTime = 0.5f, bool needFade = false, Action onFinish = null)
        {
            Quaternion startRotation = Quaternion.Euler(0, 90, 0);
            Quaternion targetRotation = Quaternion.Euler(0, 0, 0);

            m_cardRect
                .DOLocalRotateQuaternion(startRotation, tweenTime/2)
                .onComplete += () =>
                {
                    if (toFront == true)
                    {
                        m_backSideObject.SetActive(false);
                        m_frontSideObject.SetActive(true);
                    }
                    else
                    {
                        m_backSideObject.SetActive(true);
                        m_frontSideObject.SetActive(false);
                    }

                    m_cardRect
                        .DOLocalRotateQuaternion(targetRotation, tweenTime/2)
                        .onComplete += ()=>
                        {
                            onFinish?.Invoke();
                            SwitchCardFadeState( needFade );
                        };
                };
        }

        public void SetUpRewardData(Sprite sprite, string text)
        {
            m_rewardImage.sprite = sprite;
            m_rewardText.text = text;
        }

        /// <summary>
        /// Goes from big back to regular with the shine hidden, otherwise from regular to big with
        /// the shine shown. With the default sizes, x of 1.15 scales down and x of 1 scales up. The
        /// shine changes even when the scale request is dropped as busy.
        /// </summary>
        public void TriggerSizeChangeAnimation(Action onAnimationEnd = null)
        {
            if (m_cardRect.localScale.x > 1) // scale down
            {
                SwitchShine(false);
                TriggerScaleAnimation(m_bigSize, m_regularSize, onAnimationEnd);
                return;
            }

            // scale up
            SwitchShine(true);
            TriggerScaleAnimation(m_regularSize, m_bigSize, onAnimationEnd);
        }

        public void SwitchShine(bool isActive)
        {
            m_shineObject.SetActive(isActive);
        }

        /// <summary>
        /// A second call while the sway is active does nothing; StopIdleRotation clears the flag.
        /// </summary>
        public void StartIdleRotation()
        {
            if (m_isIdleAnimationActive == true)
            {
                return;
            }

            m_isIdleAnimationActive = true;

            TriggerAsyncIdleStart().Forget();
        }

        /// <summary>
        /// Swings from rest to +angle, waits the same duration for that tween to finish, starts the
        /// endless loop and only then allows taps.
        /// </summary>
        private async UniTask TriggerAsyncIdleStart()
        {
            m_idleRotationParent.DORotate(new Vector3(0, 0, m_idleRotationAngle), m_idleRotationDuration)
                .SetEase(Ease.Linear)
                .SetRecyclable(true)
                .SetAutoKill(true);

            await UniTask.Delay(TimeSpan.FromSeconds(m_idleRotationDuration));

            CreateSequence();

            m_isCardTapEligible = true;
        }

        private Tween CreateMoveTween(float angle)
        {
            return m_idleRotationParent.DORotate(new Vector3(0, 0, angle), m_idleRotationDuration * 2)
                .SetEase(Ease.Linear);
        }

        /// <summary>
        /// One cycle goes to -angle and then back to +angle, each leg over twice the idle duration;
        /// Yoyo with -1 loops repeats it forever.
        /// </summary>
        private void CreateSequence()
        {
            m_idleSequence = DOTween.Sequence();
            m_idleSequence.Append(CreateMoveTween(-m_idleRotationAngle));
            m_idleSequence.Append(CreateMoveTween(m_idleRotationAngle));

            m_idleSequence
                .SetAutoKill(true)
                .SetLoops(-1, LoopType.Yoyo);
        }

        /// <summary>
        /// Pauses the loop rather than killing it and snaps the parent upright; tap eligibility is
        /// left as it is.
        /// </summary>
        public void StopIdleRotation()
        {
            m_isIdleAnimationActive = false;

            m_idleSequence.Pause();
            m_idleRotationParent.localRotation = Quaternion.identity;
        }

        private void SetUpDefaultView()
        {
            m_frontSideObject.SetActive(false);
            m_backSideObject.SetActive(true);

            m_cardRect.localScale = m_regularSize;
        }

        /// <summary>
        /// Taps are ignored until the idle loop is running and again once a move has started.
        /// </summary>
        private void HandleCardButtonClick()
        {
            if (m_isCardTapEligible == false)
            {
                return;
            }

            RequestedCardTapClick(CardIndex);
        }

        /// <summary>
        /// Snapping to startScale before tweening makes the pulse always span the full range.
        /// onAnimationEnd runs only when the tween completes, so a dropped request never calls it.
        /// </summary>
        private void TriggerScaleAnimation(Vector3 startScale, Vector3 endScale, Action onAnimationEnd)
        {
            if (m_scaleAnimationInProgress)
            {
                return;
            }

            m_scaleAnimationInProgress = true;
            m_cardRect.localScale = startScale;

            m_cardRect
                .DOScale(endScale, m_sizeChangeDuration)
                .SetEase(m_sizeChangeEase)
                .SetAutoKill(true)
                .OnComplete(() =>
                {
                    m_scaleAnimationInProgress = false;
                    onAnimationEnd?.Invoke();
                });
        }

        private void AnimateToFrontView()
        {
            m_backSideObject.SetActive(false);
            m_frontSideObject.SetActive(true);
        }

        private void AnimateToBackView()
        {
            m_frontSideObject.SetActive(false);
            m_backSideObject.SetActive(true);
        }

        /// <summary>
        /// The deck destination uses world position, and the other destinations use the anchored
        /// position, so endPosition must be in the matching space. startPosition is never read.
        /// </summary>
        public void AnimateCardMove(float preDelay, TaroOfferPopupMediator.CardMoveDestination destination, Vector3 startPosition, Vector3 endPosition, Vector3 endRotation, float duration, Ease ease = Ease.OutQuad)
        {
            // Taps stop counting as soon as a move is requested, even during preDelay.
            m_isCardTapEligible = false;

            if (destination == TaroOfferPopupMediator.CardMoveDestination.Deck)
            {
                m_cardRect
                    .DOMove(endPosition, duration)
                    .SetDelay(preDelay)
                    .SetEase(ease)
                    .SetAutoKill(true);
            }
            else
            {
                m_cardRect
                    .DOAnchorPos(endPosition, duration)
                    .SetDelay(preDelay)
                    .SetEase(ease)
                    .SetAutoKill(true);
            }

            // The rotation shares delay, duration and ease with the move, and on completion
            // localRotation is set to exactly endRotation.
            m_cardRect
                .DORotate(endRotation, duration)
                .SetDelay(preDelay)
                .SetEase(ease)
                .OnComplete(() =>
                {
                    m_cardRect.localRotation = Quaternion.Euler(endRotation);
                })
                .SetAutoKill(true);
        }

        private void SwitchCardFadeState(bool isActive)
        {
            // The overlay may show only when the game state holds the tutorial key; otherwise
            // every request becomes a hide.
            bool isFirstCard = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.DAILY_TAROT_TUTORIAL_KEY);

            isActive = isActive && isFirstCard;

            m_frontSideFadeObject.SetActive(isActive);

            if (isActive)
            {
                // Starting from transparent makes each show fade in from 0.
                m_frontSideFadeCanvasGroup.alpha = 0;

                m_frontSideFadeCanvasGroup.DOFade(1f, m_cardFadeDuration)
                    .SetAutoKill(true);
            }
        }
    }
}
