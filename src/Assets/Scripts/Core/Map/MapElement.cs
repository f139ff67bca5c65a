/*
 * Drives one level button on a map. Initialize reads the level's saved score and completion data,
 * picks the backdrop sprite by difficulty, decides whether the level is locked, and shows either a
 * Spine star badge or a crown. A click either fans out bonus sub-level buttons or asks the
 * resource service to preload before opening the level preview. GameState keys made of a constant,
 * "_" and the level number record which unlock, star and crown animations have already played, so
 * they are not replayed on later loads. Clicks are ignored until the loading-screen or
 * chapter-switch finished event arrives.
 */
using DG.Tweening;
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;
using Spine.Unity;

namespace Assets.Scripts.Core.Map
{
    public class MapElement : MonoBehaviour
    {
        /// <summary>
        /// Index used for every LevelDataController and GameState lookup. The label shows
        /// GetVisibleLevelNumber of it, while the crown text shows this value + 1. It must be set
        /// before Initialize runs.
        /// </summary>
        [SerializeField]
        private int m_levelNumber = 0;
        [SerializeField]
        private SpriteRenderer m_sprite = null;
        [SerializeField]
        private GameObject m_stars = null;
        [SerializeField]
        private AnimationEventHolder m_animUnlook = null;
        [SerializeField]
        private TextMeshPro m_text = null;
        [SerializeField]
        private Color m_hoverTint = new Color(0.9f, 0.9f, 0.9f);
        [SerializeField]
        private Color m_disabledTint = Color.gray;
        [SerializeField]
        private GameObject m_bonuseItemOnj;

        /// <summary>
        /// Spine animation references. PlayIdleAnimation chooses among the idle ones by star count
        /// 1 to 3, and PlayUpdateAnimation chooses among the update ones by the pair of old and new
        /// counts.
        /// </summary>
        [Header("Animated Stars")]
        [SerializeField]
        private SkeletonAnimation m_starsAnimator;
        [SerializeField]
        private AnimationReferenceAsset m_zeroToOneUpdataAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_oneStarIdleAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_twoStarsIdleAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_threeStarsIdleAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_zeroToTwoStarsUpdateAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_zeroToThreeStarsUpdateAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_oneToTwoStarsUpdateAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_oneToThreeStarsUpdateAnimation;
        [SerializeField]
        private AnimationReferenceAsset m_twoToThreeStarsUpdateAnimation;

        [Header("Animated Crown")]
        [SerializeField]
        private Animator m_animationCrown;
        [SerializeField]
        private AnimationClip m_crownAnimClip;
        [SerializeField]
        private TextMeshPro m_crownText;
        [SerializeField]
        private SpriteRenderer m_crownPillow;
        [SerializeField]
        private SpriteRenderer m_crownSprite;

        /// <summary>
        /// Both lists are indexed with the constants 0, 1 and 2 below. A VeryHard level therefore
        /// needs at least three entries in each list.
        /// </summary>
        [Header("Difficulty Sprites")]
        [SerializeField]
        private List<Sprite> m_mapBackSprites = null;
        [SerializeField]
        private List<Sprite> m_crownSprites = null;
        private const int EASY_SPRITE_INDEX = 0;
        private const int HARD_SPRITE_INDEX = 1;
        private const int VERY_HARD_SPRITE_INDEX = 2;

        [Header("Tutorial Specific")]
        [SerializeField]
        private List<SpriteRenderer> m_elementsForTutorialHighlight = null;

        /// <summary>
        /// Trigger names passed to Animator.SetTrigger on the unlock and crown animators.
        /// </summary>
        private const string UNLOCK_STATE_NAME = "unlock";
        private const string CROWN_STATE_NAME = "crown";

        /// <summary>
        /// Sorting orders applied to m_elementsForTutorialHighlight. A value of 23 draws those
        /// renderers above renderers with a lower order in the same sorting layer.
        /// </summary>
        private const int TUTORIAL_SORTING_ORDER = 23;
        private const int REGULAR_SORTING_ORDER = 0;

