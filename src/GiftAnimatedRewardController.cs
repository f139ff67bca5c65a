/*
 * Plays a gift-box reward animation. Initialize places the gift, picks its skin, builds a fly path
 * and two paused DOTween sequences, and spawns one flying item per reward at preset end positions.
 * StartRewardAnimationSequence plays both sequences together: the gift moves along its path while
 * the window sequence switches Spine clips, fades the background and finally triggers the flying
 * items. Once the items start, a double-reward offer can follow; applying it multiplies each
 * item's shown value, and discarding it closes the reward. Tap-to-continue re-enables game
 * controls and camera input, stops all animations, destroys this object and invokes the finish
 * callback.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.DataBase.Models.Achievements.AchievementReward;
using Assets.Scripts.System;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.Tools.TapToContinueAnimator;
using Assets.Scripts.System.Tools.SpineTools;
using UI.Window.AnimatedRewardController.RewardItem;
using Cysharp.Threading.Tasks;
using DG.Tweening;
using Spine.Unity;
using UI.Window.AnimatedRewardController;
using UI.Window.AnimatedRewardController.AnimationPathModel;
using UnityEngine;
using UnityEngine.UI;

public class GiftAnimatedRewardController : AnimatedReward
{
    /// <summary>
    /// Seconds between a StartFadeAnimation call and the moment camera input is disabled and the
    /// fade background is shown.
    /// </summary>
    private const float FADE_ENABLE_DELAY = 0.5f;

    [Header("Window Content")]
    [SerializeField]
    private GameObject m_fadeBackground = default;
    [SerializeField]
    private Button m_tapToContinueButton = default;
    [SerializeField]
    private GameObject m_tapToContinueText = default;
    [SerializeField]
    private TapToContinueAnimatorController m_tapToContinueAnimator = null;

    [Header("Rewards Position Height")]
    [SerializeField]
    private float m_regularRewarPositionHeight = default;
    /// <summary>
    /// Height of the end position when a double reward is available; otherwise
    /// m_regularRewarPositionHeight is used.
    /// </summary>
    [SerializeField]
    private float m_aboveRewarPositionHeight = 150f;

    [Header("Fly Path list")]
    [SerializeField]
    private List<Transform> m_tweenPathList = default;
    [SerializeField]
    private List<RectTransform> m_presetParents = default;
    /// <summary>
    /// Chosen by reward count in SetCurrentEndPositions; entry i supplies the end-position
    /// transforms for reward i.
    /// </summary>
    [SerializeField]
    private List<AnimationPathPreset> m_singleRewardPreset = default;
    [SerializeField]
    private List<AnimationPathPreset> m_doubleRewardsPreset = default;
    [SerializeField]
    private List<AnimationPathPreset> m_trippleRewardsPreset = default;
    [SerializeField]
    private List<AnimationPathPreset> m_fiveRewardsPreset = default;

    [Header("Animated Reward Content")]
    [SerializeField]
    private RectTransform m_rewardTransform = default;
    [SerializeField]
    private SkeletonGraphic m_graphicAnimator = default;
    [SerializeField]
    private AnimationReferenceAsset m_beginAnimationClip = default;
    [SerializeField]
    private AnimationReferenceAsset m_moveAnimationClip = default;
    [SerializeField]
    private AnimationReferenceAsset m_idleAnimationClip = default;
    [SerializeField]
    private AnimationReferenceAsset m_openAnimationClip = default;
    [SerializeField]
    private Ease m_easeType = default;

    [Header("Reward Image Prefab")]
    [SerializeField]
    private FlyingRewardItem m_flyingRewardPrefab = default;

    [Header("Timing Settings")]
    [SerializeField]
    float m_startAnimationDelay = 1f;
    [SerializeField]
    float m_rewardItemFlyTime = 1.4f;
    [SerializeField]
    float m_animationTimeOffset = 0.8f;
    [SerializeField]
    float m_delayTimeBetweenAnimations = 0.6f;

    /// <summary>
    /// Every spawned flying item, kept so the items can be triggered, stopped and multiplied
    /// together.
    /// </summary>
    private readonly List<FlyingRewardItem> m_flyingRewardsList = new List<FlyingRewardItem>();

    private UISpineAnimationService m_spineAnimationService = null;
    private Sequence m_rewardAnimationSequence = default;
    private Sequence m_windowAnimationSequence = default;

    /// <summary>
    /// Local-space points for the gift's move tween: one per m_tweenPathList entry, plus
    /// m_endFlyPosition as the last point.
    /// </summary>
    private Vector3[] m_flyPathArray = null;

    private Action m_onFinish;
    /// <summary>
    /// Set by SetRewardPositions and used both as each preset parent's anchored position and as the
    /// final fly-path point.
    /// </summary>
    private Vector3 m_endFlyPosition;

    /// <summary>
    /// The order matters: the spawn position and m_endFlyPosition must be set before
    /// InitializeFlyPath reads them, and the path must exist before InitializeRewardMoveSequence
    /// builds its tween.
    /// </summary>
    public override void Initialize(RewardGiftType rewardType, Vector3 spawnPosition, List<AchievementRewardModel> rewardModels, Action onFinish)
    {
        // Created first because the window sequence's callbacks play clips through this service.
        m_spineAnimationService = new UISpineAnimationService(m_graphicAnimator);

        m_rewardTransform.position = spawnPosition;

        SetRewardPositions();

        SetGiftColor(rewardType);
        InitializeWindowComponents(onFinish);

        InitializeFlyPath();
        InitializeRewardMoveSequence();
        InitializeWindowAnimationSequence();

        InitializeFlyingPrefabList(rewardModels);
    }

    private void SetRewardPositions()
    {
        // With the default 150 and a double reward available, the end position becomes (0, 150,
        // 0).
        var anchoredPositionY = Singleton<ApplicationContainer>.Instance.DoubleSbRewardRequestService.IsDoubleRewardAvailable()
            ? m_aboveRewarPositionHeight
            : m_regularRewarPositionHeight;

        m_endFlyPosition = new Vector3(0, anchoredPositionY, 0);

        foreach (var preset in m_presetParents)
        {
            preset.anchoredPosition = m_endFlyPosition;
        }
    }

    /// <summary>
    /// Both sequences were built paused and open with the same m_startAnimationDelay, so starting
    /// them together keeps the gift's path move aligned with the move clip.
    /// </summary>
    public override void StartRewardAnimationSequence()
    {
        m_rewardAnimationSequence.Play();
        m_windowAnimationSequence.Play();
    }

    /// <summary>
    /// Reached as the last callback of the window sequence, m_animationTimeOffset seconds after the
    /// open clip starts.
    /// </summary>
    public override void StartGiftAnimationSequence()
    {
        foreach (FlyingRewardItem flyingReward in m_flyingRewardsList)
        {
            flyingReward.TriggerFlyAnimation();
        }

        // Not awaited; the double-reward offer runs alongside the flying items.
        HandleRewardDoubleIfNeededAsync().Forget();
    }

    void StopGiftAnimationSequence()
    {
        // Killed rather than paused, because OnTapToContinueButtonClicked destroys this object
        // right after.
        m_rewardAnimationSequence.Kill();
        m_windowAnimationSequence.Kill();

        foreach (FlyingRewardItem flyingReward in m_flyingRewardsList)
        {
            flyingReward.StopFlyAnimation();
        }
    }

    /// <summary>
    /// Runs from the tap button and also from the double-reward discard action subscribed in
    /// HandleRewardDoubleIfNeededAsync.
    /// </summary>
    public override void OnTapToContinueButtonClicked()
    {
        Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveStarBuildingControls(true);
        Singleton<ApplicationContainer>.Instance.EventHolder.CameraTouchHandlerSetActive(true);
        Singleton<ApplicationContainer>.Instance.EventHolder.OnSetMainTaskButtonsActivity(true);
        Singleton<ApplicationContainer>.Instance.EventHolder.IngamePanelElementsMove(false);

        if (m_tapToContinueAnimator != null)
        {
            m_tapToContinueAnimator.EndCurrentRoutine();
        }

        StopGiftAnimationSequence();

        // Restores the camera input that StartFadeAnimation's delayed callback turned off.
        Singleton<ApplicationContainer>.Instance.EventHolder.OnForceChangeSBCameraInputAvailability(true);

        // Unity defers destruction to the end of the frame, so m_onFinish still runs after this
        // call.
        Destroy(gameObject);
        m_onFinish?.Invoke();
    }

    public override void StartFadeAnimation()
    {
        Singleton<ApplicationContainer>.Instance.EventHolder.OnCloseMainTasksWindowAnimated(false);

        var Sequence = DOTween.Sequence();

        // With FADE_ENABLE_DELAY at 0.5, the fade background appears half a second after this
        // method is called.
        Sequence.AppendInterval(FADE_ENABLE_DELAY);
        Sequence.AppendCallback(() =>
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnForceChangeSBCameraInputAvailability(false);
            m_fadeBackground.SetActive(true);
        });
    }

    void InitializeWindowComponents(Action onFinish)
    {
        m_fadeBackground.SetActive(false);
        m_tapToContinueButton.onClick.AddListener(() => OnTapToContinueButtonClicked());
        // Tap-to-continue stays off until a flying item's callback turns it on through
        // SwitchTapToOption.
        m_tapToContinueButton.interactable = false;
        m_tapToContinueText.SetActive(false);
        m_onFinish = onFinish;
    }

    void InitializeRewardMoveSequence()
    {
        // Waits m_startAnimationDelay plus the begin clip's length, then follows m_flyPathArray on
        // a Catmull-Rom curve for the move clip's length; the ease applies to the whole sequence.
        m_rewardAnimationSequence = DOTween.Sequence()
                    .SetEase(m_easeType)
                    .AppendInterval(m_startAnimationDelay)
                    .AppendInterval(m_beginAnimationClip.Animation.Duration)
                    .Append(m_rewardTransform.DOLocalPath(m_flyPathArray, m_moveAnimationClip.Animation.Duration, PathType.CatmullRom, PathMode.Ignore));

        // Held paused until StartRewardAnimationSequence plays it.
        m_rewardAnimationSequence.Pause();
    }

    void InitializeWindowAnimationSequence()
    {
        // With default timings and clip lengths b, m and i: the begin clip starts at 1 s and the
        // move clip at 1+b. The fade starts at 1+b+m-0.8 and the idle clip 0.6 s after that. The
        // open clip starts 0.8 s before the idle clip ends, and the flying items start 0.8 s after
        // the open clip.
        m_windowAnimationSequence = DOTween.Sequence()
            .AppendInterval(m_startAnimationDelay)
            .AppendCallback(() => SetAnimation(m_beginAnimationClip))
            .AppendInterval(m_beginAnimationClip.Animation.Duration)
            .AppendCallback(() => SetAnimation(m_moveAnimationClip))  
            .AppendInterval(m_moveAnimationClip.Animation.Duration - m_animationTimeOffset)
            .AppendCallback(() => StartFadeAnimation())
            .AppendInterval(m_delayTimeBetweenAnimations)
            .AppendCallback(() => SetAnimation(m_idleAnimationClip))
            .AppendInterval(m_idleAnimationClip.Animation.Duration - m_animationTimeOffset)
            .AppendCallback(() => SetAnimation(m_openAnimationClip))
            .AppendInterval(m_animationTimeOffset)
            .AppendCallback(() => StartGiftAnimationSequence());

        m_windowAnimationSequence.Pause();
    }

    private async UniTask HandleRewardDoubleIfNeededAsync()
    {
        var coinsRewardRequestService = Singleton<ApplicationContainer>.Instance.DoubleSbRewardRequestService;

        // Applying multiplies each item's shown value through MultiplyRewardsView; discarding
        // closes the reward just as a tap does.
        coinsRewardRequestService.TrySubscribeToApplyDoubleRewardAction(() => MultiplyRewardsView());
        coinsRewardRequestService.TrySubscribeToDiscardDoubleRewardAction(() => OnTapToContinueButtonClicked());

        // Gives the flying items 1.2 seconds before the double-reward window is requested.
        await UniTask.Delay(TimeSpan.FromSeconds(1.2f));

        coinsRewardRequestService.TryShowDoubleSbRewardWindow();
    }

    private void SetGiftColor(RewardGiftType type)
    {
        switch (type)
        {
            case RewardGiftType.GiftRegular:
                m_graphicAnimator.Skeleton.SetSkin("Yellow");
                break;
            case RewardGiftType.GiftGreen:
                m_graphicAnimator.Skeleton.SetSkin("Green");
                break;
            case RewardGiftType.GiftBlue:
                m_graphicAnimator.Skeleton.SetSkin("Blue");
                break;
            // Other gift types keep the skeleton's current skin.
            default:
                break;
        }
    }

    void SetAnimation(AnimationReferenceAsset referenceAsset)
    {
        // Each clip plays once, without looping, on track 1 of the spine service.
        m_spineAnimationService.SetAnimation(1, referenceAsset, false);
    }

    void InitializeFlyPath()
    {
        // One slot per path transform plus a final slot, so two path transforms give three points.
        m_flyPathArray = new Vector3[m_tweenPathList.Count + 1];

        for (int i = 0; i < m_tweenPathList.Count; i++)
        {
            // Each point is the gift's local position offset by the path transform's local
            // position, so the path starts out from wherever the gift was spawned.
            Vector3 tweenPathPosition = m_rewardTransform.localPosition + m_tweenPathList[i].localPosition;
            m_flyPathArray.SetValue(tweenPathPosition, i);
        }

        // The final point is the end position chosen in SetRewardPositions.
        m_flyPathArray.SetValue(m_endFlyPosition, m_flyPathArray.Length - 1);
    }

    void InitializeFlyingPrefabList(List<AchievementRewardModel> rewardModels)
    {
        // With four rewards no preset matches, so the single-reward preset is used and only as
        // many rewards spawn as it has entries.
        var currentPositionPreset = SetCurrentEndPositions(rewardModels.Count);

        for (int i = 0; i < currentPositionPreset.Count && i < rewardModels.Count; i++)
        {
            // Stops at the end of the reward list, so a preset longer than the list spawns no
            // more.
            InitializeFlyingPrefab(rewardModels[i], currentPositionPreset[i].PathPreset, m_rewardItemFlyTime);
        }
    }

    List<AnimationPathPreset> SetCurrentEndPositions(int count)
    {
        // Only counts 1, 2, 3 and 5 have their own presets; 0, 4 and anything above 5 fall back to
        // the single-reward preset.
        return count switch
        {
            1 => m_singleRewardPreset,
            2 => m_doubleRewardsPreset,
            3 => m_trippleRewardsPreset,
            5 => m_fiveRewardsPreset,
            _ => m_singleRewardPreset,
        };
    }

    void InitializeFlyingPrefab(AchievementRewardModel rewardModel, List<Transform> endPositionPath, float flyDuration)
    {
        // World positions of the preset's transforms, passed to the item's Initialize together
        // with the first transform.
        List<Vector3> endPositions = new();

        foreach (Transform item in endPositionPath)
        {
            endPositions.Add(item.transform.position);
        }

        // Spawned at the gift's world position and parented to the gift's transform.
        var rewardItem = Instantiate(m_flyingRewardPrefab, m_rewardTransform.position, Quaternion.identity, m_rewardTransform);
        // endPositionPath[0] requires a non-empty preset path; an empty one throws. The callback
        // enables tap-to-continue only when no double reward is available; otherwise the discard
        // action closes the reward.
        rewardItem.Initialize(rewardModel, endPositionPath[0], endPositions.ToArray(), flyDuration, () =>
        {
            bool available = Singleton<ApplicationContainer>.Instance.DoubleSbRewardRequestService.IsDoubleRewardAvailable();
            SwitchTapToOption(!available);
        });

        m_flyingRewardsList.Add(rewardItem);
    }

    private void SwitchTapToOption(bool isEnabled)
    {
        m_tapToContinueButton.interactable = isEnabled;
        m_tapToContinueText.SetActive(isEnabled);

        // The pulse animator is optional; when present, it is shown and pulsed or hidden and
        // stopped together with the button and text.
        if (m_tapToContinueAnimator != null)
        {
            m_tapToContinueAnimator.gameObject.SetActive(isEnabled);

            if (isEnabled)
            {
                m_tapToContinueAnimator.PlayScalePulseAnimation();
            }
            else
            {
                m_tapToContinueAnimator.EndCurrentRoutine();
            }
        }
    }

    private void MultiplyRewardsView()
    {
        // Read when the apply action fires, so every item uses the multiplier current at that
        // moment.
        int multiplier = Singleton<ApplicationContainer>.Instance.DoubleSbRewardRequestService.CurrentMultiplier;

        foreach (FlyingRewardItem item in m_flyingRewardsList)
        {
            item.MultiplyReward(multiplier);
        }
    }
}
