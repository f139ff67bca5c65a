/*
 * Runs the spinning version of the extra-crystal offer. An arrow sweeps along a bar split into
 * five sectors, and the sector under the arrow sets the reward multiplier and the multiplied
 * crystal count shown. SetUpWindowView switches to the spinned view and calls Initialize, which
 * loads the tiers for the level's offer type, builds the sector tables, fills in the tier labels
 * and starts the arrow sequence. The sequence waits, starts the ad button pulse and the tap
 * prompt, slides the arrow to the left edge, then loops it from edge to edge in a coroutine hosted
 * by the window. An ad click sets a flag that each async step checks, halts the arrow and the
 * pulse, and triggers the ad after a pause supplied by the service.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Abstraction;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Data;
using Assets.Scripts.System.Tools.RoyalClub;
using Assets.Scripts.System.Tools.TapToContinueAnimator.Data;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using UnityEngine;
using Zenject;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.UI.Window.LCExtraCrystalWindow.Mediator
{
    public sealed class SpinedExtraCrystalMediator : ExtraCrystalMediatorBase
    {
        private readonly ICloudOfferService m_cloudOfferService;

        /// <summary>
        /// Keys are inclusive ranges of the arrow's anchored x, with x as the minimum and y as the
        /// maximum. Both dictionaries use the same five keys, so a key matched in one can index the
        /// other.
        /// </summary>
        private Dictionary<Vector2Int, float> m_sectionData;
        private Dictionary<Vector2Int, GameObject> m_sectionFrameData;
        private List<CloudOfferTierData> m_currentOfferData;

        /// <summary>
        /// This stops a second click from triggering the ad again. It is private and nothing here
        /// sets it back to false, so once clicked it stays true for this instance.
        /// </summary>
        private bool m_isAdButtonClicked;

        /// <summary>
        /// Half-width of the bar. The sector constants below cover -206..206 in five touching
        /// ranges, and neighbouring ranges share their end values.
        /// </summary>
        private const float BAR_MAX_SIDE_X_VALUE = 206f;
        private const int MIN_FIRST_SECTOR_VALUE = -206;
        private const int MAX_FIRST_SECTOR_VALUE = -128;
        private const int MIN_SECOND_SECTOR_VALUE = -128;
        private const int MAX_SECOND_SECTOR_VALUE = -40;
        private const int MIN_THIRD_SECTOR_VALUE = -40;
        private const int MAX_THIRD_SECTOR_VALUE = 40;
        private const int MIN_FOURTH_SECTOR_VALUE = 40;
        private const int MAX_FOURTH_SECTOR_VALUE = 128;
        private const int MIN_FIFTH_SECTOR_VALUE = 128;
        private const int MAX_FIFTH_SECTOR_VALUE = 206;

        private readonly Vector2 m_adButtonStartPos = new Vector2(-3f, -79f);

        private Tween m_arrowStartMoveTween;

        private Coroutine m_currentLabelAnimation;
        private Coroutine m_arrowRoutine;

        public SpinedExtraCrystalMediator(DataBaseHolder dataBaseHolder, EventHolder eventHolder,
            RoyalClubController royalClubController, GlobalConst globalConst,
            ICloudOfferService cloudOfferService) : base(dataBaseHolder,
            eventHolder, royalClubController, globalConst) =>
            (m_cloudOfferService, m_isAdButtonClicked) = (cloudOfferService, false);

        public override void SetUpWindowView()
        {
            base.SetUpWindowView();

            m_viewModel.TapToContinueAnimator.gameObject.SetActive(false);

            m_viewModel.RegularViewObject.SetActive(false);
            m_viewModel.SpinnedViewObject.SetActive(true);
            // The button position is reset on every setup, so a reused view starts from the same
            // place.
            m_viewModel.ADButtonRect.anchoredPosition = m_adButtonStartPos;

            Initialize();
        }

        protected override void AnimateFirstElements()
        {
            m_viewModel.CrystalMultipliedHolder.SetActive(true);
            m_viewModel.SpinnedObjectHolder.SetActive(true);
            m_viewModel.DecoratedCloseButtonObject.SetActive(true);
            m_viewModel.DecoratedCloseButtonObject.transform.localScale = m_viewModel.ContentEndScale;

            m_viewModel.SpinnedObjectHolder.transform
                .DOScale(m_viewModel.ContentEndScale, m_viewModel.ElementsShowDuration)
                .SetEase(Ease.OutBack).SetRecyclable().Play();
        }

        private void Initialize()
        {
            m_currentOfferData = m_cloudOfferService.GetOfferTierData(m_viewModel.AfterLevelRunTimeData.CloudOfferLevelType);

            RegisterTierDictionary();
            InitializeTierTextValues();

            // Fire-and-forget. There is no cancellation token; the sequence stops by checking
            // m_isAdButtonClicked after each await.
            StartArrowAnimation().Forget();
        }

        public override void OnAdButtonClick()
        {
            if (m_isAdButtonClicked)
                return;

            m_isAdButtonClicked = true;
            m_arrowStartMoveTween.Pause();

            if (m_arrowRoutine != null)
            {
                // Pauses the arrow's tweens, including the current sweep leg, so the
                // coroutine cannot leave the arrow moving.
                DOTween.Pause(m_viewModel.ArrowToAnimate);
                m_viewModel.ThisWindow.StopCoroutine(m_arrowRoutine);
            }

            // EndCurrentRoutine only stops the pulse while the window is active in the hierarchy.
            EndCurrentRoutine();
            TriggerButtonActionWithDelay().Forget();
        }

        public override void OnSkipOfferButtonClick()
        {
            EndCurrentRoutine();
            base.OnSkipOfferButtonClick();
        }

        private async UniTask TriggerButtonActionWithDelay()
        {
            // This delay runs in scaled time, unlike the arrow waits, which pass true to ignore
            // the time scale.
            await UniTask.Delay(TimeSpan.FromSeconds(m_cloudOfferService.GetAnimationPauseDuration()));
            await TriggerAdAsync();
        }

        private void InitializeTierTextValues()
        {
            SetTierText(
                CloudOfferTierType.FirstTier,
                m_viewModel.FirstTierMultiplierText);

            SetTierText(
                CloudOfferTierType.SecondTier,
                m_viewModel.SecondTierMultiplierText);

            SetTierText(
                CloudOfferTierType.ThirdTier,
                m_viewModel.ThirdTierMultiplierText);
        }

        /// <summary>
        /// Every label in the list gets "x" plus the tier value in default float formatting, so 1.5
        /// becomes "x1.5".
        /// </summary>
        private void SetTierText(CloudOfferTierType tierType, List<TMPro.TextMeshProUGUI> tierText)
        {
            CloudOfferTierData tierData = m_currentOfferData.Find(it => it.TierType == tierType);

            foreach (var it in tierText)
            {
                it.text = $"x{tierData.TierMultiplierValue}";
            }

        }

        private async UniTask StartArrowAnimation()
        {
            // The true argument makes the wait ignore the time scale, matching the SetUpdate(true)
            // tweens, so the sequence still runs when the time scale is zero.
            await UniTask.Delay(TimeSpan.FromSeconds(1), true);
            if (m_isAdButtonClicked)
                return;
            
            TriggerAdButtonPulsateAnimation();
            TriggerTapToShow().Forget();

            // First leg: the arrow slides from its current x to -206. The wait below uses the same
            // duration (speed + 0.1 s), so the loop starts once this leg has finished.
            m_arrowStartMoveTween = m_viewModel.ArrowToAnimate
                .DOAnchorPosX(MIN_FIRST_SECTOR_VALUE, m_cloudOfferService.GetAnimationSpeed() + 0.1f)
                .SetAutoKill().SetUpdate(true).SetRecyclable().OnUpdate(UpdateMultiplier);

            await UniTask.Delay(TimeSpan.FromSeconds(m_cloudOfferService.GetAnimationSpeed() + 0.1f), true);
            if (m_isAdButtonClicked)
                return;
            // The coroutine runs on the window's MonoBehaviour, so Unity stops it if that object
            // is deactivated.
            m_arrowRoutine = m_viewModel.ThisWindow.StartCoroutine(LoopedArrowAnimation());
        }

        private async UniTask TriggerTapToShow()
        {
            await UniTask.Delay(TimeSpan.FromSeconds(1.6f));

            // The prompt fires 1.6 s later, and the window may have been closed or deactivated in
            // the meantime.
            if (m_viewModel.ThisWindow == null || m_viewModel.ThisWindow.gameObject.activeInHierarchy == false)
                return;

            m_viewModel.TapToContinueAnimator.gameObject.SetActive(true);
            m_viewModel.TapToContinueAnimator.SetUpLabel(TapToType.TapToSkip);
        }

        private IEnumerator LoopedArrowAnimation()
        {
            // The flag is checked only after a full right-and-left round trip. OnAdButtonClick
            // stops the coroutine directly so the arrow halts mid-leg.
            while (!m_isAdButtonClicked)
            {
                // Each leg is a new tween lasting GetAnimationSpeed seconds, so that value acts as
                // a duration. OutQuad slows the arrow as it nears each edge.
                yield return CreateMoveTween(BAR_MAX_SIDE_X_VALUE).WaitForCompletion();
                yield return CreateMoveTween(-BAR_MAX_SIDE_X_VALUE).WaitForCompletion();
            }
        }

        private Tween CreateMoveTween(float endPos) => m_viewModel.ArrowToAnimate
            .DOAnchorPosX(endPos, m_cloudOfferService.GetAnimationSpeed())
            .SetEase(Ease.OutQuad).SetUpdate(true).OnUpdate(UpdateMultiplier);

        /// <summary>
        /// Called on every tween update. It takes the first range containing the arrow's x: for x =
        /// 0 that is (-40, 40), which holds the first-tier value and turns on the third sector
        /// frame. Shared ends such as -128 lie in two ranges, and whichever key the dictionary
        /// lists first wins. An x outside all ranges changes nothing.
        /// </summary>
        private void UpdateMultiplier()
        {
            float currentXValue = m_viewModel.ArrowToAnimate.anchoredPosition.x;

            foreach (Vector2Int it in m_sectionData.Keys)
            {
                if (currentXValue >= it.x && currentXValue <= it.y)
                {
                    float rewardMultiplier = m_sectionData[it];
                    SetOtherColorToDefault(it);
                    m_sectionFrameData[it].SetActive(true);
                    // Whatever value is written here last, before the arrow stops, stays in the
                    // run-time data.
                    m_viewModel.AfterLevelRunTimeData.CurrentCrystalOfferMultiplier = rewardMultiplier;
                    UpdateCurrentCrystalText(rewardMultiplier);
                    break;
                }
            }
        }

        /// <summary>
        /// Each Vector2Int key is converted implicitly to Vector2 before it is compared with key.
        /// </summary>
        private void SetOtherColorToDefault(Vector2 key)
        {
            foreach (KeyValuePair<Vector2Int, GameObject> it in m_sectionFrameData)
            {
                if (it.Key == key)
                    continue;

                it.Value.SetActive(false);
            }
        }

        /// <summary>
        /// The tiers are laid out symmetrically from left to right: third, second, first, second,
        /// third. The centre sector holds the first tier, its neighbours the second and the two
        /// edges the third.
        /// </summary>
        private void RegisterTierDictionary()
        {
            float firstTierValue = m_currentOfferData
                .Find(it => it.TierType == CloudOfferTierType.FirstTier).TierMultiplierValue;

            float secondTierValue = m_currentOfferData
                .Find(it => it.TierType == CloudOfferTierType.SecondTier).TierMultiplierValue;

            float thirdTierValue = m_currentOfferData
                .Find(it => it.TierType == CloudOfferTierType.ThirdTier).TierMultiplierValue;

            m_sectionData = new Dictionary<Vector2Int, float>
            {
                [new Vector2Int(MIN_FIRST_SECTOR_VALUE, MAX_FIRST_SECTOR_VALUE)] = thirdTierValue,
                [new Vector2Int(MIN_SECOND_SECTOR_VALUE, MAX_SECOND_SECTOR_VALUE)] = secondTierValue,
                [new Vector2Int(MIN_THIRD_SECTOR_VALUE, MAX_THIRD_SECTOR_VALUE)] = firstTierValue,
                [new Vector2Int(MIN_FOURTH_SECTOR_VALUE, MAX_FOURTH_SECTOR_VALUE)] = secondTierValue,
                [new Vector2Int(MIN_FIFTH_SECTOR_VALUE, MAX_FIFTH_SECTOR_VALUE)] = thirdTierValue
            };

            m_sectionFrameData = new Dictionary<Vector2Int, GameObject>
            {
                [new Vector2Int(MIN_FIRST_SECTOR_VALUE, MAX_FIRST_SECTOR_VALUE)] = m_viewModel.FirstSectorFrame,
                [new Vector2Int(MIN_SECOND_SECTOR_VALUE, MAX_SECOND_SECTOR_VALUE)] = m_viewModel.SecondSectorFrame,
                [new Vector2Int(MIN_THIRD_SECTOR_VALUE, MAX_THIRD_SECTOR_VALUE)] = m_viewModel.ThirdSectorFrame,
                [new Vector2Int(MIN_FOURTH_SECTOR_VALUE, MAX_FOURTH_SECTOR_VALUE)] = m_viewModel.FourthSectorFrame,
                [new Vector2Int(MIN_FIFTH_SECTOR_VALUE, MAX_FIFTH_SECTOR_VALUE)] = m_viewModel.FifthSectorFrame
            };
        }
        
        /// <summary>
        /// Rounds up, so a reward of 25 at multiplier 1.5 gives 37.5, shown as "38".
        /// </summary>
        private void UpdateCurrentCrystalText(float currentMultiplier) =>
            m_viewModel.CrystalMultipliedText.text =
                $"{Mathf.CeilToInt(m_viewModel.AfterLevelRunTimeData.CurrentCrystalReward * currentMultiplier)}";

        private void TriggerAdButtonPulsateAnimation()
        {
            // Any earlier pulse is stopped first, so only one pulse coroutine runs at a time.
            EndCurrentRoutine();
            
            // Unity cannot start a coroutine on an inactive object, so the start is skipped when
            // the window is null or inactive.
            if (m_viewModel.ThisWindow != null && m_viewModel.ThisWindow.gameObject.activeInHierarchy)
                m_currentLabelAnimation = m_viewModel.ThisWindow.StartCoroutine(LabelScalePulseRoutine());
        }

        private void EndCurrentRoutine()
        {
            if (m_currentLabelAnimation != null && m_viewModel.ThisWindow != null &&
                m_viewModel.ThisWindow.gameObject.activeInHierarchy)
            {
                m_viewModel.ThisWindow.StopCoroutine(m_currentLabelAnimation);
                m_currentLabelAnimation = null;
            }
        }

        /// <summary>
        /// The button grows from zero to TTC_ANIM_START over 0.8 s, then pulses in a loop between
        /// TTC_ANIM_START and TTC_ANIM_FINISH, 1.6 s per cycle.
        /// </summary>
        private IEnumerator LabelScalePulseRoutine(Action onLabelScaledAction = null)
        {
            yield return StartLabelScaleAnimation(onLabelScaledAction);
            yield return StartLabelScalePulseAnimation();
        }

        /// <summary>
        /// The enumerator from the shared utility is returned as is. The callback is null when
        /// LabelScalePulseRoutine is called with its default.
        /// </summary>
        private IEnumerator StartLabelScaleAnimation(Action onLabelScaledAction)
        {
            const float labelScalePulseDelay = 0.8f;

            Vector3 startScale = Vector3.zero;
            Vector3 endScale = Singleton<ApplicationContainer>.Instance.GlobalConst.TTC_ANIM_START * Vector3.one;

            return
                Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.RealtimeSinusScale(
                    m_viewModel.AdButtonToPulseTransform, startScale, endScale, labelScalePulseDelay,
                    onLabelScaledAction);
        }

        private IEnumerator StartLabelScalePulseAnimation()
        {
            const float cycleDuration = 1.6f;

            Vector3 startScale = Singleton<ApplicationContainer>.Instance.GlobalConst.TTC_ANIM_START * Vector3.one;
            Vector3 endScale = Singleton<ApplicationContainer>.Instance.GlobalConst.TTC_ANIM_FINISH * Vector3.one;

            return
                Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.RealtimeSinusScaleLoop(
                    m_viewModel.AdButtonToPulseTransform, startScale, endScale, cycleDuration);
        }
    }
}
