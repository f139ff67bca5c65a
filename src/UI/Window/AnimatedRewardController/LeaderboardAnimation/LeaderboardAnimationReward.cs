/*
 * Plays a leaderboard reward: a Spine gift appears at a spawn point, runs its begin and move clips
 * while sliding along a curve to local zero, then idles, opens and releases flying reward items,
 * after which tap to continue closes it. Initialize builds two paused DOTween sequences with
 * matching opening waits, and StartRewardAnimationSequence plays both at once. The fade step also
 * sends an event closing the main tasks window, and the item flights start in the same step as the
 * open clip. The tap handler restores game controls, stops the flights, destroys the object and
 * calls the stored callback.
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

namespace UI.Window.AnimatedRewardController.LeaderboardAnimation
{
    public class LeaderboardAnimationReward : AnimatedReward
    {
        /// <summary>
        /// Delay between the StartFadeAnimation call and the fade background appearing.
        /// </summary>
        private const float FADE_ENABLE_DELAY = 1f;

        [Header("Timing Settings")] [SerializeField]
        private float m_startAnimationDelay = 0.4f;

        [SerializeField] private float m_rewardItemFlyTime = 1.4f;
        /// <summary>
        /// Shortens the waits after the move and idle clips, so the fade and open steps start this
        /// many seconds before those clips end.
        /// </summary>
        [SerializeField] private float m_animationTimeOffset = 0.4f;
        [SerializeField] private float m_delayTimeBetweenAnimations = 0.6f;

        /// <summary>
        /// Fractions of the way from this object's local position to local zero at which the two
        /// curve points sit.
        /// </summary>
        [Header("Fly Bezier Settings")] [Range(0, 1)] [SerializeField]
        private float m_firstPointLerpPos = 0.1f;

        [Range(0, 1)] [SerializeField] private float m_secondPointLerpPos = 0.6f;

        /// <summary>
        /// Shift the first curve point right by m_XOffset, and lower both curve points by
        /// m_YOffset.
        /// </summary>
        [SerializeField] private int m_XOffset = 400;
        [SerializeField] private int m_YOffset = 200;

        [Header("Window Content")] [SerializeField]
        private GameObject m_fadeBackground;

        [SerializeField] private Button m_tapToContinueButton;
        [SerializeField] private GameObject m_tapToContinueText;

        /// <summary>
        /// Reward count selects one list; each entry holds one item's target transforms.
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
        /// Spawned items, kept so the flights can be triggered and stopped together.
        /// </summary>
        private readonly List<FlyingRewardItem> m_flyingRewardsList = new List<FlyingRewardItem>();

        private UISpineAnimationService m_spineAnimationService;

        private Sequence m_rewardAnimationSequence;
        private Sequence m_windowAnimationSequence;

        private Vector3[] m_flyPathArray;

        private Action m_onFinish;

        public override void Initialize(Vector3 spawnPosition, List<AchievementRewardModel> rewardModels,
            Action onFinish)
        {
            m_spineAnimationService = new UISpineAnimationService(m_graphicAnimator);

            // Placed in world space; flying items spawn here in InitializeFlyingPrefab, so this
            // must come before InitializeFlyingPrefabList.
            m_rewardTransform.position = spawnPosition;

            SetAnimation(m_defaultAnimationClip);
            InitializeWindowComponents(onFinish);
            InitializeRewardMoveSequence();
            InitializeWindowAnimationSequence();
            InitializeFlyingPrefabList(rewardModels);
        }

        /// <summary>
        /// Starts both paused sequences in one call so their equal opening waits line up.
        /// </summary>
        public override void StartRewardAnimationSequence()
        {
            m_rewardAnimationSequence.Play();
            m_windowAnimationSequence.Play();
        }

        public override void StartGiftAnimationSequence()
        {
            foreach (var flyingReward in m_flyingRewardsList)
            {
                flyingReward.TriggerFlyAnimation();
            }
        }

        private void StopGiftAnimationSequence()
        {
            foreach (var flyingReward in m_flyingRewardsList)
            {
                flyingReward.StopFlyAnimation();
            }
        }

        /// <summary>
        /// Only reachable after the window sequence unlocks the button. Destroy takes effect at
        /// frame end, so the callback still runs on a live object.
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
        /// The close event is sent at once; the background appears only after FADE_ENABLE_DELAY,
        /// through an unstored sequence that DOTween plays automatically.
        /// </summary>
        public override void StartFadeAnimation()
        {
            ApplicationContainer.Instance.EventHolder.OnCloseMainTasksWindowAnimated(false);
            Sequence sequence = DOTween.Sequence();
            sequence.AppendInterval(FADE_ENABLE_DELAY);
            sequence.AppendCallback(() => m_fadeBackground.SetActive(true));
        }

        private void InitializeWindowComponents(Action onFinish)
        {
            // Shown later by StartFadeAnimation.
            m_fadeBackground.SetActive(false);

            m_tapToContinueButton.onClick.AddListener(OnTapToContinueButtonClicked);
            // Unlocked by the final callback of the window sequence.
            m_tapToContinueButton.interactable = false;

            m_tapToContinueText.SetActive(false);
            m_onFinish = onFinish;
        }

        /// <summary>
        /// The opening waits equal those of the window sequence, so the path tween begins when the
        /// move clip is set and lasts as long as that clip. The ease covers the whole sequence.
        /// </summary>
        private void InitializeRewardMoveSequence()
        {
            m_flyPathArray = InitializeFlyPath();

            m_rewardAnimationSequence = DOTween.Sequence();
            m_rewardAnimationSequence.SetEase(m_easeType);
            m_rewardAnimationSequence.AppendInterval(m_startAnimationDelay);
            m_rewardAnimationSequence.AppendInterval(m_beginAnimationClip.Animation.Duration);
            // In CubicBezier mode the first point is the destination and the next two bend the
            // curve, so the reward ends at local zero.
            m_rewardAnimationSequence.Append(m_rewardTransform.DOLocalPath(m_flyPathArray,
                m_moveAnimationClip.Animation.Duration, PathType.CubicBezier));
            m_rewardAnimationSequence.Pause();
        }

        /// <summary>
        /// Timeline with defaults (delay 0.4, offset 0.4, gap 0.6) and clip lengths B, M, I, O:
        /// begin at 0.4, move at 0.4+B, fade call at B+M, idle at 0.6+B+M, open and flights
        /// together at 0.2+B+M+I, tap to continue at 0.2+B+M+I+O/2.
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
            // No interval before this call, so items start flying the moment the open clip is set.
            m_windowAnimationSequence.AppendCallback(StartGiftAnimationSequence);

            m_windowAnimationSequence.AppendInterval(m_openAnimationClip.Animation.Duration / 2f);
            m_windowAnimationSequence.AppendCallback(() =>
            {
                m_tapToContinueButton.interactable = true;
                m_tapToContinueText.SetActive(true);
            });
            m_windowAnimationSequence.Pause();
        }

        /// <summary>
        /// Clips play on track 1 without looping.
        /// </summary>
        private void SetAnimation(AnimationReferenceAsset referenceAsset)
        {
            m_spineAnimationService.SetAnimation(1, referenceAsset, false);
        }

        /// <summary>
        /// Uses this object's local position. Example: (-600, 300, 0) with factors 0.1 and 0.6
        /// gives first (-540, 270), shifted to (-140, 70), and second (-240, 120), lowered to
        /// (-240, -80).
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

            // The loop stops at the shorter of the preset and the reward list. Rewards beyond the
            // preset size are never shown.
            for (int i = 0; i < currentPreset.Count && i < rewardModels.Count; i++)
            {
                InitializeFlyingPrefab(rewardModels[i],
                    currentPreset[i].PathPreset, m_rewardItemFlyTime);
            }
        }

        /// <summary>
        /// Only 1, 2, 3 and 5 have their own lists; any other count, 0 and 4 included, uses the
        /// single preset, so the loop shows at most that preset's length of rewards.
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
        /// World positions are copied once here; the first target transform is passed too, so the
        /// path list must not be empty or index 0 throws.
        /// </summary>
        private void InitializeFlyingPrefab(AchievementRewardModel rewardModel,
            List<Transform> endPositionPath, float flyDuration)
        {
            List<Vector3> endPath = new List<Vector3>();

            foreach (Transform target in endPositionPath)
            {
                endPath.Add(target.transform.position);
            }

            // Spawned at the reward's position as its child, so items travel with the reward.
            FlyingRewardItem flyingReward = Instantiate(m_flyingRewardPrefab, m_rewardTransform.position,
                Quaternion.identity, m_rewardTransform);

            flyingReward.Initialize(rewardModel, endPositionPath[0], endPath.ToArray(), flyDuration, null);
            m_flyingRewardsList.Add(flyingReward);
        }
    }
}