        /// <summary>
        /// When false, a click only shows the locked tip and goes no further. It is set by
        /// InittState, UnlockChapterItem, PlayCrownAnimation and CompliteAnimUnlock.
        /// </summary>
        private bool m_isRedy = false;
        /// <summary>
        /// Stays false until OnLoadingFinish runs, so clicks arriving before the loading screen or
        /// chapter switch finishes are dropped.
        /// </summary>
        private bool m_interactable = false;
        private List<BonuseMapElement> m_bonuseLevels = new List<BonuseMapElement>();
        private string m_typLevel = string.Empty;
        private bool m_isActiveBonuse = false;
        /// <summary>
        /// Score from LevelDataController.GetScore, starting at -1. A negative value is treated as
        /// locked by the cursor tint handlers and by CompliteAnimUnlock. InittState decides the
        /// lock from m_lcData instead.
        /// </summary>
        private float m_score = -1;
        /// <summary>
        /// Distance each bonus sub-element moves from the centre when the bonus button is opened.
        /// </summary>
        private float m_offsetBonusElements = 1.4f;
        /// <summary>
        /// When true, OnLoadingFinish skips the automatic unlock animation.
        /// </summary>
        private bool m_isActiveAfterPuzzle = false;
        /// <summary>
        /// Built with m_levelNumber + 1. It supplies the place, score, star counts and previous
        /// star counts used for the crown and star logic.
        /// </summary>
        private LevelCompleteData m_lcData;

        public int LevelNumber { get { return m_levelNumber; } }
        /// <summary>
        /// Evaluated on every read, not cached. Once PlayCrownAnimation writes the key, the
        /// property reads true straight away.
        /// </summary>
        private bool m_isCrownAnimationPlayed
        {
            get
            {
                return ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(string.Concat(ApplicationContainer.Instance.GlobalConst.ANIM_CROWN_PLAYED, "_", m_levelNumber.ToString()));
            }
        }

        /// <summary>
        /// Order matters: the fields and m_lcData are filled first, and bonus children are created
        /// before events are hooked. InittState runs last because it reads m_lcData. Calling
        /// Initialize again does not double-subscribe, since InitEvent unsubscribes first.
        /// </summary>
        public void Initialize(bool isActiveAfterPuzzle = false)
        {

            m_text.text = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetVisibleLevelNumber(m_levelNumber).ToString();
            m_score = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetScore(m_levelNumber);
            m_isActiveAfterPuzzle = isActiveAfterPuzzle;
            // Hidden here. InitializeStars, called from InittState, turns the badge back on when
            // the level has stars and no crown.
            m_stars.SetActive(false);

            m_typLevel = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelModel(m_levelNumber).Type;
            m_lcData = new LevelCompleteData(m_levelNumber + 1);
            if (m_typLevel == "bonuse")
            {
                InitBonuse();
            }
            InitEvent();
            EnableMapBackView();
            InittState();
        }

