/*
 * Plays a cups event reward: a Spine gift, skinned by finishing place, appears at a spawn point,
 * runs its begin and move clips while sliding along a curve to local zero, then idles, opens and
 * releases flying reward items. Initialize must run first; it builds two paused DOTween sequences
 * that share the same start delay and begin-clip wait, so when StartRewardAnimationSequence plays
 * them together the move tween starts in step with the move clip. The window sequence drives the
 * clips, the fade, the item flights and finally unlocks tap to continue, whose handler restores
 * game controls, stops the flights, destroys the object and reports back through the stored
 * callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.SpineTools;
using DG.Tweening;
using Spine.Unity;
using UI.Window.AnimatedRewardController.AnimationPathModel;
using UI.Window.AnimatedRewardController.RewardItem;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.AnimatedRewardController.CupsEventAnimatedReward
{
    public class AnimatedCupsReward : AnimatedReward
    {
        /// <summary>
        /// Seconds StartFadeAnimation waits before showing the fade background, counted from when
        /// the window sequence calls it.
        /// </summary>
        private const float FADE_ENABLE_DELAY = 1f;

        /// <summary>
        /// Spine skin names applied by SetGiftColor, one per finishing place.
        /// </summary>
        private const string FIRST_PLACE_REWARD = "Yellow";
        private const string SECOND_PLACE_REWARD = "Blue";
        private const string THIRD_PLACE_REWARD = "Green";
        private const string REGULAR_PLACE_REWARD = "Orange";

        [Header("Timing Settings")] [SerializeField]
        private float m_startAnimationDelay = 1f;

        [SerializeField] private float m_rewardItemFlyTime = 1.4f;
        /// <summary>
        /// Subtracted from the move and idle clip waits so the next step starts before that clip
        /// ends; also used as the gap between setting the open clip and starting the item flights.
        /// </summary>
        [SerializeField] private float m_animationTimeOffset = 0.8f;
        [SerializeField] private float m_delayTimeBetweenAnimations = 0.6f;

        /// <summary>
        /// Lerp factors from this object's local position toward local zero, used for the two curve
        /// points built in InitializeFlyPath.
        /// </summary>
        [Header("Fly Bezier Settings")] [Range(0, 1)] [SerializeField]
        private float m_firstPointLerpPos = 0.1f;

        [Range(0, 1)] [SerializeField] private float m_secondPointLerpPos = 0.6f;

        /// <summary>
        /// Added to the first curve point's x, and subtracted from the y of both curve points.
        /// </summary>
        [SerializeField] private int m_XOffset = 400;
        [SerializeField] private int m_YOffset = 200;

        [Header("Window Content")] [SerializeField]
        private GameObject m_fadeBackground;

        [SerializeField] private Button m_tapToContinueButton;
        [SerializeField] private GameObject m_tapToContinueText;

        /// <summary>
        /// Target lists chosen by reward count in SetCurrentEndPositions; entry i supplies the path
        /// for reward i.
        /// </summary>
        [Header("Fly Path list")] [SerializeField]
        private List<AnimationPathPreset> m_singleRewardPreset;

        [SerializeField] private List<AnimationPathPreset> m_doubleRewardsPreset;
        [SerializeField] private List<AnimationPathPreset> m_trippleRewardsPreset;
        [SerializeField] private List<AnimationPathPreset> m_fiveRewardsPreset;

        [Header("Animated Reward Content")] [SerializeField]
        private RectTransform m_rewardTransform;

        [SerializeField] private SkeletonGraphic m_graphicAnimator;

        [SerializeField] private AnimationReferenceAsset m_defaultAnimationClip;

        [SerializeField] private AnimationReferenceAsset m_beginAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_moveAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_idleAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_openAnimationClip;

        [SerializeField] private Ease m_easeType;

        [Header("Reward Image Prefab")] [SerializeField]
        private FlyingRewardItem m_flyingRewardPrefab;

        /// <summary>
        /// Filled by InitializeFlyingPrefabList so the items can be started and stopped as a group.
        /// </summary>
        private readonly List<FlyingRewardItem> m_flyingRewardsList = new List<FlyingRewardItem>();

        private UISpineAnimationService m_spineAnimationService;

        private Sequence m_rewardAnimationSequence;
        private Sequence m_windowAnimationSequence;

        private Vector3[] m_flyPathArray;

        private Action m_onFinish;

        public override void Initialize(CupsEventGiftType rewardType, Vector3 spawnPosition,
            List<AchievementRewardModel> rewardModels, Action onFinish)
        {
            // The service must exist before SetAnimation below, which calls through it.
            m_spineAnimationService = new UISpineAnimationService(m_graphicAnimator);

            m_rewardTransform.position = spawnPosition;

            SetAnimation(m_defaultAnimationClip);
            SetGiftColor(rewardType);
            InitializeWindowComponents(onFinish);
            InitializeRewardMoveSequence();
            InitializeWindowAnimationSequence();
            // Runs after the spawn position is set, because each item is instantiated at
            // m_rewardTransform's current position.
            InitializeFlyingPrefabList(rewardModels);
        }

        /// <summary>
        /// Both sequences were paused when built; playing them in the same call keeps their
        /// identical opening waits aligned.
        /// </summary>
        public override void StartRewardAnimationSequence()
        {
            m_rewardAnimationSequence.Play();
            m_windowAnimationSequence.Play();
        }

        public override void StartGiftAnimationSequence()
        {
            foreach (var flyingGift in m_flyingRewardsList)
            {
                flyingGift.TriggerFlyAnimation();
            }
        }

        private void StopGiftAnimationSequence()
        {
            foreach (var flyingGift in m_flyingRewardsList)
            {
                flyingGift.StopFlyAnimation();
            }
        }

        /// <summary>
        /// Wired to the button in InitializeWindowComponents and only usable once the window
        /// sequence makes it interactable. Unity destroys the object at the end of the frame, so
        /// m_onFinish still runs while this object exists.
        /// </summary>
        public override void OnTapToContinueButtonClicked()
        {
            ApplicationContainer.Instance.EventHolder.OnSetActiveStarBuildingControls(true);
            ApplicationContainer.Instance.EventHolder.CameraTouchHandlerSetActive(true);
            ApplicationContainer.Instance.EventHolder.OnSetMainTaskButtonsActivity(true);
            ApplicationContainer.Instance.EventHolder.IngamePanelElementsMove(false);

            StopGiftAnimationSequence();
            Destroy(gameObject);

            m_onFinish?.Invoke();
        }

        /// <summary>
        /// Builds its own unstored sequence, which DOTween plays automatically: one second after
        /// the call the fade background appears.
        /// </summary>
        public override void StartFadeAnimation()
        {
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(FADE_ENABLE_DELAY);
            sequence.AppendCallback(() => m_fadeBackground.SetActive(true));
        }

        private void InitializeWindowComponents(Action onFinish)
        {
            // Hidden until StartFadeAnimation turns it on.
            m_fadeBackground.SetActive(false);

            m_tapToContinueButton.onClick.AddListener(OnTapToContinueButtonClicked);
            // Stays locked until the last callback of the window sequence.
            m_tapToContinueButton.interactable = false;

            m_tapToContinueText.SetActive(false);
            m_onFinish = onFinish;
        }

        /// <summary>
        /// The reward waits start delay plus the begin clip length, the same wait the window
        /// sequence uses before setting the move clip, then moves for exactly the move clip's
        /// length. SetEase applies to the sequence as a whole.
        /// </summary>
        private void InitializeRewardMoveSequence()
        {
            m_flyPathArray = InitializeFlyPath();

            m_rewardAnimationSequence = DOTween.Sequence();
            m_rewardAnimationSequence.SetEase(m_easeType);
            m_rewardAnimationSequence.AppendInterval(m_startAnimationDelay);
            m_rewardAnimationSequence.AppendInterval(m_beginAnimationClip.Animation.Duration);
            // CubicBezier reads the points in groups of three, the first being the end point and
            // the other two shaping the curve, so the reward travels from where it is to local
            // zero.
            m_rewardAnimationSequence.Append(m_rewardTransform.DOLocalPath(m_flyPathArray,
                m_moveAnimationClip.Animation.Duration, PathType.CubicBezier));
            m_rewardAnimationSequence.Pause();
        }

        /// <summary>
        /// Timeline with defaults (delay 1, offset 0.8, gap 0.6) and clip lengths B, M, I, O: begin
        /// at 1, move at 1+B, fade call at 0.2+B+M, idle at 0.8+B+M, open at B+M+I, item flights at
        /// 0.8+B+M+I, tap to continue at 0.8+B+M+I+O/2.
        /// </summary>
        private void InitializeWindowAnimationSequence()
        {
            m_windowAnimationSequence = DOTween.Sequence();

            m_windowAnimationSequence.AppendInterval(m_startAnimationDelay);
            m_windowAnimationSequence.AppendCallback(() => { SetAnimation(m_beginAnimationClip); });

            m_windowAnimationSequence.AppendInterval(m_beginAnimationClip.Animation.Duration);
            m_windowAnimationSequence.AppendCallback(() => { SetAnimation(m_moveAnimationClip); });

            m_windowAnimationSequence.AppendInterval(m_moveAnimationClip.Animation.Duration - m_animationTimeOffset);
            m_windowAnimationSequence.AppendCallback(StartFadeAnimation);

            m_windowAnimationSequence.AppendInterval(m_delayTimeBetweenAnimations);
            m_windowAnimationSequence.AppendCallback(() => { SetAnimation(m_idleAnimationClip); });

            m_windowAnimationSequence.AppendInterval(m_idleAnimationClip.Animation.Duration - m_animationTimeOffset);
            m_windowAnimationSequence.AppendCallback(() => { SetAnimation(m_openAnimationClip); });

            m_windowAnimationSequence.AppendInterval(m_animationTimeOffset);
            m_windowAnimationSequence.AppendCallback(StartGiftAnimationSequence);

            // Half the open clip's length after the flights start, the button and its text become
            // available.
            m_windowAnimationSequence.AppendInterval(m_openAnimationClip.Animation.Duration / 2f);
            m_windowAnimationSequence.AppendCallback(() =>
            {
                m_tapToContinueButton.interactable = true;
                m_tapToContinueText.SetActive(true);
            });
            m_windowAnimationSequence.Pause();
        }

        /// <summary>
        /// Any gift type outside the four cases leaves the skeleton's skin as it was.
        /// </summary>
        private void SetGiftColor(CupsEventGiftType type)
        {
            switch (type)
            {
                case CupsEventGiftType.FirstPlace:
                    m_graphicAnimator.Skeleton.SetSkin(FIRST_PLACE_REWARD);
                    break;
                case CupsEventGiftType.SecondPlace:
                    m_graphicAnimator.Skeleton.SetSkin(SECOND_PLACE_REWARD);
                    break;
                case CupsEventGiftType.ThirdPlace:
                    m_graphicAnimator.Skeleton.SetSkin(THIRD_PLACE_REWARD);
                    break;
                case CupsEventGiftType.RegularPlace:
                    m_graphicAnimator.Skeleton.SetSkin(REGULAR_PLACE_REWARD);
                    break;
            }
        }

        /// <summary>
        /// Every clip goes to track 1 with looping off.
        /// </summary>
        private void SetAnimation(AnimationReferenceAsset referenceAsset)
        {
            m_spineAnimationService.SetAnimation(1, referenceAsset, false);
        }

        /// <summary>
        /// Returns [zero, first, second] and reads this object's local position, not
        /// m_rewardTransform's. Example: local position (1000, 500, 0) with factors 0.1 and 0.6
        /// gives first (900, 450), then (1300, 250) after the offsets, and second (400, 200), then
        /// (400, 0).
        /// </summary>
        private Vector3[] InitializeFlyPath()
        {
            Vector3[] flyPath = new Vector3[3];

            Vector3 firstPos = Vector3.Lerp(transform.localPosition, Vector3.zero, m_firstPointLerpPos);
            Vector3 secondPos = Vector3.Lerp(transform.localPosition, Vector3.zero, m_secondPointLerpPos);

            firstPos.x += m_XOffset;

            firstPos.y -= m_YOffset;
            secondPos.y -= m_YOffset;

            flyPath.SetValue(Vector3.zero, 0);
            flyPath.SetValue(firstPos, 1);
            flyPath.SetValue(secondPos, 2);

            return flyPath;
        }

        private void InitializeFlyingPrefabList(List<AchievementRewardModel> rewardModels)
        {
            List<AnimationPathPreset> currentPreset = SetCurrentEndPositions(rewardModels.Count);

            // The loop stops at the shorter of the preset and the reward list. Extra rewards are
            // dropped.
            for (int i = 0; i < currentPreset.Count && i < rewardModels.Count; i++)
            {
                InitializeFlyingPrefab(rewardModels[i],
                    currentPreset[i].PathPreset, m_rewardItemFlyTime);
            }
        }

        /// <summary>
        /// Counts other than 1, 2, 3 and 5, including 0 and 4, fall back to the single preset; with
        /// 4 rewards only as many as that preset holds are shown.
        /// </summary>
        private List<AnimationPathPreset> SetCurrentEndPositions(int count)
        {
            switch (count)
            {
                case 1:
                    return m_singleRewardPreset;
                case 2:
                    return m_doubleRewardsPreset;
                case 3:
                    return m_trippleRewardsPreset;
                case 5:
                    return m_fiveRewardsPreset;
            }

            return m_singleRewardPreset;
        }

        /// <summary>
        /// The array holds the targets' world positions as they are at this moment, while the first
        /// target is also passed as a Transform. An empty path list throws on index 0.
        /// </summary>
        private void InitializeFlyingPrefab(AchievementRewardModel rewardModel,
            List<Transform> endPositionPath, float flyDuration)
        {
            List<Vector3> endPath = new List<Vector3>();

            foreach (Transform target in endPositionPath)
            {
                endPath.Add(target.transform.position);
            }

            // Parented to m_rewardTransform, so each item moves with the reward while it flies.
            FlyingRewardItem flyingReward = Instantiate(m_flyingRewardPrefab, m_rewardTransform.position,
                Quaternion.identity, m_rewardTransform);

            flyingReward.Initialize(rewardModel, endPositionPath[0], endPath.ToArray(), flyDuration, null);
            m_flyingRewardsList.Add(flyingReward);
        }
    }
}
