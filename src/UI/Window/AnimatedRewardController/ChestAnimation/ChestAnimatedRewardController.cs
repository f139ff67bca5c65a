/*
 * Plays the chest reward animation. The chest spawns at a given position, and its Spine skeleton
 * plays the begin, move, idle and open clips while the chest transform follows a Catmull-Rom path
 * to its local origin. Two DOTween sequences built during initialization share the start delay and
 * clip durations, so the movement lines up with the move clip. When the open clip starts, one
 * flying reward item per reward follows a preset path. Tap-to-continue becomes usable when an item
 * lands, and clicking it restores game controls, reports the rewards, stops the tweens and
 * destroys the object.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.SpineTools;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using DG.Tweening;
using Spine.Unity;
using UI.Window.AnimatedRewardController.AnimationPathModel;
using UI.Window.AnimatedRewardController.RewardItem;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Window.AnimatedRewardController.ChestAnimation
{
    public class ChestAnimatedRewardController : AnimatedReward
    {
        /// <summary>
        /// Seconds between StartFadeAnimation and showing the fade background.
        /// </summary>
        private const float FADE_ENABLE_DELAY = 1f;
        
        [Header("Window Content")]
        [SerializeField] private GameObject                    m_fadeBackground;
        [SerializeField] private Button                   m_tapToContinueButton;
        [SerializeField] private GameObject                    m_tapToContinueText;
        [SerializeField] private TapToContinueAnimatorController m_tapToContinueAnimator;
        
        [Header("Timing Settings")]
        [SerializeField] private float m_startAnimationDelay         = 1.0f;
        [SerializeField] private float m_rewardItemFlyTime           = 1.4f;
        [SerializeField] private float m_animationTimeOffset         = 0.8f;
        [SerializeField] private float m_delayTimeBetweenAnimations  = 0.6f;

        [Header("Fly Path list")] 
        [SerializeField] private List<Transform>                 m_tweenPathList;
        [SerializeField] private List<Transform>                 m_mapTweenPathList;
        [SerializeField] private List<AnimationPathPreset> m_singleRewardPreset;
        [SerializeField] private List<AnimationPathPreset> m_doubleRewardsPreset;
        [SerializeField] private List<AnimationPathPreset> m_trippleRewardsPreset;
        [SerializeField] private List<AnimationPathPreset> m_fiveRewardsPreset;
        
        [Header("Animated Reward Content")]
        [SerializeField] private RectTransform     m_rewardTransform;
        [SerializeField] private SkeletonGraphic   m_graphicAnimator;
        [SerializeField] private AnimationReferenceAsset m_beginAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_moveAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_idleAnimationClip;
        [SerializeField] private AnimationReferenceAsset m_openAnimationClip;
        [SerializeField] private Ease                    m_easeType;

        [Header("Reward Image Prefab")] 
        [SerializeField] private FlyingRewardItem m_flyingRewardPrefab;

        /// <summary>
        /// Filled by InitializeFlyingPrefabList and walked again to trigger or stop every item's
        /// flight.
        /// </summary>
        private List<FlyingRewardItem>    m_flyingRewardsList = new List<FlyingRewardItem>();

        private UISpineAnimationService m_spineAnimationService;
        
        private Sequence  m_rewardAnimationSequence;
        private Sequence  m_windowAnimationSequence;
        private Vector3[] m_flyPathArray;

        private Action m_onFinish;
        private Action m_onAnimationPlayed;

        private List<Transform> m_currentPathList;
        
        private List<AchievementRewardModel> m_rewardModels;

        /// <summary>
        /// Call order matters: m_currentPathList must be set before InitializeFlyPath, and the path
        /// array must exist before InitializeRewardMoveSequence uses it. The chest must also be
        /// positioned before flying items are instantiated at its position.
        /// </summary>
        public override void Initialize(Vector3 spawnPosition, List<AchievementRewardModel> rewardModels, Action onFinish)
        {
            m_spineAnimationService = new UISpineAnimationService(m_graphicAnimator);
            m_rewardTransform.position = spawnPosition;

            m_currentPathList = m_tweenPathList;
            m_rewardModels = rewardModels;
            
            InitializeWindowComponents(onFinish);
            InitializeFlyPath();
            InitializeRewardMoveSequence();
            InitializeWindowAnimationSequence();
            InitializeFlyingPrefabList(rewardModels);
        }

        /// <summary>
        /// Differs from Initialize only by using the map path list and storing onAnimationPlayed,
        /// which runs after the tap-to-continue click.
        /// </summary>
        public void InitializeForMapAnimation(Vector3 spawnPosition, List<AchievementRewardModel> rewardModels, Action onRewardsCollected, Action onAnimationPlayed)
        {
            m_spineAnimationService = new UISpineAnimationService(m_graphicAnimator);
            m_rewardTransform.position = spawnPosition;

            m_currentPathList = m_mapTweenPathList;
            m_rewardModels = rewardModels;

            m_onAnimationPlayed = onAnimationPlayed;
            
            InitializeWindowComponents(onRewardsCollected);
            InitializeFlyPath();
            InitializeRewardMoveSequence();
            InitializeWindowAnimationSequence();
            InitializeFlyingPrefabList(rewardModels);
        }

        /// <summary>
        /// Both sequences start together so the chest movement and the clip switches keep the
        /// timing they were built with.
        /// </summary>
        public override void StartRewardAnimationSequence()
        {
            m_rewardAnimationSequence.Play();
            m_windowAnimationSequence.Play();
        }
        
        /// <summary>
        /// Called from the final window-sequence callback, at the moment the open clip starts.
        /// </summary>
        public override void StartGiftAnimationSequence()
        {
            foreach (var item in m_flyingRewardsList)
            {
                item.TriggerFlyAnimation();
            }
        }
        
        private void StopGiftAnimationSequence()
        {
            foreach (var item in m_flyingRewardsList)
            {
                item.StopFlyAnimation();
            }

            m_rewardAnimationSequence.Kill();
            m_windowAnimationSequence.Kill();
        }

        /// <summary>
        /// The finish callback is not invoked here; it is handed with the reward models to
        /// OnChestRewardSpawned. m_onAnimationPlayed is only set by the map variant, so it is null
        /// after plain Initialize.
        /// </summary>
        public override void OnTapToContinueButtonClicked()
        {
            ApplicationContainer.Instance.EventHolder.OnSetActiveStarBuildingControls(true);
            ApplicationContainer.Instance.EventHolder.CameraTouchHandlerSetActive(true);
            ApplicationContainer.Instance.EventHolder.OnSetMainTaskButtonsActivity(true);
            ApplicationContainer.Instance.EventHolder.IngamePanelElementsMove(false);
            ApplicationContainer.Instance.EventHolder.OnChestRewardSpawned(m_rewardModels, m_onFinish);
            
            if (m_tapToContinueAnimator != null)
            {
                m_tapToContinueAnimator.EndCurrentRoutine();
            }

            StopGiftAnimationSequence();

            m_onAnimationPlayed?.Invoke();
            
            // Destroying the object ends the chest window, so everything that must outlive it has
            // to happen before this line.
            Destroy(gameObject);
        }

        public override void StartFadeAnimation()
        {
            ApplicationContainer.Instance.EventHolder.OnCloseMainTasksWindowAnimated(false);
            
            var sequence = DOTween.Sequence();
            
            sequence.AppendInterval(FADE_ENABLE_DELAY);
            sequence.AppendCallback(() =>
            {
                m_fadeBackground.SetActive(true);
            });
        }

        /// <summary>
        /// The fade stays hidden and tap-to-continue stays non-interactive and unlabeled until a
        /// flying reward finishes its path.
        /// </summary>
        private void InitializeWindowComponents(Action onRewardsClaimed)
        {
            m_fadeBackground.SetActive(false);
            
            m_tapToContinueButton.onClick.AddListener(OnTapToContinueButtonClicked);
            m_tapToContinueButton.interactable = false;
            m_tapToContinueText.SetActive(false);

            m_onFinish = onRewardsClaimed;
        }

        /// <summary>
        /// The ease is set on the whole sequence. The two leading intervals equal the window
        /// sequence's start delay plus begin clip duration, so the path movement starts exactly
        /// when the move clip does and lasts as long as that clip.
        /// </summary>
        private void InitializeRewardMoveSequence()
        {
            m_rewardAnimationSequence = DOTween.Sequence().SetEase(m_easeType);
            
            m_rewardAnimationSequence.AppendInterval(m_startAnimationDelay);
            m_rewardAnimationSequence.AppendInterval(m_beginAnimationClip.Animation.Duration);
            m_rewardAnimationSequence.Append(m_rewardTransform.DOLocalPath(m_flyPathArray,
                m_moveAnimationClip.Animation.Duration, PathType.CatmullRom, PathMode.Ignore));
        }

        private void InitializeWindowAnimationSequence()
        {
            m_windowAnimationSequence = DOTween.Sequence();
            
            m_windowAnimationSequence.AppendInterval(m_startAnimationDelay);
            
            m_windowAnimationSequence.AppendCallback(() => { SetAnimation(m_beginAnimationClip); });
            m_windowAnimationSequence.AppendInterval(m_beginAnimationClip.Animation.Duration);
            
            m_windowAnimationSequence.AppendCallback(() =>
            {
                ApplicationContainer.Instance.EventHolder.IngamePanelElementsMove(true);
                SetAnimation(m_moveAnimationClip);
            });
            
            // Subtracting m_animationTimeOffset starts the fade that many seconds before the move
            // clip ends; the same offset shortens the idle wait below.
            m_windowAnimationSequence.AppendInterval(m_moveAnimationClip.Animation.Duration - m_animationTimeOffset);
            m_windowAnimationSequence.AppendCallback(StartFadeAnimation);
            m_windowAnimationSequence.AppendInterval(m_delayTimeBetweenAnimations);
            
            m_windowAnimationSequence.AppendCallback(() =>
            {
                SetAnimation(m_idleAnimationClip);
            });
            
            m_windowAnimationSequence.AppendInterval(m_idleAnimationClip.Animation.Duration - m_animationTimeOffset);
            
            m_windowAnimationSequence.AppendCallback(() =>
            {
                SetAnimation(m_openAnimationClip);
                StartGiftAnimationSequence();
            });
        }

        /// <summary>
        /// Clips play on track 1 without looping, so each plays once until the next callback
        /// replaces it.
        /// </summary>
        private void SetAnimation(AnimationReferenceAsset referenceAsset)
        {
            m_spineAnimationService.SetAnimation(trackIndex: 1, referenceAsset, loop: false);
        }

        /// <summary>
        /// The path transforms' localPosition values serve directly as local coordinates for
        /// m_rewardTransform, and one extra point at zero is appended. For example, 3 transforms
        /// give 4 points, and the chest ends at its parent's local origin.
        /// </summary>
        private void InitializeFlyPath()
        {
            m_flyPathArray = new Vector3[m_currentPathList.Count + 1];

            for (int i = 0; i < m_currentPathList.Count; i++)
            {
                m_flyPathArray.SetValue(m_currentPathList[i].localPosition, i);
            }
            
            m_flyPathArray.SetValue(Vector3.zero, (m_flyPathArray.Length - 1));
        }

        /// <summary>
        /// The preset list is chosen by reward count, and the loop stops at the shorter of the two
        /// lists. For example, 4 rewards fall back to the single-reward presets, so only as many
        /// rewards get a flying item as that list has entries.
        /// </summary>
        private void InitializeFlyingPrefabList(List<AchievementRewardModel> rewardModels)
        {
            var currentEndPositions = SetCurrentEndPositions(rewardModels.Count);
            
            for (int i = 0; i < currentEndPositions.Count && i < rewardModels.Count; i++)
            {
                InitializeFlyingPrefab(rewardModels[i], currentEndPositions[i].PathPreset, m_rewardItemFlyTime);
            }
        }

        /// <summary>
        /// Only counts 1, 2, 3 and 5 have their own lists; every other count, including 0 and 4,
        /// uses the single-reward list.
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
                default:
                    return m_singleRewardPreset;
            }
        }
        
        /// <summary>
        /// Path points are taken as world positions, unlike the chest's local path. Each item
        /// spawns at the chest as its child. Every item's finish callback enables tap-to-continue,
        /// so the first item to land makes it clickable.
        /// </summary>
        private void InitializeFlyingPrefab(AchievementRewardModel rewardModel, List<Transform> endPositionPath, float flyDuration)
        {
            var fixedPath = new List<Vector3>();

            foreach (var path in endPositionPath)
            {
                fixedPath.Add(path.transform.position);
            }
            
            var flyingReward = Instantiate(original: m_flyingRewardPrefab, m_rewardTransform.position, Quaternion.identity, parent: m_rewardTransform);
            
            flyingReward.Initialize(rewardModel,
                endPositionPath[0],
                fixedPath.ToArray(),
                flyDuration,
                onFinishFlyTrigger: () =>
                {
                    m_tapToContinueButton.interactable = true;
                    m_tapToContinueText.SetActive(true);
                        
                    if (m_tapToContinueAnimator != null)
                    {
                        m_tapToContinueAnimator.PlayScalePulseAnimation();
                    }
                });
            
            m_flyingRewardsList.Add(flyingReward);
        }
    }
}