        public void OnClick()
        {
            // Clicks are ignored until OnLoadingFinish has set m_interactable.
            if (!m_interactable) { return; }
            // While the tutorial is active, the first click records step 2, closes the step and
            // reloads the in-game panel; every later click just closes the current step. No branch
            // returns, so the click then continues to the normal handling below.
            if (ApplicationContainer.Instance.TutorialController.IsActive)
            {
                if (!ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 2.ToString()))
                {
                    ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 2.ToString(), 1);
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                    ApplicationContainer.Instance.EventHolder.OnReloadIngamePanel();
                }
                else if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 5.ToString())
                    && ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.TUTORIAL_STEP_NUMBER + 6.ToString()))
                {
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                }
                else if (ApplicationContainer.Instance.TutorialController.IsActive)
                {
                    ApplicationContainer.Instance.EventHolder.OnCloseStepTutorial();
                }
            }
            // Locked level: a localized tip is shown at this element's world position and nothing
            // else happens.
            if (!m_isRedy)
            {
                ApplicationContainer.Instance.UIController.ShowTips(I2.Loc.LocalizationManager.GetTranslation("common/levelLocked_header"), I2.Loc.LocalizationManager.GetTranslation("common/no_level_access"), transform.position);
                return;
            }

            // Bonus levels toggle open and closed. Opening sends sub-elements 0, 1 and 2 right,
            // down and left by m_offsetBonusElements; closing returns them all to the origin. Z
            // stays at 1, matching InitBonuse. Opening expects at least three sub-elements,
            // otherwise the list indexer throws.
            if (m_typLevel == "bonuse")
            {
                if (!m_isActiveBonuse)
                {
                    m_isActiveBonuse = true;
                    ApplicationContainer.Instance.AudioController.PlaySound("map/map_level_btn_over");
                    m_bonuseLevels[0].MoveTo(new Vector3(m_offsetBonusElements, 0, 1), () => { });
                    m_bonuseLevels[1].MoveTo(new Vector3(0, m_offsetBonusElements * -1f, 1), () => { });
                    m_bonuseLevels[2].MoveTo(new Vector3(m_offsetBonusElements * -1f, 0, 1), () => { });
                }
                else
                {
                    m_isActiveBonuse = false;
                    ApplicationContainer.Instance.AudioController.PlaySound("map/map_level_btn_over");
                    foreach (BonuseMapElement element in m_bonuseLevels)
                    {
                        element.MoveTo(new Vector3(0, 0, 1), () => { });
                    }
                }
            }
            else
            {
                // The click sound plays even when the level cannot be started. The preview opens
                // only after PreloadNextSetIfNeeded calls back, and the level model is fetched
                // inside that callback.
                ApplicationContainer.Instance.AudioController.PlaySound("map/map_level_btn_click");
                if (ApplicationContainer.Instance.ResourceService.IsLevelCanBeStarted(m_levelNumber))
                {
                    ApplicationContainer.Instance.ResourceService.PreloadNextSetIfNeeded(m_levelNumber, () => {
                        LevelModel levelModel = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelModel(m_levelNumber);
                        ApplicationContainer.Instance.EventHolder.ShowLevelPreview(levelModel);
                    });
                }
            }
        }

        /// <summary>
        /// Unsubscribes first so that repeated Initialize calls leave each handler attached once.
        /// </summary>
        private void InitEvent()
        {
            UnInitEvent();
            m_animUnlook.OnFinish += OnAnimLockFinish;
            ApplicationContainer.Instance.EventHolder.OnAnimUnlockCompliteEvent += CompliteAnimUnlock;
            ApplicationContainer.Instance.EventHolder.OnLoadingScreenFinishEvent += OnLoadingFinish;
            ApplicationContainer.Instance.EventHolder.OnChapterSwitchAnimationFinishEvent += OnChapterSwitchAnimationFinish;
        }

        /// <summary>
        /// The local animation event is detached before the container check, so it is removed even
        /// when ApplicationContainer.Instance is already null, as it can be during OnDestroy at
        /// shutdown.
        /// </summary>
        private void UnInitEvent()
        {
            m_animUnlook.OnFinish -= OnAnimLockFinish;
            if (ApplicationContainer.Instance == null) return;
            ApplicationContainer.Instance.EventHolder.OnAnimUnlockCompliteEvent -= CompliteAnimUnlock;
            ApplicationContainer.Instance.EventHolder.OnLoadingScreenFinishEvent -= OnLoadingFinish;
            ApplicationContainer.Instance.EventHolder.OnChapterSwitchAnimationFinishEvent -= OnChapterSwitchAnimationFinish;
        }

        /// <summary>
        /// Forwards the end of this element's unlock animation to the global event. Every
        /// subscribed MapElement then receives it in CompliteAnimUnlock.
        /// </summary>
        private void OnAnimLockFinish()
        {
            ApplicationContainer.Instance.EventHolder.OnAnimUnlockComplite();
        }

        /// <summary>
        /// The played key is written before the trigger fires, so the unlock is not replayed on the
        /// next load. m_isRedy becomes true immediately, without waiting for the animation to end.
        /// </summary>
        private void UnlockChapterItem()
        {
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.ANIM_UNLOK_PLAYED + "_" + m_levelNumber, 1);
            m_animUnlook.SetTrigger(UNLOCK_STATE_NAME);
            ApplicationContainer.Instance.AudioController.PlaySound("map/lock_brake");
            m_isRedy = true;
        }

        /// <summary>
        /// Shows the crown object only for first place with the crown already played. For a played
        /// crown, InitializeAnimatedCrown hides the normal sprite, stars and label. The lock is
        /// then decided from m_lcData's score.
        /// </summary>
        private void InittState()
        {
            if (m_lcData.GetPlace() == 1 && m_isCrownAnimationPlayed)
            {
                m_animationCrown.gameObject.SetActive(true);
            }

            if (m_isCrownAnimationPlayed)
            {
                InitializeAnimatedCrown();
            }

            // Score 0 means the level is open but not completed. If the unlock animation was
            // played before, the lock is hidden and the element is ready. Otherwise the lock
            // object and m_isRedy are left unchanged, and OnLoadingFinish may play the unlock
            // later.
            if (m_lcData.GetScore() == 0f)
            {
                if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.ANIM_UNLOK_PLAYED + "_" + m_levelNumber))
                {
                    m_animUnlook.gameObject.SetActive(false);
                    m_isRedy = true;
                }
                m_sprite.color = Color.white;
            }
            else if (m_lcData.GetScore() < 0f)
            {
                m_animUnlook.gameObject.SetActive(true);
                m_isRedy = false;
                m_sprite.color = m_disabledTint;
            }
            else
            {
                m_isRedy = true;
                m_animUnlook.gameObject.SetActive(false);
                m_sprite.color = Color.white;
            }

            InitializeStars();
        }

        /// <summary>
        /// Runs once loading finishes and enables clicks; isAnimated is not used. The unlock
        /// animation plays only when m_score is exactly 0, its played key is missing, the element
        /// is not flagged active-after-puzzle, and the HISTORY_BEGIN key for the current map
        /// chapter exists.
        /// </summary>
        private void OnLoadingFinish(bool isAnimated)
        {
            m_interactable = true;
            if (m_score == 0 && !ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.ANIM_UNLOK_PLAYED + "_" + m_levelNumber) && !m_isActiveAfterPuzzle)
            {
                if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(ApplicationContainer.Instance.GlobalConst.HISTORY_BEGIN + ApplicationContainer.Instance.DataBaseHolder.SessionData.CurrentMapChapter))
                {
                    UnlockChapterItem();
                }
            }
        }

        /// <summary>
        /// Three outcomes. First place with more than one star switches to the crown: the crown
        /// animation plays the first time, otherwise the static crown appears. Any other place with
        /// three or more stars shows the sprite, stars and label. Everything else hides the crown.
        /// For example, first place with one star falls to the last case. onFinish runs immediately
        /// except when the crown animation plays, where it waits a quarter of the clip.
        /// </summary>
        public void CheckIfCrownReady(Action onFinish = null)
        {
            if ((m_lcData.GetPlace() == 1) && (m_lcData.GetStarsCount() > 1))
            {
                m_stars.SetActive(false);
                if (!m_isCrownAnimationPlayed)
                {
                    PlayCrownAnimation(onFinish);
                }
                else
                {
                    InitializeAnimatedCrown();
                    onFinish?.Invoke();
                }
            }
            else if (!(m_lcData.GetPlace() == 1) && (m_lcData.GetStarsCount() >= 3))
            {
                m_sprite.gameObject.SetActive(true);
                m_stars.SetActive(true);
                m_text.gameObject.SetActive(true);
                onFinish?.Invoke();
            }
            else
            {
                m_animationCrown.gameObject.SetActive(false);
                onFinish?.Invoke();
            }
        }

        /// <summary>
        /// Replaces the normal badge with the crown view and picks the pillow sprite for the
        /// level's difficulty.
        /// </summary>
        private void InitializeAnimatedCrown()
        {
            m_sprite.gameObject.SetActive(false);
            m_stars.SetActive(false);
            m_text.gameObject.SetActive(false);

            m_crownText.text = (m_levelNumber + 1).ToString();
            SetCrownPillow();
        }

        /// <summary>
        /// onFinish and the particle event fire a quarter of the way through the crown clip. The
        /// sequence then idles for half a clip with no further callback. For example, a 2 s clip
        /// gives the callback at 0.5 s and a sequence end at 1.5 s. The played key is saved before
        /// the trigger, so the animation is not repeated on a later load.
        /// </summary>
        private void PlayCrownAnimation(Action onFinish = null)
        {
            float tparts = m_crownAnimClip.length / 4;
            float tfull = m_crownAnimClip.length / 2;
            Sequence seq = DOTween.Sequence();
            seq.AppendInterval(tparts);
            seq.AppendCallback(() =>
            {
                onFinish?.Invoke();
                TriggerParticleFly();
            });
            seq.AppendInterval(tfull);

            m_animationCrown.gameObject.SetActive(true);
            ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(ApplicationContainer.Instance.GlobalConst.ANIM_CROWN_PLAYED + "_" + m_levelNumber, 1);

            m_animationCrown.SetTrigger(CROWN_STATE_NAME);
            InitializeAnimatedCrown();

            m_isRedy = true;
        }

        /// <summary>
        /// Sends this element's world position with the crown particle event.
        /// </summary>
        private void TriggerParticleFly()
        {
            ApplicationContainer.Instance.EventHolder.OnTriggerCrownStarParticle(this.transform.position);
        }

        /// <summary>
        /// A finished chapter switch is handled exactly like a finished loading screen.
        /// </summary>
        private void OnChapterSwitchAnimationFinish()
        {
            OnLoadingFinish(true);
        }

        /// <summary>
        /// Replaces the list, then creates one child per sub-level. Each child is parented to this
        /// transform at local (0, 0, 1) and receives its sub-level type, this level number and its
        /// index in the sub-level list.
        /// </summary>
        private void InitBonuse()
        {
            m_bonuseLevels = new List<BonuseMapElement>();
            List<LevelModel> levelModels = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelModel(m_levelNumber).GetSubLevels();
            for (int i = 0; i < levelModels.Count; i++)
            {
                BonuseMapElement bonuseObg = Instantiate(m_bonuseItemOnj, this.transform).GetComponent<BonuseMapElement>();
                bonuseObg.Initialize(levelModels[i].Type, m_levelNumber, i);
                bonuseObg.transform.localPosition = new Vector3(0, 0, 1);
                m_bonuseLevels.Add(bonuseObg);
            }
        }

        /// <summary>
        /// No badge is shown when a crown has played or there are no stars. The upgrade animation
        /// runs only when the current count is above both the previous count and the count already
        /// animated. The new count is stored right after the animation starts, so it is not
        /// replayed. For example, previous 1, animated 1, current 3 plays one-to-three and stores
        /// 3; the next call finds 3 &gt; 3 false and finishes immediately.
        /// </summary>
        public void CheckForStarsUpgrade(Action onFinish)
        {
            if (m_isCrownAnimationPlayed || m_lcData.GetStarsCount() <= 0)
            {
                m_stars.SetActive(false);
                onFinish?.Invoke();
                return;
            }

            m_stars.SetActive(true);

            int previousStarsCount = m_lcData.GetPreviousStarsCount();
            int alreadyPlayedStarsCount = 0;
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(string.Concat(ApplicationContainer.Instance.GlobalConst.ANIM_STAR_PLAYED, "_", m_levelNumber.ToString())))
            {
                alreadyPlayedStarsCount = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(string.Concat(ApplicationContainer.Instance.GlobalConst.ANIM_STAR_PLAYED, "_", m_levelNumber.ToString()));
            }
            int starsCount = m_lcData.GetStarsCount();

            if (starsCount > previousStarsCount && starsCount > alreadyPlayedStarsCount)
            {
                PlayUpdateAnimation(starsCount, previousStarsCount, () =>
                {
                    onFinish?.Invoke();
                });
                ApplicationContainer.Instance.DataBaseHolder.GameState.SetState(string.Concat(ApplicationContainer.Instance.GlobalConst.ANIM_STAR_PLAYED, "_", m_levelNumber), starsCount);
                return;
            }

            onFinish?.Invoke();
        }

        /// <summary>
        /// Chooses the idle star frame shown at load. It uses the previous count, replaced by the
        /// current count when the previous is 0 or less, then raised to the already-animated count.
        /// For example, previous 1, current 3, animated 0 shows one star, leaving the one-to-three
        /// upgrade to CheckForStarsUpgrade. Previous 0 and current 2 shows two stars.
        /// </summary>
        private void InitializeStars()
        {
            if (m_isCrownAnimationPlayed || m_lcData.GetStarsCount() <= 0)
            {
                m_stars.SetActive(false);
                return;
            }

            m_stars.SetActive(true);

            int previousStarsCount = m_lcData.GetPreviousStarsCount();
            int currentStarsCount = m_lcData.GetStarsCount();
            if (previousStarsCount <= 0 && currentStarsCount > 0)
            {
                previousStarsCount = currentStarsCount;
            }

            int alreadyPlayedStarsCount = 0;
            if (ApplicationContainer.Instance.DataBaseHolder.GameState.HasKey(string.Concat(ApplicationContainer.Instance.GlobalConst.ANIM_STAR_PLAYED, "_", m_levelNumber.ToString())))
            {
                alreadyPlayedStarsCount = ApplicationContainer.Instance.DataBaseHolder.GameState.GetStateIntValue(string.Concat(ApplicationContainer.Instance.GlobalConst.ANIM_STAR_PLAYED, "_", m_levelNumber.ToString()));
            }

            if(previousStarsCount < alreadyPlayedStarsCount)
            {
                previousStarsCount = alreadyPlayedStarsCount;
            }

            PlayIdleAnimation(previousStarsCount);
        }

        /// <summary>
        /// A count outside 1 to 3 hides the badge instead of animating it. The animation is set on
        /// track 0 without looping.
        /// </summary>
        private void PlayIdleAnimation(int starsCount)
        {
            AnimationReferenceAsset animation = null;

            switch (starsCount)
            {
                case 1:
                    animation = m_oneStarIdleAnimation;
                    break;
                case 2:
                    animation = m_twoStarsIdleAnimation;
                    break;
                case 3:
                    animation = m_threeStarsIdleAnimation;
                    break;
                default:
                    m_stars.SetActive(false);
                    return;
            }

            m_starsAnimator.AnimationState.SetAnimation(0, animation, false);
        }

        /// <summary>
        /// The update animation is chosen from the old and new counts: 0 to 1, 2 or 3; 1 to 2 or 3;
        /// and 2 to 3. Any other previous count shows the idle frame for the new count. The
        /// completion callback is delayed by the Spine animation's duration through a coroutine on
        /// this component, so it stops if this GameObject is destroyed or deactivated.
        /// </summary>
        private void PlayUpdateAnimation(int newStarsCount, int previousStarsCount, Action onUpdateAnimationPlayed)
        { 
            AnimationReferenceAsset animation = null;
            if (previousStarsCount == 0)
            {
                switch(newStarsCount)
                {
                    case 1:
                        animation = m_zeroToOneUpdataAnimation;
                        break;
                    case 2:
                        animation = m_zeroToTwoStarsUpdateAnimation;
                        break;
                    case 3:
                        animation = m_zeroToThreeStarsUpdateAnimation;
                        break;
                    default:
                        break;

                }
            }
            else if (previousStarsCount == 1)
            {
                switch (newStarsCount)
                {
                    case 2:
                        animation = m_oneToTwoStarsUpdateAnimation;
                        break;
                    case 3:
                        animation = m_oneToThreeStarsUpdateAnimation;
                        break;
                    default:
                        break;

                }
            }
            else if (previousStarsCount == 2)
            {
                animation = m_twoToThreeStarsUpdateAnimation;
            }
            else
            {
                PlayIdleAnimation(newStarsCount);
                return;
            }

            m_starsAnimator.AnimationState.SetAnimation(0, animation, false);
            StartCoroutine(ApplicationContainer.Instance.Utility.TransformAnimation.WaitFor(animation.Animation.Duration, onUpdateAnimationPlayed));
        }

        /// <summary>
        /// Detaches from container events so a destroyed element no longer receives them.
        /// </summary>
        private void OnDestroy()
        {
            UnInitEvent();
        }

        /// <summary>
        /// Fires on any element's unlock completion, so every subscribed element with a score of 0
        /// or more becomes ready.
        /// </summary>
        private void CompliteAnimUnlock()
        {
            if (m_score >= 0f)
            {
                m_isRedy = true;
            }
        }

        /// <summary>
        /// Moves the star badge to x = 0 locally and keeps its y and z.
        /// </summary>
        public void SetStarsParentPosition()
        {
            m_stars.transform.localPosition = new Vector3(0f, m_stars.transform.localPosition.y, m_stars.transform.localPosition.z);
        }

        /// <summary>
        /// Only levels with a score of 0 or more show the hover tint. The crown sprite is tinted
        /// together with the main sprite.
        /// </summary>
        public void OnCursorEnter()
        {
            if (m_score >= 0f)
            {
                m_sprite.color = m_hoverTint;
                m_crownSprite.color = m_hoverTint;
            }
        }

        /// <summary>
        /// Restores the grey disabled tint for negative scores and white for all others.
        /// </summary>
        public void OnCursorExit()
        {
            if (m_score < 0f)
            {
                m_sprite.color = m_disabledTint;
                m_crownSprite.color = m_disabledTint;
            }
            else
            {
                m_sprite.color = Color.white;
                m_crownSprite.color = Color.white;
            }
        }

        /// <summary>
        /// Only stores the value and refreshes nothing; Initialize must run afterwards for the view
        /// to match.
        /// </summary>
        public void SetLevelNumber(int value)
        {
            m_levelNumber = value;
        }

        /// <summary>
        /// Any difficulty other than the three listed leaves the current sprite as it is.
        /// </summary>
        private void EnableMapBackView()
        {
            LevelDifficulty levelDifficulty = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelModel(m_levelNumber).CurrentLevelDifficulty;
            switch (levelDifficulty)
            {
                case LevelDifficulty.Easy:
                    m_sprite.sprite = m_mapBackSprites[EASY_SPRITE_INDEX];
                    break;
                case LevelDifficulty.Hard:
                    m_sprite.sprite = m_mapBackSprites[HARD_SPRITE_INDEX];
                    break;
                case LevelDifficulty.VeryHard:
                    m_sprite.sprite = m_mapBackSprites[VERY_HARD_SPRITE_INDEX];
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Uses the same difficulty-to-index mapping as EnableMapBackView, applied to the crown
        /// pillow.
        /// </summary>
        private void SetCrownPillow()
        {
            LevelDifficulty levelDifficulty = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelModel(m_levelNumber).CurrentLevelDifficulty;
            switch (levelDifficulty)
            {
                case LevelDifficulty.Easy:
                    m_crownPillow.sprite = m_crownSprites[EASY_SPRITE_INDEX];
                    break;
                case LevelDifficulty.Hard:
                    m_crownPillow.sprite = m_crownSprites[HARD_SPRITE_INDEX];
                    break;
                case LevelDifficulty.VeryHard:
                    m_crownPillow.sprite = m_crownSprites[VERY_HARD_SPRITE_INDEX];
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Raises every listed renderer to sorting order 23 so it draws above renderers with a
        /// lower order in the same sorting layer.
        /// </summary>
        public void HighlightMapElementForTutorial()
        {
            foreach (SpriteRenderer renderer in m_elementsForTutorialHighlight)
            {
                renderer.sortingOrder = TUTORIAL_SORTING_ORDER;
            }
        }

        /// <summary>
        /// Resets every listed renderer to sorting order 0, not to whatever order it had before
        /// highlighting.
        /// </summary>
        public void UnHighlightMapElementForTutorial()
        {
            foreach (SpriteRenderer renderer in m_elementsForTutorialHighlight)
            {
                renderer.sortingOrder = REGULAR_SORTING_ORDER;
            }
        }
    }
}
