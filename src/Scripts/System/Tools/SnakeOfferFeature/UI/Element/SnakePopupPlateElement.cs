/*
 * Drives one reward plate in the snake offer popup. It shows the reward, picks the free-claim or
 * ad button, enables or disables those buttons, and plays Spine and DOTween animations for moving,
 * unlocking and collecting. Construct pulls shared services from the application container and
 * must run before InitializeView, UpdateView or any click, because UpdateRoyal and the click
 * handlers use those fields. Initialize wires the buttons, and Dispose unwires them and destroys
 * the object. InitializeView and UpdateView store the place index and last-plate flag, which the
 * arrow logic, the move direction and both click events read afterwards.
 */
using System.Collections;
using System;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Configuration;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Data;
using Scripts.System.Tools.SnakeOfferFeature.Internal.Model;
using Spine.Unity;
using TMPro;
using UI.Spine_Elements.AnimatedRoyalElement;
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.System.Tools.SnakeOfferFeature.UI.Element
{
    public sealed class SnakePopupPlateElement : MonoBehaviour, ISnakePopupPlateElement
    {
        [Header("Content")]
        [SerializeField]
        private RectTransform m_plateRect;
        [Header("Content")]
        [SerializeField]
        private Button m_adButton;
        [SerializeField]
        private Button m_claimButton;
        [SerializeField]
        private Image m_rewardImage;
        [SerializeField]
        private TextMeshProUGUI m_rewardText;
        [SerializeField]
        private global::System.Collections.Generic.List<Image> m_spriteElementsToPaintList;
        [SerializeField]
        private TextMeshProUGUI m_claimText;
        [SerializeField]
        private TextMeshProUGUI m_adText;
        [SerializeField]
        private Material m_bwMaterial;
        /// <summary>
        /// SetActiveView applies this material to the claim label and the purple one to the ad
        /// label.
        /// </summary>
        [SerializeField]
        private Material m_regularGreenTextMaterial;
        [SerializeField]
        private Material m_regularPurpleTextMaterial;
        [SerializeField]
        private Material m_bwTextMaterial;
        [SerializeField]
        private GameObject m_buttonsContainer;
        /// <summary>
        /// SetUpContent toggles this object from the payload's IsUnlimReward.
        /// </summary>
        [SerializeField]
        private GameObject m_unlimSigh;
        [Header("Move Animations")]
        [SerializeField]
        private SkeletonGraphic m_plateAnimator;
        [SerializeField]
        private AnimationReferenceAsset m_plateHideAnimation;
        /// <summary>
        /// Entries are looked up by AnimationType. TriggerPlateMove asks for the type from
        /// ParseAnimationSide, and TriggerRewardCollectAnimation asks for Dispose. Each lookup
        /// dereferences the match, so the list needs an entry for every type requested; otherwise
        /// Find returns null and the next property access throws.
        /// </summary>
        [SerializeField]
        private global::System.Collections.Generic.List<SnakeOfferAnimationModel> m_animationModels;
        [Header("Chain Animations")]
        [SerializeField]
        private GameObject m_chainContainer;
        [SerializeField]
        private SkeletonGraphic m_chainAnimator;
        [SerializeField]
        private AnimationReferenceAsset m_chainOpenAnimationClip;
        [Header("Bird Animations")]
        [SerializeField]
        private GameObject m_birdContainer;
        [SerializeField]
        private SkeletonGraphic m_birdAnimator;
        [SerializeField]
        private AnimationReferenceAsset m_birdShowAnimationClip;
        [SerializeField]
        private AnimationReferenceAsset m_birdHideAnimationClip;
        [SerializeField]
        private AnimationReferenceAsset m_birdIdleAnimationClip;
        /// <summary>
        /// Each entry is keyed by PositionIndex. Only the entry equal to the current place is shown
        /// or animated, and a place with no entry shows no arrow.
        /// </summary>
        [Header("Arrows")]
        [SerializeField]
        private global::System.Collections.Generic.List<SnakeArrowPositionData> m_arrowPositionData;
        [Header("Royal")]
        [SerializeField]
        private GameObject m_adImage;
        [SerializeField]
        private AnimatedRoyalElement m_royalElement;
        [Header("Tip")]
        [SerializeField]
        private GameObject m_tipParent;
        [SerializeField]
        private Button m_tipButton;
        [SerializeField]
        private GameObject m_tipView;
        /// <summary>
        /// Measured in seconds with WaitForSecondsRealtime, so a paused or scaled Time.timeScale
        /// does not stretch it.
        /// </summary>
        [SerializeField]
        private float m_tipShowDuration;
        private Assets.Scripts.System.Application.GlobalConst m_globalConst;
        private Assets.Scripts.System.Tools.EventHolder m_eventHolder;
        private Assets.Scripts.System.Tools.IRoyalClubController m_royalController;
        /// <summary>
        /// Set by InitializeView and UpdateView. It picks the arrow and the move direction, and it
        /// is the value both click events report.
        /// </summary>
        private int m_currentPlace;
        private bool m_isLastPlate;
        /// <summary>
        /// Kept so StopTip can stop the running timer. It is never cleared, so later StopTip calls
        /// still reach StopCoroutine and UpdateTipViewState.
        /// </summary>
        private Coroutine m_tipRoutine;
        public RectTransform PlateRect => m_plateRect;
        public int PlateIndex => m_currentPlace;
        /// <summary>
        /// Both events start with a no-op handler, so they can be invoked without a null check. The
        /// int passed is m_currentPlace at the moment the event is raised.
        /// </summary>
        public event Action<int> RequestedAdButtonClick = (int a) => { };
        public event Action<int> RequestedClaimButtonClick = (int a) => { };
        public void Construct()
        {
            var container = Singleton<Assets.Scripts.System.Application.ApplicationContainer>.Instance;
            m_globalConst = container.GlobalConst;
            m_royalController = container.RoyalClubController;
            m_eventHolder = container.EventHolder;
        }
        /// <summary>
        /// Call this only once. AddListener does not reject duplicates, so a second call would make
        /// each click fire its handler twice.
        /// </summary>
        public void Initialize()
        {
            InitializeButtons();
            SetUpRoyal();
        }
        public void SetUpContent(SnakeOfferElementContentPayload contentPayload)
        {
            m_rewardImage.sprite = contentPayload.RewardImage;
            m_rewardText.text = contentPayload.RewardText;
            m_unlimSigh.SetActive(contentPayload.IsUnlimReward);
        }
        /// <summary>
        /// A locked plate shows its chain and tip button, and its buttons are disabled. An unlocked
        /// plate hides both and enables its buttons.
        /// </summary>
        public void InitializeView(ArrowElementPayload payload)
        {
            m_isLastPlate = payload.IsLastPlate;
            m_currentPlace = payload.CurrentPlaceIndex;
            m_chainContainer.SetActive(!payload.IsPlateActive);
            UpdateRoyal();
            UpdatePlateActiveView(payload.IsPlateActive);
            SetUpView(payload.ViewType);
            InitializeTip(payload.IsPlateActive);
        }
        /// <summary>
        /// Unlike InitializeView, this always renders the buttons as disabled, whatever
        /// payload.IsPlateActive says, and it leaves the chain container as it was. The payload
        /// flag still decides whether the tip button is shown. Unlocking goes through
        /// TriggerOpenChainAnimation.
        /// </summary>
        public void UpdateView(ArrowElementPayload payload)
        {
            m_isLastPlate = payload.IsLastPlate;
            m_currentPlace = payload.CurrentPlaceIndex;
            UpdateRoyal();
            UpdatePlateActiveView(false);
            SetUpView(payload.ViewType);
            InitializeTip(payload.IsPlateActive);
        }
        /// <summary>
        /// Enables the buttons, then plays the chain-open clip at 1.3x speed. TriggerChainAnimation
        /// also makes the chain container visible for the clip.
        /// </summary>
        public void TriggerOpenChainAnimation()
        {
            UpdateRoyal();
            UpdatePlateActiveView(true);
            TriggerChainAnimation(m_chainOpenAnimationClip, 1.3f);
        }
        /// <summary>
        /// Hides every arrow first, so at most one is ever visible. A last plate ends with none
        /// visible. For example, place 2 shows only the entry with PositionIndex 2, and no arrow
        /// appears if no entry matches.
        /// </summary>
        public void UpdateElementArrow()
        {
            foreach (var item in m_arrowPositionData)
            {
                item.ArrowAnimator.gameObject.SetActive(false);
            }
            if (m_isLastPlate)
            {
                return;
            }
            var arrowModel = m_arrowPositionData.Find(it => it.PositionIndex == m_currentPlace);
            if (arrowModel is null)
            {
                return;
            }
            arrowModel.ArrowAnimator.gameObject.SetActive(true);
        }

        /// <summary>
        /// Listeners are removed before Destroy, so no click reaches this plate afterwards. Destroy
        /// then leads to OnDestroy, which stops the tip timer.
        /// </summary>
        public void Dispose()
        {
            DisposeButtons();
            Destroy(gameObject);
        }

        private void InitializeButtons()
        {
            m_adButton.onClick.AddListener(OnAdButtonClick);
            m_claimButton.onClick.AddListener(OnClaimButtonClick);
            m_tipButton.onClick.AddListener(OnTipButtonClick);
        }
        private void DisposeButtons()
        {
            m_adButton.onClick.RemoveListener(OnAdButtonClick);
            m_claimButton.onClick.RemoveListener(OnClaimButtonClick);
            m_tipButton.onClick.RemoveListener(OnTipButtonClick);
        }
        /// <summary>
        /// Asks every plate's tip to hide through the event holder before the ad flow starts. The
        /// async flow is not awaited here.
        /// </summary>
        private void OnAdButtonClick()
        {
            m_eventHolder.OnTryHideSnakePlateTips();
            TriggerAdAsync().Forget();
        }
        /// <summary>
        /// Disables the ad button first, so taps during the royal element's await cannot start a
        /// second request. The button stays disabled until SetActiveView or UpdateInteractableState
        /// enables it again. The place index is read after the await, so an UpdateView during the
        /// wait changes the index reported.
        /// </summary>
        private async UniTask TriggerAdAsync()
        {
            m_adButton.interactable = false;
            await m_royalElement.OnButtonClicked();

            RequestedAdButtonClick(m_currentPlace);
        }
        private void OnClaimButtonClick()
        {
            m_eventHolder.OnTryHideSnakePlateTips();
            RequestedClaimButtonClick(m_currentPlace);
        }

        /// <summary>
        /// Exactly one of the two buttons ends up visible for Free or Ad. Any other enum value
        /// leaves both buttons as they were.
        /// </summary>
        private void SetUpView(SnakeOfferConst.SnakeOfferClaimType viewType)
        {
            switch (viewType)
            {
                case SnakeOfferConst.SnakeOfferClaimType.Free:
                {
                    m_adButton.gameObject.SetActive(false);
                    m_claimButton.gameObject.SetActive(true);
                    break;
                }
                case SnakeOfferConst.SnakeOfferClaimType.Ad:
                {
                    m_adButton.gameObject.SetActive(true);
                    m_claimButton.gameObject.SetActive(false);
                    break;
                }
            }
        }
        private void UpdatePlateActiveView(bool isRewardActive)
        {
            if (isRewardActive)
            {
                SetActiveView();
                return;
            }
            SetInActiveView();
        }
        /// <summary>
        /// Restores the regular text materials along with interactivity. SetInActiveView changes
        /// only interactivity, so the materials stay as last set.
        /// </summary>
        private void SetActiveView()
        {
            m_adText.fontMaterial = m_regularPurpleTextMaterial;
            m_claimText.fontMaterial = m_regularGreenTextMaterial;

            m_adButton.interactable = true;
            m_claimButton.interactable = true;
        }
        private void SetInActiveView()
        {
            m_adButton.interactable = false;
            m_claimButton.interactable = false;
        }
        private void SetUpRoyal()
        {
            m_royalElement.Construct();
        }
        /// <summary>
        /// The royal element is always activated and re-initialized with the global constant. The
        /// ad image is shown only when the controller reports no purchase, subscription or crowns.
        /// </summary>
        private void UpdateRoyal()
        {
            m_royalElement.gameObject.SetActive(true);
            var isRoyalClubSubscribedOrOfferPurchased
                = m_royalController.IsOfferPurchasedOrSubscribedOrHasCrowns();

            m_adImage.SetActive(!isRoyalClubSubscribedOrOfferPurchased);
            m_royalElement.Initialize(m_globalConst.ROYAL_CLUB_INFINITE_COUNT_VALUE);
        }
        /// <summary>
        /// Animates a clone under the same parent, so the real reward image stays in place. The
        /// clone's own Canvas, with sorting order 25, draws it above canvases with a lower order.
        /// Timeline: grow to 1.1 over 0.4 s, punch for 0.1 s, shrink to 0.8 over 0.4 s, then rise
        /// and fade over 0.6 s, for 1.5 s in total, after which the clone is deactivated.
        /// </summary>
        private void PlayImageCollectAnimation()
        {
            var image = Instantiate(m_rewardImage, m_rewardImage.gameObject.transform.parent);
            var canvas = image.gameObject.AddComponent<Canvas>();
            var group = image.gameObject.AddComponent<CanvasGroup>();
            var rect = image.GetComponent<RectTransform>();
            canvas.overrideSorting = true;
            canvas.sortingOrder = 25;
            group.alpha = 1;

            // The target Y is the current Y plus 1.3 image heights. For example, y 0 and height
            // 100 give 130.
            var moveOffset = rect.anchoredPosition.y + rect.sizeDelta.y * 1.3f;
            var moveAnimationTime = 0.6f;

            var scaleAnimationTime = 0.4f;
            var punchScaleTime = 0.1f;
            var maxScale = new Vector3(1.1f, 1.1f, 1.1f);
            var middleScale = new Vector3(0.8f, 0.8f, 0.8f);
            var punchScaleValue = new Vector3(0.1f, 0.1f, 0.1f);

            Sequence sequence = DOTween.Sequence();
            sequence.Append(rect.DOScale(maxScale, scaleAnimationTime));
            sequence.Append(rect.DOPunchScale(punchScaleValue, punchScaleTime, 0, 0f));
            sequence.Append(rect.DOScale(middleScale, scaleAnimationTime));
            sequence.Append(rect.DOLocalMoveY(moveOffset, moveAnimationTime));
            // Join runs the fade alongside the rise instead of after it.
            sequence.Join(group.DOFade(0, moveAnimationTime));
            group.interactable = false;
            sequence.Join(group.DOFade(0, moveAnimationTime));
            sequence.SetAutoKill(true).OnComplete(() => rect.gameObject.SetActive(false));
        }
        /// <summary>
        /// Chooses the clip set from the current place and plays the plate, arrow and chain clips
        /// together. The chain runs at speed 1, which also resets the 1.3 left by the open
        /// animation. A last plate plays no arrow, and any empty clip is skipped.
        /// </summary>
        public void TriggerPlateMove()
        {
            var moveAnimation = ParseAnimationSide();
            var animationModel = m_animationModels.Find(it => it.AnimationType == moveAnimation);

            TriggerPlateAnimation(animationModel.PlateAnimation);
            TriggerArrowAnimation(animationModel.ArrowAnimation);
            TriggerChainAnimation(animationModel.ChainAnimation, 1f);
        }
        /// <summary>
        /// Timeline from the call: at 0 s the image clone, the bird show clip and the button pop
        /// start, and the buttons shrink to zero by 0.3 s and stay there. At 0.5 s the Dispose
        /// plate clip plays and the bird switches to idle. At 1.15 s the Dispose arrow clip starts,
        /// and then the task completes.
        /// </summary>
        public async UniTask TriggerRewardCollectAnimation()
        {
            PlayImageCollectAnimation();

            TriggerBirdAnimation(1, m_birdShowAnimationClip);

            m_buttonsContainer.transform.DOPunchScale(Vector3.one * 0.2f, 0.1f, 10, 1).SetAutoKill(true);
            // The 0.1 s delay starts the shrink when the punch ends.
            m_buttonsContainer.transform.DOScale(Vector3.zero, 0.2f).SetDelay(0.1f).SetAutoKill(true);

            await UniTask.Delay(TimeSpan.FromSeconds(0.5f));

            var closeAnimation = m_animationModels.Find(it => it.AnimationType == SnakeOfferAnimationType.Dispose);

            TriggerPlateAnimation(closeAnimation.PlateAnimation);

            // Uses the same track as the show clip, so the idle clip replaces it.
            TriggerBirdAnimation(1, m_birdIdleAnimationClip);

            await UniTask.Delay(TimeSpan.FromSeconds(0.65f));

            TriggerArrowAnimation(closeAnimation.ArrowAnimation);
        }

        /// <summary>
        /// Affects only the ad button. The claim button keeps its state.
        /// </summary>
        public void UpdateInteractableState(bool value)
        {
            m_adButton.interactable = value;
        }

        /// <summary>
        /// Activates the container and the animator first, so the clip plays visibly. Clips play
        /// once, not looped.
        /// </summary>
        private void TriggerBirdAnimation(int track, AnimationReferenceAsset clip)
        {
            m_birdContainer.SetActive(true);
            m_birdAnimator.gameObject.SetActive(true);
            m_birdAnimator.AnimationState.SetAnimation(track, clip, false);
        }

        private void TriggerPlateAnimation(AnimationReferenceAsset clip)
        {
            if (m_plateAnimator != null && clip != null)
            {
                m_plateAnimator.AnimationState.SetAnimation(1, clip, false);
            }
        }

        /// <summary>
        /// Activates the arrow object even if UpdateElementArrow hid it earlier. Last plates never
        /// show one.
        /// </summary>
        private void TriggerArrowAnimation(AnimationReferenceAsset clip)
        {
            if (m_isLastPlate)
            {
                return;
            }
            var animator = GetCurrentArrowAnimator();
            if (animator != null && clip != null)
            {
                animator.gameObject.SetActive(true);
                animator.AnimationState.SetAnimation(1, clip, false);
            }
        }

        /// <summary>
        /// timeScale stays on the animator after the clip, so it also applies to later chain clips
        /// until another call changes it.
        /// </summary>
        private void TriggerChainAnimation(AnimationReferenceAsset clip, float animationSpeed)
        {
            if (m_chainAnimator != null && clip != null)
            {
                m_chainContainer.SetActive(true);
                m_chainAnimator.gameObject.SetActive(true);
                m_chainAnimator.timeScale = animationSpeed;
                m_chainAnimator.AnimationState.SetAnimation(1, clip, false);
            }
        }

        /// <summary>
        /// Places 0 to 2 move left, 3 and 6 move up, and 4 and 5 move right. Any other place,
        /// including a negative one, maps to Idle, so m_animationModels then needs an Idle entry.
        /// </summary>
        private SnakeOfferAnimationType ParseAnimationSide()
        {
            switch (m_currentPlace)
            {
                case 0:
                    return SnakeOfferAnimationType.MoveLeft;
                case 1:
                    return SnakeOfferAnimationType.MoveLeft;
                case 2:
                    return SnakeOfferAnimationType.MoveLeft;
                case 3:
                    return SnakeOfferAnimationType.MoveUp;
                case 4:
                    return SnakeOfferAnimationType.MoveRight;
                case 5:
                    return SnakeOfferAnimationType.MoveRight;
                case 6:
                    return SnakeOfferAnimationType.MoveUp;
            }
            return SnakeOfferAnimationType.Idle;
        }

        /// <summary>
        /// Returns null when no arrow entry matches the current place. Callers check for null
        /// before using it.
        /// </summary>
        private SkeletonGraphic GetCurrentArrowAnimator()
        {
            var animatorSafely = m_arrowPositionData.Find(it => it.PositionIndex == m_currentPlace)?.ArrowAnimator;
            return animatorSafely;
        }

        public void HideTip()
        {
            StopTip();
        }

        /// <summary>
        /// The tip button is offered only on a locked plate.
        /// </summary>
        private void InitializeTip(bool isPlateActive)
        {
            m_tipParent.SetActive(!isPlateActive);
        }

        /// <summary>
        /// A tip that is already showing is left alone, so repeated taps do not restart its timer.
        /// Other plates' tips are asked to hide before this one shows.
        /// </summary>
        private void OnTipButtonClick()
        {
            if (m_tipView.activeInHierarchy)
            {
                return;
            }
            m_eventHolder.OnTryHideSnakePlateTips();
            m_tipRoutine = StartCoroutine(ActivateTipLifetime());
        }

        /// <summary>
        /// Does nothing until a tip has been shown once. Otherwise it stops the timer and hides the
        /// tip view.
        /// </summary>
        private void StopTip()
        {
            if (m_tipRoutine is null)
            {
                return;
            }
            StopCoroutine(m_tipRoutine);
            UpdateTipViewState(false);
        }

        private IEnumerator ActivateTipLifetime()
        {
            UpdateTipViewState(true);

            yield return new WaitForSecondsRealtime(m_tipShowDuration);

            UpdateTipViewState(false);
        }

        /// <summary>
        /// Skips the change when the plate is destroyed or inactive in the hierarchy, which can
        /// happen when StopTip runs from OnDestroy. In that case the tip view keeps its previous
        /// state.
        /// </summary>
        private void UpdateTipViewState(bool isActive)
        {
            var isGameObjectNotNullAndActive = gameObject && gameObject.activeInHierarchy;
            if (isGameObjectNotNullAndActive && m_tipView is not null)
            {
                m_tipView.SetActive(isActive);
            }
        }

        /// <summary>
        /// Stops the tip timer as the plate is destroyed, whether through Dispose or by its parent
        /// being destroyed.
        /// </summary>
        private void OnDestroy()
        {
            StopTip();
        }
    }
}
