using Assets.Scripts;
using Assets.Scripts.Core.Level.TutorialCore;
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Tools;
using Assets.Scripts.System.SequenceHandlers.LevelCompleteSequence;
using Assets.Scripts.System.Tools;
using Assets.Scripts.UI.Window;
using UI.Panel.InGamePanel;
using Core.GameEvents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.Services.UnlimBoostersService;
using Assets.Scripts.System.DataBase.Models;
using Assets.Scripts.System.DataBase.Models.UnlimBoosters;
using Assets.Scripts.System.Tools.InteractiveCloudOffer.Data;
using UI.Spine_Elements.Events.Bags_Event.BagsUpgrade.Controller;
using Assets.Scripts.UI.Spine_Elements.Events.CommonEventsProgress.Controller;
using Assets.Scripts.UI.Spine_Elements.Events.Flowers_Event.FlowersUpgrade.Controller;
using DG.Tweening;
using I2.Loc;
using TMPro;
using UI.Window.LevelComplete.CupsEvent;
using UI.Window.LevelComplete.Data;
using UI.Window.LevelComplete.RuntimeData;
using UI.Window.LevelComplete.ViewModel;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace UI.Window.LevelComplete.Mediator
{
    public abstract class LevelCompleteWindowBaseMediator : ILevelCompleteWindowMediator
    {
        #region InitFields

        /// <summary>
        /// Event bus shared with the rest of the game: the window sends close, navigation and popup
        /// requests through it, and InitEvents subscribes handlers to it.
        /// </summary>
        protected readonly EventHolder m_eventHolder;
        protected readonly DataBaseHolder m_dataBaseHolder;
        protected readonly GlobalConst m_globalConst;
        /// <summary>
        /// Holds the level result (CurrentLevelData) and the level model for the level just played;
        /// SetUpLooseCondition writes zeros into the result fields.
        /// </summary>
        protected readonly ILevelCompleteWindowRuntimeData m_runtimeData;

        /// <summary>
        /// Zero-based number of the first level. On a win of that level, DisplayWindow hides the
        /// continue text and the OK button, and ShowCrown shows them again.
        /// </summary>
        protected readonly int FIST_LEVEL_NUMBER = 0;

        /// <summary>
        /// Alpha target and duration in seconds for fading in the tap-to-continue group.
        /// </summary>
        protected readonly float FADE_END_VALUE = 1f;
        protected readonly float FADE_DURATION = 0.2f;
        
        /// <summary>
        /// Seconds ShowCrown waits before placing the crown. The longer delay follows a normal
        /// climb; the shorter one is used on the skipped path and the no-climb path.
        /// </summary>
        protected readonly float FIRST_TAP_CROWN_DELAY = 0.3f;
        private readonly float SECOND_TAP_CROWN_DELAY = 0.1f;
        
        /// <summary>
        /// DoubleLableAnim animates a double label for this many seconds; its scale curve runs over
        /// half of that time.
        /// </summary>
        private readonly float DOUBLELABLETTL = 2;
        
        //Animation Fields

        private readonly float LEADERBOARD_FLIP_DURATION = 0.25f;
        /// <summary>
        /// Height in world units that the flying card is lifted above the row while it climbs.
        /// </summary>
        private readonly float PLAYER_FLY_HEIGHT_OFFSET = 0.32f;
        /// <summary>
        /// Seconds MovePlayer waits after the landing animation before it calls its finish action.
        /// </summary>
        private readonly float WAIT_TIME_AFTER_FLY_ANIM = 0.5f;

        /// <summary>
        /// State names played on the flying card's Animator.
        /// </summary>
        private readonly string CARD_MOVE_UP_ANIMATION = "MoveUp";
        private readonly string CARD_MOVE_DOWN_ANIMATION = "MoveDown";
        private readonly string CARD_MOVE_BACK_ANIMATION = "MoveBack";

        /// <summary>
        /// Sound keys are read from GlobalConst on each access.
        /// </summary>
        protected string m_levelCardSound => m_globalConst.LEVEL_COMPLETE_CARD_SOUND;
        protected string m_levelTickSound => m_globalConst.LEVEL_COMPLETE_TICK_SOUND;
        private string m_levelCardStandUpSound => m_globalConst.LEVEL_COMPLETE_CARD_STAND_UP_SOUND;
        private string m_levelCardLandingSound => m_globalConst.LEVEL_COMPLETE_CARD_LANDING_SOUND;
        private string m_garlanApearSound => m_globalConst.LEVEL_COMPLETE_GARLAN_APEAR_SOUND;
        private string m_cardClickSound => m_globalConst.LEVEL_COMPLETE_CARD_CLICK_SOUND;
        private readonly string FIRST_STAR_SOUND = "Level Complete_star1";
        private readonly string SECOND_STAR_SOUND = "Level Complete_star2";
        private readonly string THIRD_STAR_SOUND = "Level Complete_star3";

        //Fields

        private bool m_isFirstLevelTutorialIncomplete =>
            m_dataBaseHolder.GameState.GetStateIntValue(m_globalConst.TUTORIAL_KEY_LEVEL_COMPLETE, 0) == 0;

        /// <summary>
        /// Profile crystal total, read fresh on each access. The counter animations take it as
        /// already including this level's crystals and subtract the amount won to get their start
        /// value.
        /// </summary>
        private int m_currentCrystalCount => m_dataBaseHolder.Profiles.CurrentProfile.CristalCount;

        //Level Crystal Rewards
        private int m_baseCrystalReward => m_globalConst.BASE_CRYSTAL_FOR_LEVEL;
        /// <summary>
        /// ApplyDifficultyReward turns these rewards into a bonus over the base reward.
        /// </summary>
        private int m_hardLevelCrystalReward => m_globalConst.HARD_LEVEL_CRYSTAL_REWARD;
        private int m_veryHardCrystalReward => m_globalConst.VERY_HARD_LEVEL_CRYSTAL_REWARD;

        /// <summary>
        /// Start value of every score count-up, and the zero written into the result on a loss.
        /// </summary>
        protected readonly int ENTRY_SCORE_VALUE = 0;
        /// <summary>
        /// Zero-based positions in the view model's Starts list. The place constants below are
        /// one-based leaderboard places.
        /// </summary>
        protected readonly int SECOND_STAR_INDEX = 1;
        protected readonly int THIRD_STAR_INDEX = 2;
        //star
        protected readonly int FIRST_STAR_INDEX = 0;

        /// <summary>
        /// One-based leaderboard places; ShowCrown compares m_playerPlace with the first two.
        /// </summary>
        private readonly int FIRST_PLACE_INDEX = 1;
        private readonly int SECOND_PLACE_INDEX = 2;
        private readonly int THIRD_PLACE_INDEX = 3;
        private readonly int FOURTH_PLACE_INDEX = 4;

        /// <summary>
        /// Places from this value upward skip the bot relabeling and the slot resizing and
        /// activation, and NormalizeScroll rounds up for them instead of down.
        /// </summary>
        private readonly int LAST_LIMITED_PLACE_INDEX = 12;
        /// <summary>
        /// Extra ticks that ScrollContent adds to the requested count, so the scroll runs past the
        /// plain distance.
        /// </summary>
        private readonly int POSITION_CHANGE_PER_ITERATION = 2;
        /// <summary>
        /// Seconds per leaderboard position, used for scroll length and for the card's move time.
        /// </summary>
        private readonly float TICK_DURATION = 0.15f;

        protected ILevelCompleteWindowViewModelBase m_viewModel;

        /// <summary>
        /// Local position MainContentRect takes on iPad when an event label is visible.
        /// </summary>
        private readonly Vector3 EVENT_CONTENT_OFFSET = new(-88, 0, 0);

        /// <summary>
        /// Local position the window is reset to on setup and on close.
        /// </summary>
        protected Vector3 m_startPos = Vector3.zero;
        /// <summary>
        /// World position above the card at the player's new place. PlayerPortraitMove stores it
        /// and SetPlayerOnPlace reuses it for the final settle.
        /// </summary>
        private Vector3 m_endPosition = Vector3.zero;

        /// <summary>
        /// Set by CreatePlayerInRaiting for every card created without isRead: the width is the
        /// avatar width and the height is the content rect height.
        /// </summary>
        private float m_portraitWidth, m_portraitHeight;
        private readonly float LEADERBOARD_AVATAR_WIDTH = 218f;

        /// <summary>
        /// Name texts of every card created since the last close. InitializeNamePlatesFontSize
        /// hands them to the size equalizer, and WindowCloseAction clears the list.
        /// </summary>
        private List<TextMeshProUGUI> m_currentPlayersNameTextList = new();

        /// <summary>
        /// The player's score as shown on the leaderboard. SetUpWinCondition raises it to the
        /// one-star minimum, and several layout rebuilds run only while it is above zero.
        /// </summary>
        protected float m_score;
        /// <summary>
        /// The level's total score, used as the denominator of the progress bar fill.
        /// </summary>
        protected float m_totalScore;

        /// <summary>
        /// One-based place from the bot manager. The player's slot is inserted before the bot at
        /// index m_playerPlace - 1.
        /// </summary>
        private int m_playerPlace;

        /// <summary>
        /// The player's slot inside the bot row. It is created with zero width, widened when the
        /// climbing card lands, and turned on by ShowCrown, which also crowns it for first place.
        /// </summary>
        private RectTransform m_placeholder;
        private PlayerInRating m_placeholderRaiting;

        /// <summary>
        /// The player's card appended after all bots at place m_botsCount + 1. It is where the
        /// climb starts, and it is destroyed when the climb ends.
        /// </summary>
        protected RectTransform m_lastPlaceholder;
        private PlayerInRating m_lastPlaceholderRaiting;

        /// <summary>
        /// Temporary enlarged card parented outside PlayersContent, so the row layout does not
        /// position it. It moves along the row during the climb, and its Animator plays the card
        /// states.
        /// </summary>
        private RectTransform m_flyingPlayer;
        private PlayerInRating m_flyingPlayerRating;
        private Animator m_animator;

        /// <summary>
        /// The bot lists line up by index: the data, score, transform and card at index i all
        /// belong to the bot at zero-based rank i.
        /// </summary>
        private List<BotData> m_botData = new();
        private List<Transform> m_botTransforms;
        private List<PlayerInRating> m_playersInRating;

        private int m_botsCount;

        protected LevelData m_currentLevelData;

        /// <summary>
        /// Number of stars shown so far, 0 to 3. The extra-star methods use it to pick the next
        /// star slot.
        /// </summary>
        protected int m_totalStars;

        /// <summary>
        /// Tap-stage flags. m_firstTap makes running count-ups and bar fills jump to their end;
        /// m_secondTap makes the climb coroutines snap to the final layout. DisplayWindow clears
        /// both.
        /// </summary>
        protected bool m_firstTap;
        private bool m_secondTap;

        private bool isLeaderboardScrolling;

        /// <summary>
        /// Handle of the MainThread coroutine, kept so the first tap can stop it before restarting
        /// the count-ups.
        /// </summary>
        protected Coroutine m_thread;

        /// <summary>
        /// Set by the SetUp methods. It is separate from m_viewModel.Lose, which OnOkButtonClick
        /// and the tutorial handler check.
        /// </summary>
        protected bool m_isLoose;
        /// <summary>
        /// Set by a drag in the leaderboard scroll area, so the pointer-up that follows is not
        /// taken as a tap.
        /// </summary>
        private bool m_isScrolled;

        /// <summary>
        /// Mirrors the OK button's interactable state and gates taps in the leaderboard scroll
        /// area.
        /// </summary>
        private bool m_tapClickEnabled;

        /// <summary>
        /// Copy of the player's slot shown on top of the window for the level-complete tutorial; it
        /// is destroyed when the tutorial completes.
        /// </summary>
        private GameObject m_highlightPlaceholder;

        protected CupsLevelCompleteController m_cupsController;

        private BagUpgradeController m_bagEventController;
        private FlowerUpgradeController m_flowersEventController;
        private CommonEventProgressController m_commonEventProgressBarController;

        protected bool m_isShow;
        /// <summary>
        /// True once the tutorial key exists, whatever its value. m_isFirstLevelTutorialIncomplete
        /// instead treats a missing key or a value of 0 as incomplete.
        /// </summary>
        private bool m_isLeaderboardTutorFinished => m_dataBaseHolder.GameState.HasKey(m_globalConst.TUTORIAL_KEY_LEVEL_COMPLETE);
        private List<IGameEvent> m_listGameEvents;
        
        
        /// <summary>
        /// Reward counts for derived windows; SetUpTreasurePathRewards sets the treasure path
        /// count.
        /// </summary>
        protected int m_currentTempBPRewardCount;
        protected int m_currentTempTreasurePathRewardCount;

        private UnlimBoostHub m_unlimBoostHub;
        
        /// <summary>
        /// Makes CheckExtraCloudOffers run once per display. It is reached both from MainThread's
        /// finish and from the first tap.
        /// </summary>
        bool m_hasCheckedCloudOffers = false;
        
        /// <summary>
        /// Map index passed to OnLoadMap when the window exits to the map.
        /// </summary>
        int m_currentChapterIndex => m_dataBaseHolder.LevelDataController.GetCurrentMapIndex();
        /// <summary>
        /// True only when the level is a one-hit level and its one-shot mode is active.
        /// </summary>
        protected bool m_isOneShotLevel => m_runtimeData.LevelModel.IsOneHitLevel && m_runtimeData.LevelModel.IsCurrentLevelOneShotActive;
        
        string m_currentProfileName => m_dataBaseHolder.Profiles.CurrentProfileName;
        int m_currentProfileAvatarIndex => m_dataBaseHolder.Profiles.CurrentProfile.AvatarIndex;
        
        /// <summary>
        /// With no GameEventsHub, the null-conditional gives null, so both event checks return
        /// false.
        /// </summary>
        private bool m_isFlowersEventActive
        {
            get
            {
                var tempEvent = Singleton<ApplicationContainer>.Instance.GameEventsHub?.FindActiveTimedEvent(GameEventType.Flowers);
                return tempEvent != null;
            }
        }

        private bool m_isBagsEventActive
        {
            get
            {
                var tempEvent = Singleton<ApplicationContainer>.Instance.GameEventsHub?.FindActiveTimedEvent(GameEventType.Bags);
                return tempEvent != null;
            }
        }
        
        #endregion
        
        #region Properties

        /// <summary>
        /// Star thresholds as fractions of TotalScore. m_fullProgressBarValue is the fraction that
        /// fills the bar, so a score of TotalScore * m_fullProgressBarValue gives a fill of 1.
        /// </summary>
        protected float m_oneStarNeededProgressValue => m_globalConst.NEEDE_SCORE_FOR_ONE_STAR;
        protected float m_twoStarsNeededProgressValue => m_globalConst.NEEDE_SCORE_FOR_TWO_STAR;
        protected float m_threeStarsNeededProgressValue => m_globalConst.NEEDE_SCORE_FOR_THREE_STAR;
        protected float m_fullProgressBarValue => m_globalConst.SCORE_FULL_PROGRESSBAR;

        /// <summary>
        /// Translations are looked up on each access, so they follow the current language.
        /// </summary>
        private string m_tapToContinueLocalization => LocalizationManager.GetTranslation("common/tap_to_continue_label");
        protected string m_tapToSkipLocalization => LocalizationManager.GetTranslation("common/tap_to_skip_label");

        protected string m_levelBonusNameLocalization => LocalizationManager.GetTranslation("common/level_bonuse_name");

        protected string m_levelNameLocalization => LocalizationManager.GetTranslation("common/level_name");

        /// <summary>
        /// Value of the level model's Type that switches the title to the bonus level name.
        /// </summary>
        protected readonly string BONUS_TYPE_LEVEL = "bonuse";

        #endregion

        #region Initialize

        /// <summary>
        /// The runtime data is passed as the concrete class but stored through its interface.
        /// </summary>
        public LevelCompleteWindowBaseMediator(EventHolder eventHolder, DataBaseHolder dataBaseHolder, GlobalConst globalConst,
        LevelCompleteWindowRuntimeData runtimeData, UnlimBoostHub unlimBoostHub)
        {
            m_eventHolder = eventHolder;
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_runtimeData = runtimeData;
            m_unlimBoostHub = unlimBoostHub;
        }
        
        public virtual void SetModel(IViewModel viewModel)
        {
            // An as cast: a model that does not implement ILevelCompleteWindowViewModelBase leaves
            // m_viewModel null.
            m_viewModel = viewModel as ILevelCompleteWindowViewModelBase;
        }

        public void OnRestartClick()
        {
            // The restart steps run only inside the interstitial callback, and they run whatever
            // result it reports.
            Singleton<ApplicationContainer>.Instance.ADSController.ShowInterstitialIfNeeded((result) =>
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder
                    .PrepareDelayedLevelRestartAnalyticsAdjust(
                        m_runtimeData.CurrentLevelData.LevelNumber,
                        LevelResultType.restart,
                        (int)m_eventHolder.OnGetLevelDataModel().TimeSpentOnLevel);

                // Free boosters are zeroed before the level preview opens.
                ResetFreeLevelBoosters();
                m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
                m_eventHolder.ShowLevelPreview(m_runtimeData.LevelModel);
            });
        }

        public void ResetFreeLevelBoosters()
        {
            m_unlimBoostHub.SetUnlimBust<IUnlimHint>(0);
            m_unlimBoostHub.SetUnlimBust<IUnlimFrezTime>(0);
            m_unlimBoostHub.SetUnlimBust<IUnlimLineHint>(0);
        }
        
        /// <summary>
        /// Tap handler shared by the OK button and the scroll-area pointer-up. On a lost level
        /// (m_viewModel.Lose), both skip stages are bypassed and any tap exits.
        /// </summary>
        public virtual void OnOkButtonClick()
        {
            if(false == m_viewModel.Lose && false == m_firstTap)
            {
                // Setting m_firstTap first makes each running ScoreAnimation, SideThread and bar
                // loop jump to its end value on its next frame.
                m_firstTap = true;
                
                // The button is locked for 0.8 s of unscaled time, so no tap can reach the next
                // stage during that window.
                SetOkButtonInteract(false);
                
                m_viewModel.TtcGroup.alpha = 0f;
                
                var sequence = DOTween.Sequence();
                sequence.SetUpdate(true);
                sequence.AppendInterval(0.8f);
                sequence.AppendCallback(() =>
                {
                    SetOkButtonInteract(true);
                });
                sequence.SetAutoKill();
                sequence.Play();

            
                // Fill is the score over the full-bar score, clamped to 0..1. For example, a score
                // of 600 with TotalScore 1000 and a full-bar fraction of 1 gives 0.6.
                float progressBarFill = Mathf.Clamp01(m_currentLevelData.Score / (m_totalScore * m_fullProgressBarValue));  

                // When the score is less than 0.1 * TotalScore below the two-star or three-star
                // threshold, the fill drops by 0.1, keeping the bar further below that star's
                // mark. With TotalScore 1000 and a two-star fraction of 0.6, scores between 500
                // and 600 get this cut.
                if(m_currentLevelData.Score < m_currentLevelData.TotalScore * m_twoStarsNeededProgressValue && m_currentLevelData.Score > m_currentLevelData.TotalScore* (m_twoStarsNeededProgressValue - 0.1f) ||
                   m_currentLevelData.Score < m_currentLevelData.TotalScore * m_threeStarsNeededProgressValue && m_currentLevelData.Score > m_currentLevelData.TotalScore * (m_threeStarsNeededProgressValue - 0.1f) )
                {
                    progressBarFill -= 0.1f;
                }

                if (m_viewModel.ProgressBar != null)
                {
                    m_viewModel.ProgressBar.fillAmount = progressBarFill;
                }

                // Stars are recomputed from the final score, each later check overwriting the
                // count, to give the state a finished MainThread would have reached.
                m_totalStars = 0;

                if (m_currentLevelData.Score >= m_currentLevelData.TotalScore * m_oneStarNeededProgressValue)  
                {
                    m_viewModel.StarGlow1.Play();
                    m_viewModel.Starts[FIRST_STAR_INDEX].SetActive(true);
                    m_totalStars = 1;
                }

                if(m_currentLevelData.Score >= m_currentLevelData.TotalScore * m_twoStarsNeededProgressValue) 
                {
                    m_viewModel.StarGlow2.Play();
                    m_viewModel.Starts[SECOND_STAR_INDEX].SetActive(true);
                    m_totalStars = 2;
                }

                if(m_currentLevelData.Score >= m_currentLevelData.TotalScore * m_threeStarsNeededProgressValue) 
                {
                    m_viewModel.StarGlow3.Play();
                    m_viewModel.Starts[THIRD_STAR_INDEX].SetActive(true);
                    m_totalStars = 3;
                }
                
                // The null checks allow a window without a cups controller. Here the cups get the
                // star count and stay Idle, while MainThread uses the Show status.
                m_cupsController?.InitializeCupsCount(m_totalStars);
                m_cupsController?.SwitchAnimationStatus(CupsAnimationStatus.Idle);

                m_viewModel.CombobonusFlyingObject.Stop();
                m_viewModel.CrystalFoundBlow.Stop();

                m_viewModel.CrystalFlyingObject.gameObject.SetActive(false);
                m_viewModel.CrystalFlyingObject.Stop();
                
                m_viewModel.CrystalCounterBlow.Stop();

                m_viewModel.ProgressParticleObject.Stop();

                if (m_currentLevelData.IsHighScore)
                {
                    m_viewModel.HighcoreLable.transform.localScale = Vector3.zero;
                    
                    m_viewModel.HighcoreLable.transform.DOScale(Vector3.one, 0.4f).SetAutoKill();
                }
                
                // The main thread is stopped before the score fields are restarted, so no two
                // count-ups write the same label.
                if(m_thread != null)
                {
                    m_viewModel.ThisWindow.StopCoroutine(m_thread);
                }
                
                DisableDoubleLableAnimation();

                // With m_firstTap already true, these count-ups jump straight to the final values,
                // doubled where IsDouble is set; the total uses Score unchanged.
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.BaseScore, ENTRY_SCORE_VALUE, m_currentLevelData.BaseScore * (m_currentLevelData.IsDouble ? 2 : 1)));
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.ComboScore, ENTRY_SCORE_VALUE, m_currentLevelData.ComboScore * (m_currentLevelData.IsDouble ? 2 : 1)));
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.TimeScore, ENTRY_SCORE_VALUE, Mathf.RoundToInt(m_currentLevelData.TimeScore) * (m_currentLevelData.IsDouble ? 2 : 1)));
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.ScoreSumm, ENTRY_SCORE_VALUE, m_currentLevelData.Score));
                // SideThread also sees m_firstTap and writes found plus extra crystals directly.
                m_viewModel.ThisWindow.StartCoroutine(SideThread((m_currentLevelData.CristalFound + m_currentLevelData.ExtraCristalFoud)));
                
                // Because of m_hasCheckedCloudOffers, this starts the offers only if MainThread
                // has not already done so.
                CheckExtraCloudOffers();
            }else if(false == m_viewModel.Lose && false == m_secondTap)
            {
                // Second stage: StopAllCoroutines ends the climb, scroll and crown coroutines.
                // FlipLeaderboard then shows the final order with m_secondTap already set.
                m_secondTap = true;
                
                m_viewModel.TtcText.text = m_tapToContinueLocalization;
                
                m_viewModel.ThisWindow.StopAllCoroutines();
                
                SetOkButtonInteract(false);
                
                m_viewModel.TtcGroup.alpha = 0f;
                
                // The button comes back after 1 s, and the continue text fades in after that.
                var sequence = DOTween.Sequence();
                sequence.SetUpdate(true);
                sequence.AppendInterval(1f);
                sequence.AppendCallback(() =>
                {
                    SetOkButtonInteract(true);
                });
                sequence.Append(m_viewModel.TtcGroup.DOFade(FADE_END_VALUE, FADE_DURATION));
                sequence.SetAutoKill();

                FlipLeaderboard();
            }
            else
            {
                bool isSbFill = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_FILL_UNAVAILABLE);

                // On a win, the strongbox part-time event is checked and given ExitToMap as its
                // callback. On a loss, the delayed fail analytics are sent and the map loads
                // directly.
                if (!m_isLoose)
                {
                    AllowInterstitialToShow();
                    Singleton<ApplicationContainer>.Instance.PartTimeEventController
                        .CheckAndCallCurrentEvent(PartTimeEventType.Strongbox, ExitToMap);
                }
                else
                {
                    Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder
                        .SendDelayedLevelFailAnalyticsAdjust();
                    ExitToMap();
                }

                if (!m_isLoose)
                {
                    if (isSbFill || !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.STRONGBOX_FIRST_SHOWN))
                    {
                        CloseLCWindow();
                        return;
                    }
                }

                // The window is closed on every exit path, after the exit has been requested.
                CloseLCWindow();
            }
        }

        /// <summary>
        /// Sets the interstitial flag once the completed-level count reaches
        /// InterstitialAfterLevel. With a threshold of 5, the fifth completed level and every later
        /// one set it.
        /// </summary>
        private void AllowInterstitialToShow()
        {
            if (m_dataBaseHolder.LevelDataController.GetLevelCountComplete() >= Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.InterstitialAfterLevel)
            {
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState
                    .SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.ADS_INTERSTITIAL_CAN_SHOW, 1);
            }
        }

        /// <summary>
        /// Resets the window's position and destroys every card created for the leaderboard, so the
        /// next display starts from an empty row.
        /// </summary>
        private void CloseLCWindow()
        {
            m_viewModel.ThisWindow.transform.localPosition = m_startPos;
            
            if (m_placeholderRaiting != null)
            {
                UnityEngine.Object.Destroy(m_placeholderRaiting.gameObject);
            }
            
            // Bot cards exist only after a win setup, so they are destroyed only in that case.
            if (!m_isLoose)
            {
                for (int i = 0; i < m_playersInRating.Count; i++)
                {
                    UnityEngine.Object.Destroy(m_playersInRating[i].gameObject);
                }
            }

            if (m_viewModel.LeaderBord != null)
            {
                // A normalized position of 1 is the right end of the row, where the player's
                // appended card sits when the next climb starts.
                m_viewModel.LeaderBord.horizontalNormalizedPosition = 1;
            }
            
            if(m_score > 0)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_viewModel.PlayersContent);
            }
            
            // The lists are nulled; ShowCrown checks m_playersInRating for null before it uses the
            // list.
            m_botTransforms = null;
            m_playersInRating = null;
            
            if (m_lastPlaceholder != null)
            {
                UnityEngine.Object.Destroy(m_lastPlaceholder.gameObject);
            }

            m_eventHolder.OnWindowCloseNew(m_viewModel.ThisWindow, true);
        }
        
        /// <summary>
        /// Enables taps and subscribes the tutorial and crystal-count handlers; WindowDisposeAction
        /// removes these subscriptions.
        /// </summary>
        public void WindowInitAction()
        {
            SetOkButtonInteract(true);
                
            InitEvents();
        }

        private void InitEvents()
        {
            m_eventHolder.OnSwitchObjectsForTutorialEvent += SwitchTutorialObjects;
            m_eventHolder.OnLevelCompleteTutorialCompleteEvent += OnTutorialComplete;
            m_eventHolder.OnGetCurrentCrystalWinCountEvent += GetCurrentWinCrystals;
            InitEventTrigger();
        }

        /// <summary>
        /// Unsubscribes the handlers and releases the cups controller when the window is disposed.
        /// </summary>
        public void WindowDisposeAction()
        {
            UnInitEvents();
            m_cupsController?.Dispose();
        }
        
        private void UnInitEvents()
        {
            // Unsubscribing is skipped when the application container no longer exists.
            if (Singleton<ApplicationContainer>.Instance != null && m_eventHolder != null)
            {
                m_eventHolder.OnSwitchObjectsForTutorialEvent -= SwitchTutorialObjects;
                m_eventHolder.OnLevelCompleteTutorialCompleteEvent -= OnTutorialComplete;
                m_eventHolder.OnGetCurrentCrystalWinCountEvent -= GetCurrentWinCrystals;
                m_bagEventController?.Dispose();
            }
        }
        
        /// <summary>
        /// Adds a drag entry and a pointer-up entry to the scroll area's EventTrigger. The count
        /// check stops a repeated call from adding them a second time.
        /// </summary>
        private void InitEventTrigger()
        {
            if (m_viewModel.ScrollEventTrigger == null)
            {
                return;
            }

            if (m_viewModel.ScrollEventTrigger.triggers.Count >= 2)
            {
                return;
            }

            EventTrigger.Entry beginDragEntry = new EventTrigger.Entry();
            beginDragEntry.eventID = EventTriggerType.Drag;
            beginDragEntry.callback.AddListener((BaseEventData click) =>
            {
                m_isScrolled = true;
            });
            
            m_viewModel.ScrollEventTrigger.triggers.Add(beginDragEntry);
            
            EventTrigger.Entry pointerClickEntry = new EventTrigger.Entry();
            pointerClickEntry.eventID = EventTriggerType.PointerUp;
            pointerClickEntry.callback.AddListener((BaseEventData click) =>
            {
                // Taps in the scroll area count as OK taps only after the leaderboard tutorial key
                // exists and while taps are enabled.
                if(false == m_isLeaderboardTutorFinished || false == m_tapClickEnabled)
                    return;
                
                // A drag sets m_isScrolled; the pointer-up that ends the drag clears the flag and
                // is ignored.
                if(m_isScrolled == true)
                {
                    m_isScrolled = false;
                    return;
                }

                OnOkButtonClick();
            });

            m_viewModel.ScrollEventTrigger.triggers.Add(pointerClickEntry);
        }

        /// <summary>
        /// Releases the event controllers created by CheckForBagsEvent and CheckForFlowersEvent;
        /// the next display creates new ones.
        /// </summary>
        public void WindowCloseAction()
        {
            m_isShow = false;
            
            m_currentPlayersNameTextList.Clear();
            
            m_flowersEventController?.Dispose();
            m_bagEventController?.Dispose();
            m_commonEventProgressBarController?.Dispose();
        }

        /// <summary>
        /// Win setup, run before DisplayWindow. It takes the level result, stores the level as the
        /// last completed one, builds the bot row, and appends the player's card after it.
        /// </summary>
        public virtual void SetUpWinCondition()
        {
            m_isLoose = false;
            
            if (m_viewModel.ProgressBar != null)
            {
                m_viewModel.ProgressBar.fillAmount = 0;
            }
            
            m_viewModel.TtcText.text = m_tapToSkipLocalization;
            
            m_viewModel.ThisWindow.transform.localPosition = m_startPos;

            // Assigned before SetEntryScoreDataValues, which reads its crystal fields.
            m_currentLevelData = m_runtimeData.CurrentLevelData;

            m_dataBaseHolder.GameState.SetState(m_globalConst.LAST_COMPLETE_LEVEL, m_currentLevelData.LevelNumber);

            HideStars();
            
            if (m_dataBaseHolder.LevelDataController.GetLevelModel(m_currentLevelData.LevelNumber).Type == BONUS_TYPE_LEVEL)
            {
                // Level numbers are zero-based, so level 0 is shown as 1.
                m_viewModel.LevelNumber.text = $"{m_levelBonusNameLocalization} {m_currentLevelData.LevelNumber + 1}";
            }
            else
            {
                m_viewModel.LevelNumber.text = $"{m_levelNameLocalization} {m_currentLevelData.LevelNumber + 1}";
            }
            
            SetEntryScoreDataValues();
            
            m_viewModel.HighcoreLable.transform.localScale = Vector3.zero;
            
            // For example, with TotalScore 1000 and a one-star fraction of 0.3, a score of 200 is
            // shown on the leaderboard as 300.
            m_score = m_runtimeData.CurrentLevelData.Score;
            m_totalScore = m_currentLevelData.TotalScore;

            float minScore = m_totalScore * m_oneStarNeededProgressValue;

            if(m_score < minScore)
            {
                m_score = minScore;
            }

            // InitBots must run before the player's card below is created, so that this card is
            // appended after every bot.
            InitBots();

            if (m_score > 0)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_viewModel.PlayersContent);
            }

            Sprite sprite = m_dataBaseHolder.AvatarContainer.GetAvatarByIndex(m_currentProfileAvatarIndex);
            
            // The appended card has place m_botsCount + 1 and full avatar width. Passing isPlayer
            // false keeps it an ordinary card rather than the zero-width slot.
            CreatePlayerInRaiting(sprite, m_currentProfileName, out m_lastPlaceholderRaiting, out m_lastPlaceholder, m_viewModel.PlayersContent,
                Mathf.RoundToInt(m_score), m_botsCount + 1, true, 1f, new Vector2(LEADERBOARD_AVATAR_WIDTH, m_portraitHeight), false);

            // Zero offsets stretch the viewport to its parent's edges.
            m_viewModel.LeaderboardViewPort.offsetMax = Vector2.zero;
            m_viewModel.LeaderboardViewPort.offsetMin = Vector2.zero;
        }

        /// <summary>
        /// Loss setup: zeroes every score field of the result, so the window and later readers see
        /// nothing earned, and then sets the title.
        /// </summary>
        public void SetUpLooseCondition()
        {
            m_isLoose = true;
            
            if (m_viewModel.ProgressBar != null)
            {
                m_viewModel.ProgressBar.fillAmount = ENTRY_SCORE_VALUE;
            }
            

            m_runtimeData.CurrentLevelData.BaseScore = ENTRY_SCORE_VALUE;
            m_runtimeData.CurrentLevelData.ComboScore = ENTRY_SCORE_VALUE;
            m_runtimeData.CurrentLevelData.CristalFound = ENTRY_SCORE_VALUE;
            m_runtimeData.CurrentLevelData.ExtraScore = ENTRY_SCORE_VALUE;
            m_runtimeData.CurrentLevelData.Score = ENTRY_SCORE_VALUE;
            m_runtimeData.CurrentLevelData.StarCount = ENTRY_SCORE_VALUE;
            m_runtimeData.CurrentLevelData.TimeScore = ENTRY_SCORE_VALUE;
            m_runtimeData.CurrentLevelData.TotalScore = ENTRY_SCORE_VALUE;

            m_viewModel.ThisWindow.transform.localPosition = m_startPos;

            m_currentLevelData = m_runtimeData.CurrentLevelData;

            if (m_dataBaseHolder.LevelDataController.GetLevelModel( m_currentLevelData.LevelNumber).Type == BONUS_TYPE_LEVEL)
            {
                m_viewModel.LevelNumber.text = $"{m_levelBonusNameLocalization} {m_currentLevelData.LevelNumber + 1}";
            }
            else
            {
                m_viewModel.LevelNumber.text = $"{m_levelNameLocalization} {m_currentLevelData.LevelNumber + 1}";
            }
        }
        
        /// <summary>
        /// Entry point after a SetUp method; calls made while the window is already shown are
        /// ignored.
        /// </summary>
        public virtual void DisplayWindow()
        {
            if(m_isShow == true)
            {
                return;
            }
            
            m_isShow = true;
            
            m_firstTap = false;
            m_secondTap = false;
            
            // Only a win prepares offers, events, rewards and the leaderboard. ResetRuntimeData
            // clears the popup flags that the offer routines wait on.
            if (!m_isLoose)
            {
                ResetRuntimeData();
                SwitchCurrentStarObjects();
                ReinitializeLeaderboardContent();
                CheckForBagsEvent();
                CheckForFlowersEvent();
                SetupEventView();
                SetUpBattlePassRewards();
                SetUpTreasurePathRewards();
            }

            // Lets CheckExtraCloudOffers run once more for this display.
            m_hasCheckedCloudOffers = false;

            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                m_eventHolder.OnCloseStepTutorial();
            }
            
            // On the first level, the continue text and the OK button stay hidden until ShowCrown
            // finishes.
            if (m_currentLevelData.LevelNumber == FIST_LEVEL_NUMBER && false == m_viewModel.Lose)
            {
                m_viewModel.TtcText.gameObject.SetActive(false);
                m_viewModel.ButtonOk.gameObject.SetActive(false);
            }
            
            m_viewModel.ObjectPlayers.SetActive(true);

            Singleton<ApplicationContainer>.Instance.AudioController.StopMusic();
            
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_levelCardSound);

            // Leaderboard scrolling stays off until ShowCrown turns it back on.
            ActivateScroll(false);

            m_viewModel.ObjectPlayers.SetActive(false);
            
            // The window starts at zero scale for PlayWindowShowAnimation, and the OK button stays
            // locked until RunMainAnimationThread.
            m_viewModel.CommonWindowTransform.localScale = new Vector3(0f, 0f, 1f);
            
            SetOkButtonInteract(false);

            InitializeNamePlatesFontSize();

            PlayWindowShowAnimation();
        }

        /// <summary>
        /// On a win, the leaderboard stays hidden until PlayLeaderboardShowAnimation shows it. The
        /// 1 s scale-up then starts the main animation.
        /// </summary>
        private void PlayWindowShowAnimation()
        {
            if (!m_isLoose)
            {
                m_viewModel.LeaderBord.gameObject.SetActive(false);
            }

            var endSize = Vector3.one;
            // Loss windows on iPad end at 90% size.
            if (Singleton<ApplicationContainer>.Instance.IsIpad && m_isLoose)
            {
                endSize = Vector3.one * 0.9f;
            }

            m_viewModel.CommonWindowTransform
                .DOScale(endSize, 1f)
                .OnComplete(RunMainAnimationThread)
                .SetAutoKill()
                .Play();
        }

        /// <summary>
        /// Scales the leaderboard in from zero over 0.5 s, then calls the given action.
        /// </summary>
        protected void PlayLeaderboardShowAnimation(Action leaderboardShowedAction)
        {
            m_viewModel.LeaderBord.gameObject.transform.localScale = Vector3.zero;
            m_viewModel.LeaderBord.gameObject.SetActive(true);

            m_viewModel.LeaderBord.gameObject.transform.DOScale(Vector3.one, 0.5f).SetAutoKill()
                .OnComplete(() =>
                {
                    leaderboardShowedAction?.Invoke();
                });
        }
        
        /// <summary>
        /// Starts the offer stage once per display. With no offer, the crystal fly, the event
        /// upgrade, LeaderBordInit and a delayed fade of the continue text start together.
        /// Otherwise the offers are stored by type in the shared LevelCompleteCloudCoroutines and
        /// the first one starts; each routine starts the next through OnCloudCoroutineEnd.
        /// </summary>
        protected void CheckExtraCloudOffers()
        {
            if (m_hasCheckedCloudOffers == true)
            {
                return;
            }

            m_hasCheckedCloudOffers = true;
            
            var isStarOfferAvailable = IsExtraStarOfferAvailable();
            var isDoubleCrystalOfferAvailable = IsDoubleCrystalOfferAvailable();

            if (isStarOfferAvailable == false && isDoubleCrystalOfferAvailable == false)
            {
                m_viewModel.ThisWindow.StartCoroutine(PlayCrystalFlyToCounterAnimation());
                CheckForEventUpgrade();
                LeaderBordInit();
                m_viewModel.TtcGroup.DOFade(FADE_END_VALUE, FADE_DURATION).SetUpdate(true).SetAutoKill().SetDelay(0.3f);
                return;
            }

            // The continue text is hidden while popups are pending.
            m_viewModel.TtcGroup.DOFade(0f, FADE_DURATION).SetUpdate(true).SetAutoKill();
            
            m_viewModel.ThisWindow.StopCoroutine(StartExtraStarRoutine());
            m_viewModel.ThisWindow.StopCoroutine(StartDoubleCrystalRoutine());
            // Entries from an earlier display are cleared before the new ones are added.
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.LevelCompleteCloudCoroutines.Clear();
            
            if (isStarOfferAvailable == true)
            {
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.LevelCompleteCloudCoroutines.Add(LevelCompleteOfferCloudType.StarCloud ,StartExtraStarRoutine());
                // Session flag recording that a star offer cloud was shown.
                m_dataBaseHolder.SessionData.ISeeClaud = true;
            }
            
            if (isDoubleCrystalOfferAvailable == true)
            {
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.LevelCompleteCloudCoroutines.Add(LevelCompleteOfferCloudType.CrystalCloud ,StartDoubleCrystalRoutine());
            }
            var firstCorutine = Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.LevelCompleteCloudCoroutines.First();
            m_viewModel.ThisWindow.StartCoroutine(firstCorutine.Value);
        }

        /// <summary>
        /// Runs after an offer routine has removed its own entry. With nothing left it finishes the
        /// offer stage; otherwise it starts the entry that First() returns.
        /// </summary>
        private void OnCloudCoroutineEnd()
        {
            if (Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.LevelCompleteCloudCoroutines.Count <= 0)
            {
                CheckForEventUpgrade();
                LeaderBordInit();
                m_viewModel.TtcGroup.DOFade(FADE_END_VALUE, FADE_DURATION).SetUpdate(true).SetAutoKill();
                return;
            }
            var firstCorutine = Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.LevelCompleteCloudCoroutines.First();
            m_viewModel.ThisWindow.StartCoroutine(firstCorutine.Value);
        }

        /// <summary>
        /// Waits on IsExtraStarPopupClosed, which ResetRuntimeData clears and the popup sets. The
        /// star flies only when HasAcceptedExtraStar is true.
        /// </summary>
        private IEnumerator StartExtraStarRoutine()
        {
            m_eventHolder.OnShowExtraStarWindow();

            yield return new WaitUntil(() => 
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.IsExtraStarPopupClosed);
            
            if (Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.HasAcceptedExtraStar)
            {
                yield return new WaitForSeconds(m_viewModel.FlyingExtraStarDelay);
                PlayExtraStarAnimation();
                yield return new WaitForSeconds(m_viewModel.FlyingExtraStarDelay);
            }
            
            // The entry must be removed before OnCloudCoroutineEnd runs; otherwise First() would
            // return this routine again and the count would never reach zero.
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.LevelCompleteCloudCoroutines.Remove(LevelCompleteOfferCloudType.StarCloud);
            yield return new WaitForSeconds(m_viewModel.FlyingExtraStarDelay);
            OnCloudCoroutineEnd();
        }

        private void PlayExtraStarAnimation()
        {
            var endValue = GetCurrentExtraStar().transform.position;

            var startPos =  Vector3.zero;
            
            m_viewModel.StarFlyingObject.gameObject.SetActive(true);
            m_viewModel.StarFlyingObject.transform.position = startPos;

            m_viewModel.StarFlyingObject.DOMove(endValue, m_viewModel.FlyingExtraStarDuration, false)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    m_viewModel.StarFlyingObject.gameObject.SetActive(false);
                    EnableExtraStar();
                })
                .SetAutoKill()
                .Play();
        }

        /// <summary>
        /// Sets the multiplier and level type that the crystal popup reads: 1 for one-hit levels,
        /// the non-commercial config value for easy levels, and the commercial value for every
        /// other difficulty.
        /// </summary>
        private IEnumerator StartDoubleCrystalRoutine()
        {
            if(m_runtimeData.LevelModel.IsOneHitLevel == true)
            {
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.CurrentCrystalOfferMultiplier = 1f;
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.IsOneShot = true;
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.CloudOfferLevelType = CloudOfferLevelType.OneShot;
            }
            else if(m_runtimeData.LevelModel.CurrentLevelDifficulty == LevelDifficulty.Easy)
            {
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.CurrentCrystalOfferMultiplier = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.DoubleCrystalAdNonCommercialMultiplier;
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.IsOneShot = false;
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.CloudOfferLevelType = CloudOfferLevelType.NonCommercialLevel;
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.CurrentCrystalOfferMultiplier = Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.DoubleCrystalAdCommercialMultiplier;
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.IsOneShot = false;
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.CloudOfferLevelType = CloudOfferLevelType.CommercialLevel;
            }

            // The reward offered is found plus extra crystals.
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.CurrentCrystalReward = m_currentLevelData.CristalFound + m_currentLevelData.ExtraCristalFoud;
            
            m_eventHolder.OnShowExtraCrystalWindow();
            
            yield return new WaitUntil(() => 
                Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.IsExtraCrystalPopupClosed);

            // The entry is removed and the next stage started before the crystal animations, so
            // those animations play alongside the next offer or LeaderBordInit.
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.LevelCompleteCloudCoroutines.Remove(LevelCompleteOfferCloudType.CrystalCloud);
            OnCloudCoroutineEnd();
            if (Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.HasAcceptedDoubleCrystalOffer)
            {
                // The multiplier is sent through the application event first. Then the crystal
                // flies, the found label counts up, and the crystals fly to the counter, each step
                // waiting for the one before.
                Singleton<ApplicationContainer>.Instance.EventHolder.OnApplyMultipliedCrystalCloudReward(Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.CurrentCrystalOfferMultiplier);

                yield return PlayDoubleCrystalAnimation().Play().WaitForCompletion();
                yield return PlayCrystalTextDoubleAnimation().Play().WaitForCompletion();
                yield return PlayCrystalFlyToCounterAnimation();
            }
            else
            {
                yield return PlayCrystalFlyToCounterAnimation();
            }
        }

        /// <summary>
        /// Flies a crystal from the found label to the counter over 0.75 s, then counts the counter
        /// from the total minus this level's crystals up to the profile total. For example, a total
        /// of 120 with 15 won counts from 105 to 120.
        /// </summary>
        private IEnumerator PlayCrystalFlyToCounterAnimation()
        {
            // Crystals animation
            yield return FlyingCrystalSequence(m_viewModel.CristalFound.transform.position,
                                              m_viewModel.CrystalsCounter.transform.position,
                                              0.75f).WaitForCompletion();
            
            m_viewModel.CrystalCounterBlow.Play();

            yield return ScoreAnimation(m_viewModel.CrystalsCounter,
                                        m_currentCrystalCount - (m_currentLevelData.CristalFound + m_currentLevelData.ExtraCristalFoud),
                                        m_currentCrystalCount);
        }
        
        /// <summary>
        /// Counts the found label from its current text up to found plus extra crystals over half
        /// of FlyingDoubleCrystalDelay. Int32.Parse needs the label to hold a plain integer, which
        /// is the form SideThread and ScoreAnimation write.
        /// </summary>
        private Tween PlayCrystalTextDoubleAnimation()
        {
            int startCrystalsCount = System.Int32.Parse(m_viewModel.CristalFound.text);
            int endCrystalsCount = m_currentLevelData.CristalFound + m_currentLevelData.ExtraCristalFoud;

            return DOVirtual.Int(startCrystalsCount, endCrystalsCount, m_viewModel.FlyingDoubleCrystalDelay / 2,
                newValue => { m_viewModel.CristalFound.text = $"{newValue}"; }).SetAutoKill();
        }
        
        /// <summary>
        /// Returns the flying-crystal move without starting it; the caller plays it and waits for
        /// it to finish.
        /// </summary>
        private Tween PlayDoubleCrystalAnimation()
        {
            Vector3 endValue = m_viewModel.FlyingDoubleScoreEndRect.position;

            Vector3 startPos = m_viewModel.FlyingDoubleScoreStartRect.position;

            m_viewModel.CrystalFlyingObject.gameObject.SetActive(true);
            m_viewModel.CrystalFlyingObject.transform.position = startPos;
            m_viewModel.CrystalFlyingObject.Play();
            
            return m_viewModel.CrystalFlyingObject.transform.DOMove(endValue, m_viewModel.FlyingDoubleCrystalDelay, false)
                .SetEase(Ease.Linear)
                .OnComplete(() =>
                {
                    m_viewModel.CrystalFlyingObject.gameObject.SetActive(false);
                })
                .SetAutoKill();
        }

        /// <summary>
        /// Lights the star after the ones already earned. With m_totalStars at 3 there is no slot
        /// left and nothing changes; m_totalStars itself is not increased.
        /// </summary>
        private void EnableExtraStar()
        {
            switch (m_totalStars)
            {
                case 0:
                    m_viewModel.StarGlow1.Play();
                    m_viewModel.Starts[FIRST_STAR_INDEX].SetActive(true);
                    break;
                case 1:
                    m_viewModel.StarGlow2.Play();
                    m_viewModel.Starts[SECOND_STAR_INDEX].SetActive(true);
                    break;
                case 2:
                    m_viewModel.StarGlow3.Play();
                    m_viewModel.Starts[THIRD_STAR_INDEX].SetActive(true);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Target for the flying extra star. A value of 3 or more falls back to the third star, so
        /// the flight still has an end point.
        /// </summary>
        private GameObject GetCurrentExtraStar()
        {
            switch (m_totalStars)
            {
                case 0:
                    return m_viewModel.Starts[FIRST_STAR_INDEX];
                case 1:
                    return m_viewModel.Starts[SECOND_STAR_INDEX];
                case 2:
                    return m_viewModel.Starts[THIRD_STAR_INDEX];
                default:
                    return m_viewModel.Starts[THIRD_STAR_INDEX];
            }
        }

        /// <summary>
        /// Keeps m_tapClickEnabled in step with the button, so taps in the scroll area follow the
        /// same lock.
        /// </summary>
        protected void SetOkButtonInteract(bool isInteractable)
        {
            m_tapClickEnabled = isInteractable;
            m_viewModel.ButtonOk.interactable = isInteractable;
        }

        /// <summary>
        /// Squashes the scroll view vertically over 0.25 s of unscaled time, moves the scroll and
        /// places the player while it is flat, then restores it. It runs with m_secondTap set, so
        /// ScrollContent and SetPlayerOnPlace take their snap paths. For example, 10 bots and place
        /// 4 pass 10 - 4 - 1 + 3 = 8, which becomes 10 inside ScrollContent and sets the position
        /// to Lerp(start, 0, 10/11).
        /// </summary>
        private void FlipLeaderboard()
        {
            var sequence = DOTween.Sequence();
            sequence.SetUpdate(true);
            sequence.AppendCallback(() =>
            {
                m_viewModel.ScrollView.localScale = Vector3.one;
            });
            sequence.Append(m_viewModel.ScrollView.DOScale(new Vector3(1, 0, 1), LEADERBOARD_FLIP_DURATION));
            sequence.AppendCallback(() =>
            {
                m_viewModel.ThisWindow.StartCoroutine(ScrollContent(m_botsCount - m_playerPlace - 1 + 3));

                SetPlayerOnPlace();

                m_viewModel.ScrollView.localScale = new Vector3(1, 0, 1);
            });
            sequence.Append(m_viewModel.ScrollView.DOScale(Vector3.one, LEADERBOARD_FLIP_DURATION));
            sequence.SetAutoKill();
            sequence.Play();
        }

        /// <summary>
        /// Starts the post-level sequence first, then marks the session as returning from a level
        /// before the map loads and the panel switches.
        /// </summary>
        protected void ExitToMap()
        {
            ActivateLevelCompleteSequence();

            m_dataBaseHolder.SessionData.LoadFromLevel = true;
            
            m_eventHolder.OnExitToMap(false);
           
            m_eventHolder.OnLoadMap(m_currentChapterIndex, false);
            
            m_eventHolder.OnSwitchInGamePanelState(InGamePanelStateType.MapPanelState);
            
            m_eventHolder.OnGenerateLocalLeaderboard();
        }

        /// <summary>
        /// Chooses the first-enter sequence only when exactly one level has been completed and the
        /// crown flag is unset, then sets the flag so that sequence runs once. Every other exit
        /// gets the regular sequence.
        /// </summary>
        private void ActivateLevelCompleteSequence()
        {
            // HACK: THIS APPROACH WILL NOT WORK IF USER DELETES THE GAME AFTER TUTORIALS BUT BEFORE CROWN FIRST OPEN
            bool isFirstStart = m_dataBaseHolder.LevelDataController.GetLevelCountComplete() == 1;
            bool hasCrownShown = m_dataBaseHolder.GameState.HasKey(m_globalConst.CROWN_PROGRESS_BAR_SHOWN);

            if (isFirstStart && !hasCrownShown)
            {
                Singleton<ApplicationContainer>.Instance.InGameSequenceHub
                    .GetSequence<FirstEnterLevelCompleteSequenceHandler>().ActivateSequence();
                
                m_dataBaseHolder.GameState.SetState(m_globalConst.CROWN_PROGRESS_BAR_SHOWN, 1);
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.InGameSequenceHub
                    .GetSequence<LevelCompleteSequenceHandler>().ActivateSequence();
            }
        }
        
        /// <summary>
        /// Only cards created so far are included; the flying card, created later, gets its font
        /// size through SetLateTextFontSize.
        /// </summary>
        private void InitializeNamePlatesFontSize()
        {
            m_viewModel.LeaderboardTextSizeEqualizer.InitializeTextList(m_currentPlayersNameTextList);
        }
        
        #endregion
        
        #region WinPlayer

        /// <summary>
        /// Resets the score labels to the entry value and shows the crystal counter without this
        /// level's crystals, clamped at 0. For example, a total of 8 with 10 won shows 0.
        /// </summary>
        protected void SetEntryScoreDataValues()
        {
            m_viewModel.BaseScore.text = $"{ENTRY_SCORE_VALUE}";
            m_viewModel.ComboScore.text = $"{ENTRY_SCORE_VALUE}";
            m_viewModel.TimeScore.text = $"{ENTRY_SCORE_VALUE}";
            m_viewModel.ScoreSumm.text = $"{ENTRY_SCORE_VALUE}";
            m_viewModel.CristalFound.text = $"{ENTRY_SCORE_VALUE}";
            
            m_viewModel.CrystalsCounter.text = $"{Mathf.Clamp(m_currentCrystalCount - (m_currentLevelData.CristalFound + m_currentLevelData.ExtraCristalFoud), 0, Int32.MaxValue)}";
        }
        
        /// <summary>
        /// Answers OnGetCurrentCrystalWinCountEvent with found plus extra crystals.
        /// </summary>
        private int GetCurrentWinCrystals()
        {
            return m_currentLevelData.CristalFound + m_currentLevelData.ExtraCristalFoud;
        }

        /// <summary>
        /// Builds the bot row from the bot manager's precomputed scores and data. The player's
        /// zero-width slot goes just before the bot at index m_playerPlace - 1; if the place comes
        /// after every bot, no slot is created.
        /// </summary>
        private void InitBots()
        {
            var botsManager = m_dataBaseHolder.BotManager;
            
            m_playerPlace = botsManager.CurrentPlayerPlace;

            var scoreBots = botsManager.LevelCompleteBotsScore;
            m_botsCount = scoreBots.Count;

            m_botData.Clear();
            m_botData.AddRange(botsManager.LevelCompleteBotsData);

            m_viewModel.ObjectPlayers.SetActive(true);

            m_botTransforms = new List<Transform>();
            m_playersInRating = new List<PlayerInRating>();

            // Bot avatars are chosen by progress: the completed-level count, minus one when this
            // level had no stars before. For example, 12 completed gives 11 on a first clear and
            // 12 on a replay.
            int score = 0;
            if (m_runtimeData.CurrentLevelData.PrevStarCount > 0)
            {
                score = Mathf.Max(0, m_dataBaseHolder.LevelDataController.GetLevelCountComplete());
            }
            else
            {
                score = Mathf.Max(0, m_dataBaseHolder.LevelDataController.GetLevelCountComplete() - 1);
            }
            
            for (int i = 0; i < m_botsCount; i++)
            {
                if (i == m_playerPlace - 1)
                    CreatePlayerInRaiting(m_dataBaseHolder.AvatarContainer.GetAvatarByIndex(m_currentProfileAvatarIndex), m_currentProfileName, out m_placeholderRaiting, out m_placeholder,
                        m_viewModel.PlayersContent, Mathf.RoundToInt(m_score), m_playerPlace, false, 1f, new Vector2(0, m_portraitHeight), true);

                // Bot names are localization keys; a null name is looked up as an empty key.
                var currentName = LocalizationManager.GetTranslation(m_botData[i].name ?? "");
                CreatePlayerInRaiting(m_botData[i].GetCurrentAvatar(score),
                    currentName,
                    out var rating, out var rt, m_viewModel.PlayersContent, Mathf.RoundToInt(scoreBots[i]), i + 1, true, 1f, new Vector2(LEADERBOARD_AVATAR_WIDTH, m_portraitHeight),
                    false);
                    
                m_playersInRating.Add(rating);
                m_botTransforms.Add(rt);
            }
        }

        /// <summary>
        /// The offer routines wait on these flags, so they must be false before a new display;
        /// stale true values would end the waits at once.
        /// </summary>
        protected void ResetRuntimeData()
        {
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.HasAcceptedExtraStar = false;
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.IsExtraStarPopupClosed = false;
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.HasAcceptedDoubleCrystalOffer = false;
            Singleton<ApplicationContainer>.Instance.RunTimeDataHub.AfterLevelRunTimeData.IsExtraCrystalPopupClosed = false;
        }

        private void SetDoubleScore(ITimedGameEvent evt, bool hasUpgrade)
        {
            TriggerEventUpgradeAnimation(evt, hasUpgrade);
        }

        /// <summary>
        /// For an active Bags event: starts the timer, slides the label in, and shows the bag and
        /// the progress bar at the previous reward level and win streak, so CheckForEventUpgrade
        /// can animate the change from there.
        /// </summary>
        protected void CheckForBagsEvent()
        {
            var evt = Singleton<ApplicationContainer>.Instance.GameEventsHub?.FindActiveTimedEvent(GameEventType.Bags);

            if (evt == null)
            {
                return;
            }

            m_viewModel.EventTimerHolder.gameObject
                .AddComponentOnce<TimerView>()
                .Init(evt.SecondsLeft, TimerView.Format.Interval);

            AnimateEventLabel(m_viewModel.EventFirstItemHolder);

            m_bagEventController = new BagUpgradeController(m_viewModel.BagEventModel);
            m_commonEventProgressBarController = new CommonEventProgressController(m_viewModel.EventProgressBarModel);

            m_bagEventController.TriggerNewAnimation(
                BagPreviewAnimationType.Idle,
                evt.Progress.LastRewardsLevel);

            // The bar is set up as maxed when the last reward level equals the configured maximum.
            var isMaxLvl = evt.Progress.LastRewardsLevel == evt.Config.MaxRewardsLevel;

            m_commonEventProgressBarController.InitializeProgressBar(evt.Progress.LastWinStreakCount, isMaxLvl, evt.Config.LevelsCountToUpgrade);
        }

        /// <summary>
        /// Same setup as CheckForBagsEvent, for the Flowers event and the flower controller; both
        /// methods assign m_commonEventProgressBarController.
        /// </summary>
        protected void CheckForFlowersEvent()
        {
            var evt = Singleton<ApplicationContainer>.Instance.GameEventsHub?.FindActiveTimedEvent(GameEventType.Flowers);

            if (evt == null)
            {
                return;
            }

            m_viewModel.EventTimerHolder.gameObject
                .AddComponentOnce<TimerView>()
                .Init(evt.SecondsLeft, TimerView.Format.Interval);

            AnimateEventLabel(m_viewModel.EventFirstItemHolder);

            m_flowersEventController = new FlowerUpgradeController(m_viewModel.FlowersEventModel);
            m_commonEventProgressBarController = new CommonEventProgressController(m_viewModel.EventProgressBarModel);

            m_flowersEventController.TriggerNewAnimation(
                FlowerPreviewAnimationType.Idle,
                evt.Progress.LastRewardsLevel);

            var isMaxLvl = evt.Progress.LastRewardsLevel == evt.Config.MaxRewardsLevel;

            m_commonEventProgressBarController.InitializeProgressBar(evt.Progress.LastWinStreakCount, isMaxLvl, evt.Config.LevelsCountToUpgrade);
        }

        /// <summary>
        /// Recalculates the first active timed event with this level's star count, plays the
        /// increase animation if one applies, and otherwise checks for a decrease.
        /// </summary>
        protected void CheckForEventUpgrade()
        {
            var evt = Singleton<ApplicationContainer>.Instance.GameEventsHub?.FindFirstActiveTimedEvent();

            if (evt == null)
            {
                return;
            }

            evt.Recalculate(m_currentLevelData.StarCount);

            if (CheckIfEventUpgradeNeeded(evt))
            {
                return;
            }

            CheckForProgressDecrease(evt);
        }

        /// <summary>
        /// Returns true only when it starts an increase animation. It returns false at or above the
        /// maximum reward level, or when neither the reward level nor the win streak has grown. For
        /// Bags and Flowers a particle flies to the event cell, the bar fills, and then the preview
        /// plays Update on a level-up or Bounce otherwise.
        /// </summary>
        private bool CheckIfEventUpgradeNeeded(ITimedGameEvent evt)
        {
            int lastLevel = evt.Progress.LastRewardsLevel;
            int currentLevel = evt.Progress.RewardsLevel;
            int timesWon = evt.Progress.WinStreakCount;

            bool hasUpgrade = currentLevel > lastLevel;
            bool betterProgress = timesWon > evt.Progress.LastWinStreakCount;
            bool isMaxLevel = lastLevel >= evt.Config.MaxRewardsLevel;

            if (isMaxLevel)
            {
                return false;
            }

            if (betterProgress == false && hasUpgrade == false)
            {
                return false;
            }

            if (evt.Info.Type == GameEventType.Bags || evt.Info.Type == GameEventType.Flowers)
            {
                PlayEventUpgradeParticle(() =>
                {
                    PlayEventProgressIncreaseAnimation(evt, () =>
                    {
                        SetDoubleScore(evt, hasUpgrade);
                    });
                });
            }
            else
            {
                // Other event types have no preview controller, and TriggerEventUpgradeAnimation
                // has no case for them.
                SetDoubleScore(evt, hasUpgrade);
            }

            return true;
        }

        /// <summary>
        /// Animates lost progress. Nothing runs when the reward level is unchanged and above 0, or
        /// when the last level and the last streak were both 0.
        /// </summary>
        private void CheckForProgressDecrease(ITimedGameEvent evt)
        {
            // Only Bags and Flowers have a progress bar controller to animate.
            if (evt.Info.Type != GameEventType.Bags && evt.Info.Type != GameEventType.Flowers)
            {
                return;
            }

            // gather all relevant data
            int lastLevel = evt.Progress.LastRewardsLevel;
            int currentLevel = evt.Progress.RewardsLevel;

            int lastProgress = evt.Progress.LastWinStreakCount;
            int currentProgress = evt.Progress.WinStreakCount;
        
            if (currentLevel == lastLevel && currentLevel != 0)
            {
                return;
            }
        
            if (lastLevel == 0 && lastProgress == 0)
            {
                return;
            }

            // Example trace: last level 2 with streak 0, current level 1 with streak 0. The bar
            // starts at 2 and drains to 0, then the preview plays Update at the new level.
            if (lastProgress == 0)
            {
                // decrease to the very base
                
                // declare usage of starting higher (2 being the maximum progress lost at once)
                m_commonEventProgressBarController.InitializeProgressBar
                (
                    currentProgress + 2,
                    false,
                    evt.Config.LevelsCountToUpgrade
                );
                
                PlayEventProgressDecreaseAnimation(evt, currentProgress, () =>
                {
                    TriggerEventUpgradeAnimation(evt, true);
                });
                return;
            }
            
            // With one step of progress at a non-zero level, the bar first drains to 0, then
            // restarts at the current streak plus one and drains to the current streak before
            // Update plays.
            if (lastProgress == 1 && lastLevel != 0)
            {
                // declare first start at 0 to cover animation for upgraded chest level
                PlayEventProgressDecreaseAnimation(evt, lastProgress - 1, () =>
                {
                    m_commonEventProgressBarController.InitializeProgressBar
                    (
                        currentProgress + 1,
                        false,
                        evt.Config.LevelsCountToUpgrade
                    );

                    PlayEventProgressDecreaseAnimation(evt, currentProgress, () =>
                    {
                        TriggerEventUpgradeAnimation(evt, true);
                    });
                });
                
                return;
            }
        
            // declare usage of starting higher (1 new progress lost)
            m_commonEventProgressBarController.InitializeProgressBar
            (
                currentProgress + 1,
                false,
                evt.Config.LevelsCountToUpgrade
            );
            
            // Every other case starts the bar one above the current streak, drains it to the
            // streak, and plays Bounce.
            PlayEventProgressDecreaseAnimation(evt, currentProgress, () =>
            {
                TriggerEventUpgradeAnimation(evt, false);
            });
        }

        /// <summary>
        /// The path is one cubic Bézier segment starting at the stars holder: the event cell is the
        /// destination and the other two points shape the curve. It runs for 0.8 s of unscaled
        /// time, and the object is shown after the tween starts.
        /// </summary>
        private void PlayEventUpgradeParticle(Action onCompleteAction)
        {
            Vector3[] path = {
                m_viewModel.EventFirstCellRect.position,
                m_viewModel.StarsHolder.transform.position,
                new Vector3(0, 0.1f, 0)
            };

            Vector3 endPos = m_viewModel.StarsHolder.transform.position;
            m_viewModel.StarFlyingObject.transform.position = endPos;

            var pathTween = m_viewModel.StarFlyingObject.transform.DOPath(path, 0.8f, PathType.CubicBezier)
                .SetEase(Ease.Linear)
                .SetUpdate(true)
                .OnComplete(() =>
                {
                    onCompleteAction?.Invoke();
                })
                .SetAutoKill();
    
            pathTween.Play();
            m_viewModel.StarFlyingObject.gameObject.SetActive(true);
        }

        /// <summary>
        /// Fills the bar to the new streak. When the streak is not positive, it fills to the
        /// previous streak plus one and then sets LastWinStreakCount back to WinStreakCount; for
        /// example, last 2 and current 0 fills to 3.
        /// </summary>
        private void PlayEventProgressIncreaseAnimation(ITimedGameEvent evt, Action onProgressBarChangedAction)
        {
            m_viewModel.StarFlyingObject.gameObject.SetActive(false);

            if (evt.Progress.WinStreakCount > 0)
            {
                m_commonEventProgressBarController.TriggerProgressBarFill(evt.Progress.WinStreakCount, evt.Config.LevelsCountToUpgrade, onProgressBarChangedAction);
            }
            else
            {
                evt.Progress.LastWinStreakCount += 1;
                m_commonEventProgressBarController.TriggerProgressBarFill(evt.Progress.LastWinStreakCount, evt.Config.LevelsCountToUpgrade, onProgressBarChangedAction);
                evt.Progress.LastWinStreakCount = evt.Progress.WinStreakCount;
            }
        }

        /// <summary>
        /// Moves the bar to currentValue; the callback runs when the fill ends.
        /// </summary>
        private void PlayEventProgressDecreaseAnimation(ITimedGameEvent evt, int currentValue, Action onProgressBarChangedAction)
        {
            m_commonEventProgressBarController.TriggerProgressBarFill(currentValue, evt.Config.LevelsCountToUpgrade, onProgressBarChangedAction);
        }
        
        
        /// <summary>
        /// Plays Update on a level-up and Bounce otherwise, at the new reward level; other event
        /// types do nothing.
        /// </summary>
        private void TriggerEventUpgradeAnimation(ITimedGameEvent evt, bool hasUpgrade)
        {
            switch (evt.Info.Type)
            {
                case GameEventType.Flowers:
                    m_flowersEventController.TriggerNewAnimation(
                        hasUpgrade
                            ? FlowerPreviewAnimationType.Update
                            : FlowerPreviewAnimationType.Bounce,
                        evt.Progress.RewardsLevel);
                    break;
                case GameEventType.Bags:
                    m_bagEventController.TriggerNewAnimation(
                        hasUpgrade
                            ? BagPreviewAnimationType.Update
                            : BagPreviewAnimationType.Bounce,
                        evt.Progress.RewardsLevel);
                    break;
            }
        }

        /// <summary>
        /// Moves the label up by its own height, then after EvenLabelStartDelay slides it back and
        /// punches its scale with a vibrato of 4.
        /// </summary>
        private void AnimateEventLabel(RectTransform rt)
        {
            var endPos = rt.localPosition;

            rt.localPosition = new Vector3(
                endPos.x,
                endPos.y + rt.sizeDelta.y,
                endPos.z);

            var sequence = DOTween.Sequence();
            sequence.SetEase(Ease.OutQuint);
            sequence.AppendInterval(m_viewModel.EvenLabelStartDelay);
            sequence.Append(rt.DOLocalMove(endPos, m_viewModel.EvenLabelShowDuration));
            sequence.Append(rt.DOPunchScale(m_viewModel.EventLabelPunchForce, m_viewModel.EventLabelPunchDuration, 4));
            sequence.SetAutoKill();
            sequence.Play();
        }

        /// <summary>
        /// Shows the event label when Flowers or Bags is active and, on iPad, shifts the main
        /// content by EVENT_CONTENT_OFFSET. With no event the label is hidden and the content
        /// position is left unchanged.
        /// </summary>
        protected void SetupEventView()
        {
            if (m_isFlowersEventActive || m_isBagsEventActive)
            {
                m_viewModel.EventLabelHolder.SetActive(true);
            }
            else
            {
                m_viewModel.EventLabelHolder.SetActive(false);
                return;
            }

            m_viewModel.MainContentRect.localPosition = Singleton<ApplicationContainer>.Instance.IsIpad
                ? this.EVENT_CONTENT_OFFSET
                : Vector3.zero;
        }
        
        /// <summary>
        /// Restores the scroll view to full scale and destroys a flying card left over from an
        /// earlier display.
        /// </summary>
        protected void ReinitializeLeaderboardContent()
        {
            m_viewModel.ScrollView.localScale= Vector3.one;

            if (m_flyingPlayer != null)
            {
                UnityEngine.Object.Destroy(m_flyingPlayer.gameObject);
            }
        }

        /// <summary>
        /// Hook called when the offer stage ends; the base version does nothing.
        /// </summary>
        protected virtual void LeaderBordInit()
        {
            
        }

        /// <summary>
        /// Called by DisplayWindow on a win, before the leaderboard content is reset.
        /// </summary>
        protected abstract void SwitchCurrentStarObjects();

        /// <summary>
        /// Both offer checks are made once per display, by CheckExtraCloudOffers.
        /// </summary>
        protected abstract bool IsExtraStarOfferAvailable();

        protected abstract bool IsDoubleCrystalOfferAvailable();

        /// <summary>
        /// Called by DisplayWindow on a win, before the treasure path rewards are set up.
        /// </summary>
        protected abstract void SetUpBattlePassRewards();

        /// <summary>
        /// The null checks allow a missing Starts list or empty slots in it.
        /// </summary>
        protected void HideStars()
        {
            if (m_viewModel.Starts != null)
            {
                foreach (var star in m_viewModel.Starts)
                {
                    if (star != null)
                    {
                        star.SetActive(false);
                    }
                }
            }
        }

        /// <summary>
        /// Runs when the window has finished scaling in. Taps are enabled so the first tap can
        /// skip, and on a win MainThread starts with CheckExtraCloudOffers as its finish action.
        /// </summary>
        protected void RunMainAnimationThread()
        {
            SetOkButtonInteract(true);
            
            if(!m_isLoose)
            {
                m_thread = m_viewModel.ThisWindow.StartCoroutine(MainThread(m_currentLevelData.BaseScore,
                m_currentLevelData.ComboScore,
                m_currentLevelData.TimeScore,
                m_currentLevelData.Score,
                m_currentLevelData.CristalFound,
                m_currentLevelData.IsDouble,
                m_currentLevelData.IsHighScore,
                () =>
                {
                    CheckExtraCloudOffers();
                }));
            }
        }
        
        /// <summary>
        /// Starts the climb when the player places at or before the last bot; the flying card
        /// starts above the appended card and moves left. For example, with 10 bots and place 4,
        /// endScrollPosition is 5, the scroll gets 6 (8 ticks, 1.2 s), and the card then moves for
        /// 5 × 0.15 = 0.75 s to above bot index 3 before SetPlayerOnPlace settles it.
        /// </summary>
        protected void PlayerPortraitMove()
        {
            if (m_playerPlace <= m_botsCount)
            {
                // Hides the appended card while the flying copy stands in for it.
                m_lastPlaceholderRaiting.Initialize(false);

                CreatePlayerInRaiting(m_dataBaseHolder.AvatarContainer.GetAvatarByIndex(m_currentProfileAvatarIndex), m_currentProfileName, out m_flyingPlayerRating, out m_flyingPlayer,
                    m_viewModel.PlayersContent.parent.parent, Mathf.RoundToInt(m_score), m_botsCount + 1, true, 1.1f, new Vector2(LEADERBOARD_AVATAR_WIDTH, m_portraitHeight), false,
                    true);

                m_flyingPlayer.position = new Vector3(m_lastPlaceholder.position.x,
                    m_lastPlaceholder.position.y + PLAYER_FLY_HEIGHT_OFFSET, m_lastPlaceholder.position.z);
                m_animator= m_flyingPlayer.GetComponent<Animator>();

                m_viewModel.LeaderboardTextSizeEqualizer.SetLateTextFontSize(m_flyingPlayerRating.CurrentNameText);
                
                // The lifted card gets a fixed, taller size.
                m_flyingPlayer.sizeDelta = new Vector2(LEADERBOARD_AVATAR_WIDTH, 268f);
                
                m_animator.Play(CARD_MOVE_UP_ANIMATION);
                
                // ScrollPlayer relabels places as the card passes bots, while ScrollContent moves
                // the row.
                m_viewModel.ThisWindow.StartCoroutine(ScrollPlayer());

                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_levelCardStandUpSound);

                int endScrollPosition = m_botsCount - m_playerPlace - 1;

                m_viewModel.ThisWindow.StartCoroutine(ScrollContent(endScrollPosition + 1, () =>
                {
                    Vector3 endPosition = new Vector3(m_playersInRating[m_playerPlace - 1].transform.position.x,
                        m_playersInRating[m_playerPlace - 1].transform.position.y + PLAYER_FLY_HEIGHT_OFFSET, m_playersInRating[m_playerPlace - 1].transform.position.z);
                    m_endPosition = endPosition;

                    m_viewModel.ThisWindow.StartCoroutine(MovePlayer(endPosition, endScrollPosition * TICK_DURATION, false, false,
                        () =>
                        {
                            SetPlayerOnPlace();
                        }));
                }));
            }
            else
            {
                // When the player places after every bot there is no climb, and the crown step
                // runs with the short delay.
                m_viewModel.ThisWindow.StartCoroutine(ShowCrown(SECOND_TAP_CROWN_DELAY));

                SetOkButtonInteract(true);
                ActivateScroll(true);
            }
        }

        private void ActivateScroll(bool isActive)
        {
            if (m_viewModel.LeaderBord != null)
            {
                m_viewModel.LeaderBord.horizontal = isActive;
            }
        }

        /// <summary>
        /// Finishes the climb. Without a second tap it plays the landing, labels the flying card
        /// with the player's place, relabels the bot at that place, shrinks the appended card and
        /// widens the slot over 0.45 s, then moves the card to m_endPosition and shows the crown.
        /// With a second tap it snaps the sizes, rebuilds the layout and shows the crown at once.
        /// </summary>
        private void SetPlayerOnPlace()
        {
            if (false == m_secondTap)
            {
                m_animator.StopPlayback();
                m_animator.Play(CARD_MOVE_DOWN_ANIMATION);
                
                if (m_playerPlace < LAST_LIMITED_PLACE_INDEX)
                {
                    // When the place is one past the end of the bot list there is no bot at that
                    // index, so the last bot is relabeled instead.
                    if (m_playersInRating.Count == m_playerPlace - 1)
                    {
                        m_flyingPlayerRating.SetPlace(m_playerPlace);
                        m_playersInRating[m_playerPlace - 2].SetPlace(m_playerPlace + 2);
                    }
                    else
                    {
                        m_flyingPlayerRating.SetPlace(m_playerPlace);
                        m_playersInRating[m_playerPlace - 1].SetPlace(m_playerPlace + 1);
                    }
                }

                m_viewModel.ThisWindow.StartCoroutine(ResizePortrait(m_lastPlaceholder, new Vector2(0.1f, m_portraitHeight), 0.45f));

                m_viewModel.ThisWindow.StartCoroutine(ResizePortrait(m_placeholder, new Vector2(m_portraitWidth, m_portraitHeight), 0.45f));

                m_viewModel.ThisWindow.StartCoroutine(MovePlayer(m_endPosition, 0.25f, false, true, () =>
                {
                    m_viewModel.ThisWindow.StartCoroutine(ShowCrown(FIRST_TAP_CROWN_DELAY));
                }));
            }
            else
            {
                if (m_animator != null)
                {
                    m_animator.StopPlayback();
                    m_animator.Play(CARD_MOVE_DOWN_ANIMATION);
                }

                if (m_playerPlace < LAST_LIMITED_PLACE_INDEX)
                {
                    if (m_playersInRating.Count == m_playerPlace - 1)
                    {
                        m_playersInRating[m_playerPlace - 2].SetPlace(m_playerPlace + 2);
                    }
                    else
                    {
                        m_playersInRating[m_playerPlace - 1].SetPlace(m_playerPlace + 1);
                    }

                    if (m_playerPlace < LAST_LIMITED_PLACE_INDEX)
                    {
                        if (m_lastPlaceholder != null)
                        {
                            m_lastPlaceholder.sizeDelta = new Vector2(0.1f, m_portraitHeight);
                        }
                        
                        if (m_placeholder != null)
                        {
                            m_placeholder.sizeDelta = new Vector2(LEADERBOARD_AVATAR_WIDTH, m_portraitHeight);
                        }
                    }
                }

                if (m_score > 0)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_viewModel.PlayersContent);
                }

                m_viewModel.ThisWindow.StartCoroutine(ShowCrown(SECOND_TAP_CROWN_DELAY));
            }

            m_viewModel.TtcText.text = m_tapToContinueLocalization;
        }
        
        /// <summary>
        /// Shared ending of the climb: it snaps the scroll, places the crown, replaces the flying
        /// card with the slot, and renumbers every bot. After a one-second lock it sets m_secondTap
        /// so the next tap exits. The closing StopAllCoroutines ends every coroutine still running
        /// on the window.
        /// </summary>
        private IEnumerator ShowCrown(float waitTime)
        {
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_levelCardLandingSound);
            
            yield return new WaitForSeconds(waitTime);
            
            if (m_playerPlace < LAST_LIMITED_PLACE_INDEX)
            {
                m_viewModel.ThisWindow.StartCoroutine(NormalizeScroll());
            }

            if (m_flyingPlayer != null && true == m_secondTap)
            {
                UnityEngine.Object.Destroy(m_flyingPlayer.gameObject);
            }
            
            // Place 1 crowns the player's slot; place 2 crowns the bot at index 0, the leader. Any
            // other place removes the crown from that bot.
            if (m_playerPlace == FIRST_PLACE_INDEX)
            {
                m_placeholderRaiting.SetCrown(true);
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_garlanApearSound);
            }
            else if(m_playerPlace == SECOND_PLACE_INDEX)
            {
                m_playersInRating[0].SetCrown(true);
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_garlanApearSound);
            } else
            {
                m_playersInRating[0].SetCrown(false);
            }

            if (m_playerPlace < LAST_LIMITED_PLACE_INDEX)
            {
                m_placeholderRaiting.Initialize(true);
                if (m_lastPlaceholder != null && m_lastPlaceholder.gameObject != null)
                {
                    UnityEngine.Object.Destroy(m_lastPlaceholder.gameObject);
                }
            }

            if (m_flyingPlayer != null && m_flyingPlayer.gameObject != null)
            {
                UnityEngine.Object.Destroy(m_flyingPlayer.gameObject);
            }

            SetOkButtonInteract(true);
            
            ActivateScroll(true);
            bool wasSet = false;

            // Bots before the player's index keep place i + 1, and the rest shift to i + 2. For
            // example, place 3 gives bot indices 0 and 1 places 1 and 2, and indices 2 onward
            // places 4, 5 and so on.
            if (m_playersInRating != null)
            {
                for (int i = 0; i < m_playersInRating.Count; i++)
                {
                    if (i == m_playerPlace - 1)
                    {
                        m_playersInRating[i].SetPlace(i + 2);
                        wasSet = true;
                    }
                    else
                    {
                        if (wasSet)
                        {
                            m_playersInRating[i].SetPlace(i + 2);
                        }
                        else
                        {
                            m_playersInRating[i].SetPlace(i + 1);
                        }
                    }
                }
            }

            if (m_playerPlace < LAST_LIMITED_PLACE_INDEX)
            {
                m_placeholderRaiting.SetPlace(m_playerPlace);
            }

            // Taps stay locked for one second before the final stage is allowed.
            SetOkButtonInteract(false);
            
            yield return new WaitForSeconds(1f);
            m_secondTap = true;
            
            SetOkButtonInteract(true);
            m_viewModel.TtcText.text = m_tapToContinueLocalization;
            m_viewModel.TtcText.gameObject.SetActive(true);
            m_viewModel.ButtonOk.gameObject.SetActive(true);
            
            // On level 0, the level-complete tutorial starts when its state is missing or 0.
            if (m_currentLevelData.LevelNumber == 0 && m_isFirstLevelTutorialIncomplete)
            {
                m_eventHolder.TutorialTriggered(TutorialTriggerType.Start, m_globalConst.TUTORIAL_KEY_LEVEL_COMPLETE, 0);
            }
            
            m_viewModel.ThisWindow.StopAllCoroutines();
        }

        /// <summary>
        /// Instantiates a card under parent and sizes it to the avatar width by the content height.
        /// Without isRead, that size becomes m_portraitWidth and m_portraitHeight and the sizeDelta
        /// argument is not used; with isRead, the argument is applied. A player slot then gets
        /// width 0.
        /// </summary>
        private void CreatePlayerInRaiting(Sprite sprite, string name, out PlayerInRating playerInRating, out RectTransform player, Transform parent, int score,
            int place, bool isActive, float scale, Vector2 sizeDelta, bool isPlayer, bool isRead = false)
        {
            playerInRating = UnityEngine.Object.Instantiate(m_viewModel.PlayerObject, parent).GetComponent<PlayerInRating>();
            player = playerInRating.GetComponent<RectTransform>();
            
            playerInRating.Initialize(sprite, name, score, place, isActive, isPlayer);
            
            m_currentPlayersNameTextList.Add(playerInRating.CurrentNameText);

            playerInRating.transform.localScale = Vector3.one * scale;

            player.sizeDelta = new Vector2(LEADERBOARD_AVATAR_WIDTH, m_viewModel.PlayersContent.rect.height);

            if (isRead)
            {
                player.sizeDelta = sizeDelta;
            }
            else
            {
                m_portraitWidth = player.sizeDelta.x;
                m_portraitHeight = player.sizeDelta.y;
            }

            if (isPlayer)
            {
                player.sizeDelta = new Vector2(0, player.sizeDelta.y);
            }
        }

        /// <summary>
        /// Solves n(n+1)/2 = t for n, mapping 0..1 onto 0..1 with a falling slope: 0 gives 0, 0.5
        /// gives about 0.618, and 1 gives 1, so motion starts fast and slows down.
        /// </summary>
        private float CalculateSlowDown(float t)
        {
            return (Mathf.Sqrt(1 + 8 * t) - 1) / 2;
        }

        /// <summary>
        /// Bonus crystals above the base reward for the level's difficulty; Easy and any other
        /// unlisted difficulty give 0. For example, a base of 5 and a hard reward of 8 give 3.
        /// </summary>
        private int ApplyDifficultyReward()
        {
            int rewardBonus = 0;
            
            switch (m_runtimeData.LevelModel.CurrentLevelDifficulty)
            {
                case LevelDifficulty.Easy:
                    rewardBonus = 0;
                    break;

                case LevelDifficulty.Hard:
                    rewardBonus = m_hardLevelCrystalReward - m_baseCrystalReward;
                    break;

                case LevelDifficulty.VeryHard:
                    rewardBonus = m_veryHardCrystalReward - m_baseCrystalReward;
                    break;
            }

            return rewardBonus;
        }

        /// <summary>
        /// Turns off the components of the three double labels; the first tap does this before it
        /// restarts the count-ups.
        /// </summary>
        protected void DisableDoubleLableAnimation()
        {
            m_viewModel.BaseDouble.enabled = false;
            m_viewModel.ComboDouble.enabled = false;
            m_viewModel.TimeDouble.enabled = false;
        }

        /// <summary>
        /// When the level-complete tutorial activates, copies the player's slot onto the window
        /// root at the same world position, with z set to 0 and no crown, and hands the copy to the
        /// tutorial highlight.
        /// </summary>
        private void SwitchTutorialObjects(string name, int index, bool isActive)
        {
            if (true == m_viewModel.Lose)
            {
                return;
            }
            
            if (name == m_globalConst.TUTORIAL_KEY_LEVEL_COMPLETE)
            {
                if (isActive)
                {
                    m_highlightPlaceholder = UnityEngine.Object.Instantiate(m_placeholderRaiting.gameObject, m_placeholderRaiting.transform.position, Quaternion.identity, m_viewModel.ThisWindow.transform);
                    var rect = m_highlightPlaceholder.GetComponent<RectTransform>();
                    rect.sizeDelta = m_placeholderRaiting.GetComponent<RectTransform>().sizeDelta;
                    var pos = rect.anchoredPosition3D;
                    pos = new Vector3(pos.x, pos.y, 0);
                    rect.anchoredPosition3D = pos;

                    m_highlightPlaceholder.GetComponent<PlayerInRating>().SetCrown(false);

                    m_eventHolder.TutorialHighliteObjectsUI(new List<Transform> { m_highlightPlaceholder.transform });
                }
            }
        }

        /// <summary>
        /// Removes the tutorial highlight copy, if one exists.
        /// </summary>
        private void OnTutorialComplete()
        {
            if (m_highlightPlaceholder != null)
            {
                UnityEngine.Object.Destroy(m_highlightPlaceholder);
            }
        }
        #endregion
        
        #region Thread



        /// <summary>
        /// Scrolls the row toward normalized position 0 for movePositionsNum + 2 ticks. The lerp
        /// divides by the duration of the whole row, (m_botsCount + 1) × TICK_DURATION, so each
        /// tick covers one position's share; 10 bots give 1.65 s for the full row. With m_secondTap
        /// set, it jumps movePositionsNum / (m_botsCount + 1) of the way and stops.
        /// </summary>
        private IEnumerator ScrollContent(int movePositionsNum, Action onFinish = null)
        {
            float startTime = Time.time;
            float startPosition = m_viewModel.LeaderBord.horizontalNormalizedPosition;
            isLeaderboardScrolling = true;

            // acceleration at beginning
            movePositionsNum += POSITION_CHANGE_PER_ITERATION;
            while (Time.time < startTime + movePositionsNum * TICK_DURATION)
            {
                if (m_secondTap == false)
                {
                    m_viewModel.LeaderBord.horizontalNormalizedPosition =
                        Mathf.Lerp(startPosition, 0, (Time.time - startTime) / ((m_botsCount + 1) * TICK_DURATION));

                    yield return null;
                }
                else
                {
                    m_viewModel.LeaderBord.horizontalNormalizedPosition =
                        Mathf.Lerp(startPosition, 0, ((float)movePositionsNum / (m_botsCount + 1)));

                    break;
                }
            }

            isLeaderboardScrolling = false;
            onFinish?.Invoke();
        }

        /// <summary>
        /// Walks the bots from the last index down. Each time the flying card's x passes left of
        /// the current bot, the card takes that bot's place, the bot moves down one place, the card
        /// plays MoveBack and a click sounds. It ends on a second tap, when the card is gone, or
        /// after the first bot has been passed.
        /// </summary>
        private IEnumerator ScrollPlayer()
        {
            int currentTarget = m_botsCount - 1;

            while (currentTarget >= 0)
            {
                if (m_secondTap || m_flyingPlayer == null)
                {
                    break;
                }

                if (m_flyingPlayer.position.x < m_botTransforms[currentTarget].position.x)
                {
                    m_flyingPlayerRating.SetPlace(currentTarget + 1);
                    m_playersInRating[currentTarget].SetPlace(currentTarget + 2);
                    currentTarget--;

                    m_animator.Play(CARD_MOVE_BACK_ANIMATION);
                    
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(m_cardClickSound);
                }

                yield return null;
            }
        }

        /// <summary>
        /// Snaps the scroll to a whole number of card widths, where viewFrac is one card's share of
        /// the content width. For example, cards 218 wide in content 2180 wide give 0.1, so 0.37
        /// goes to 0.3 below place 12 and to 0.4 otherwise. The lerp factor grows by 0.01 per frame
        /// and reaches 1 after 100 frames, at which point Lerp returns the target exactly and the
        /// loop ends.
        /// </summary>
        private IEnumerator NormalizeScroll()
        {
            float plcX = m_portraitWidth;
            float plX = m_viewModel.PlayersContent.sizeDelta.x;
            float viewFrac = plcX / plX;
            float endposition = 0;

            if (m_playerPlace < LAST_LIMITED_PLACE_INDEX)
            {
                endposition = Mathf.Floor(m_viewModel.LeaderBord.horizontalNormalizedPosition / viewFrac) * viewFrac;
            }
            else
            {
                endposition = Mathf.Ceil(m_viewModel.LeaderBord.horizontalNormalizedPosition / viewFrac) * viewFrac;
            }

            float coef = 0.01f;

            while (m_viewModel.LeaderBord.horizontalNormalizedPosition != endposition)
            {
                m_viewModel.LeaderBord.horizontalNormalizedPosition = Mathf.Lerp(m_viewModel.LeaderBord.horizontalNormalizedPosition, endposition, coef);
                coef += 0.01f;
                yield return null;
            }
        }

        /// <summary>
        /// Lerps a card's size over resizeTime seconds, rebuilding the row layout each frame so the
        /// neighbouring cards follow, and sets the exact end size when the time is up.
        /// </summary>
        private IEnumerator ResizePortrait(RectTransform rect, Vector2 endSize, float resizeTime)
        {
            float startTime = Time.time;
            Vector2 startSize = rect.sizeDelta;

            while (Time.time <= startTime + resizeTime)
            {
                rect.sizeDelta = Vector2.Lerp(startSize, endSize, (Time.time - startTime) / resizeTime);

                if(m_score > 0)
                {
                    LayoutRebuilder.ForceRebuildLayoutImmediate(m_viewModel.PlayersContent);
                }
                yield return null;
            }

            rect.sizeDelta = endSize;
            if(m_score > 0)
            {
                LayoutRebuilder.ForceRebuildLayoutImmediate(m_viewModel.PlayersContent);
            }
        }

        /// <summary>
        /// Moves the flying card linearly, or with CalculateSlowDown when isSlowDown is set; a
        /// second tap snaps it to endPosition. With isAnimated the card plays MoveDown, and the
        /// finish action waits 0.5 s.
        /// </summary>
        private IEnumerator MovePlayer(Vector3 endPosition, float moveTime, bool isSlowDown, bool isAnimated = false, Action onFinish = null)
        {
            if (false == m_secondTap)
            {
                float startTime = Time.time;
                Vector3 startPosition = m_flyingPlayer.position;

                while (Time.time < startTime + moveTime)
                {
                    if (false == m_secondTap)
                    {
                        if (isSlowDown)
                        {
                            m_flyingPlayer.transform.position = Vector3.Lerp(startPosition, endPosition,
                                CalculateSlowDown((Time.time - startTime) / moveTime));
                        }
                        else
                        {
                            m_flyingPlayer.transform.position = Vector3.Lerp(startPosition, endPosition,
                                (Time.time - startTime) / moveTime);
                        }
                    }
                    else
                    {
                        m_flyingPlayer.transform.position = endPosition;
                        break;
                    }

                    yield return null;
                }
            }
            else
            {
                m_flyingPlayer.transform.position = endPosition;
            }

            if (isAnimated)
            {
                m_animator.StopPlayback();
                m_animator.Play(CARD_MOVE_DOWN_ANIMATION);
                yield return new WaitForSeconds(WAIT_TIME_AFTER_FLY_ANIM);
            }

            if (onFinish != null)
            {
                onFinish();
            }
        }

        /// <summary>
        /// Counts the found label from CristalFound up to crystalCount, so only the part above
        /// CristalFound is animated. After the first tap it writes crystalCount at once.
        /// </summary>
        protected IEnumerator SideThread(float crystalCount)
        {
            m_viewModel.CrystalFoundBlow.Play();

            if(m_firstTap == false)
            {
                m_viewModel.CrystalFoundBlow.Play();
                yield return ScoreAnimation(m_viewModel.CristalFound, m_currentLevelData.CristalFound,
                    crystalCount);
            }
            else
            {
                m_viewModel.CristalFound.text = $"{crystalCount}";
            }
        }

        /// <summary>
        /// Stores the treasure path points won, for the animation; the count stays 0 when the event
        /// is inactive or the points are not positive.
        /// </summary>
        protected void SetUpTreasurePathRewards()
        {
            m_currentTempTreasurePathRewardCount = 0;

            var pathEvent = Singleton<ApplicationContainer>.Instance
                         .GameEventsHub?.FindActiveTimedEvent(GameEventType.TreasurePath) as GameEventTreasurePath;

            if (pathEvent == null)
            {
                return;
            }

            if (pathEvent.Progress.AnimationLastWonPoints <= 0)
            {
                return;
            }

            m_currentTempTreasurePathRewardCount = pathEvent.Progress.AnimationLastWonPoints;
        }
        
        /// <summary>
        /// Builds, without playing it, a move from startPos to endPos shaped by the control point
        /// (-0.1, 0, 0), joined with two full turns of rotation; the crystal object is hidden when
        /// it completes.
        /// </summary>
        private Sequence FlyingCrystalSequence(Vector3 startPos,Vector3 endPos, float duration)
        {
            m_viewModel.CrystalFlyingObject.gameObject.SetActive(true);
            var sequence = DOTween.Sequence();
            sequence.SetEase(Ease.Linear);
            sequence.Append(PathTween(m_viewModel.CrystalFlyingObject.transform, startPos, new Vector3(-0.1f, 0f, 0f), endPos, duration));
            sequence.Join(RotateTween(m_viewModel.CrystalFlyingObject.transform, new Vector3(0f, 0f, 720f), duration, RotateMode.FastBeyond360));
            sequence.OnComplete(() =>
            {
                m_viewModel.CrystalFlyingObject.gameObject.SetActive(false);
            });
            sequence.SetAutoKill();

            return sequence;
        }
        /// <summary>
        /// DOTween's cubic Bézier takes each waypoint followed by two control points, so endPos is
        /// the destination, and startPos and p1 shape the curve. The object is placed at startPos
        /// first, which is where the path begins.
        /// </summary>
        private Tween PathTween(Transform objTransform,Vector3 startPos, Vector3 p1, Vector3 endPos, float duration)
        {
            Vector3[] path = {
                endPos,
                startPos,
                p1
            };

            objTransform.position = startPos;

            var pathTween = objTransform.DOPath(path, duration, PathType.CubicBezier)
                .SetEase(Ease.Linear)
                .SetAutoKill();

            return pathTween;
        }
        private Tween RotateTween(Transform objTransform, Vector3 endValue, float duration, RotateMode rotateMode)
        {
            var rotation = objTransform.DORotate(endValue, duration, rotateMode)
                .SetEase(Ease.Linear)
                .SetAutoKill();

            return rotation;
        }
        
        /// <summary>
        /// Win count-up. Each score line counts up from 0 and glows if positive; on doubled levels
        /// it counts again to twice its value while its double label pops. The total, crystals and
        /// star bar follow. The bar fills in up to four 0.75 s segments, one per star interval,
        /// each ending early at barBorder or on the first tap, and a star is awarded between
        /// segments when scoreSumm reaches its threshold.
        /// </summary>
        protected IEnumerator MainThread(float baseScore, float comboScore, float timeScore, float scoreSumm,
            float crystalCount,
            bool isDouble, bool isHighscore, Action onFinish)
        {
            // The counter starts without this level's crystals and difficulty bonus, clamped at 0.
            m_viewModel.CrystalsCounter.text = $"{Mathf.Clamp(m_currentCrystalCount - (crystalCount  + ApplyDifficultyReward()), 0, Int32.MaxValue)}";

            yield return ScoreAnimation(m_viewModel.BaseScore, ENTRY_SCORE_VALUE, baseScore);
            if (baseScore > ENTRY_SCORE_VALUE)
            {
                m_viewModel.BaseScoreGlow.Play();
            }

            if (isDouble)
            {
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.BaseScore, baseScore, baseScore * 2f));
                m_viewModel.ThisWindow.StartCoroutine(DoubleLableAnim(m_viewModel.BaseDouble.transform));
            }

            yield return ScoreAnimation(m_viewModel.ComboScore, ENTRY_SCORE_VALUE, comboScore);
            if (comboScore > ENTRY_SCORE_VALUE)
            {
                m_viewModel.ComboScoreGlow.Play();
            }

            if (isDouble)
            {
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.ComboScore, comboScore, comboScore * 2f));
                m_viewModel.ThisWindow.StartCoroutine(DoubleLableAnim(m_viewModel.ComboDouble.transform));
            }

            yield return ScoreAnimation(m_viewModel.TimeScore, ENTRY_SCORE_VALUE, timeScore);
            if (timeScore > ENTRY_SCORE_VALUE)
            {
                m_viewModel.TimeScoreGlow.Play();
            }

            if (isDouble)
            {
                m_viewModel.ThisWindow.StartCoroutine(ScoreAnimation(m_viewModel.TimeScore, timeScore, timeScore * 2f));
                m_viewModel.ThisWindow.StartCoroutine(DoubleLableAnim(m_viewModel.TimeDouble.transform));
            }

            yield return ScoreAnimation(m_viewModel.ScoreSumm, ENTRY_SCORE_VALUE, scoreSumm);

            m_viewModel.TotalScoreBlow.Play();

            // Same fill limit and near-threshold cut as in the first-tap handler.
            float barBorder = Mathf.Clamp01(scoreSumm / (m_totalScore * m_fullProgressBarValue));

            if(m_currentLevelData.Score < m_currentLevelData.TotalScore * m_twoStarsNeededProgressValue && m_currentLevelData.Score > m_currentLevelData.TotalScore* (m_twoStarsNeededProgressValue - 0.1f) ||
                m_currentLevelData.Score < m_currentLevelData.TotalScore * m_threeStarsNeededProgressValue && m_currentLevelData.Score > m_currentLevelData.TotalScore * (m_threeStarsNeededProgressValue - 0.1f) )
            {
                barBorder -= 0.1f;
            }
            
            m_viewModel.ThisWindow.StartCoroutine(SideThread((crystalCount + ApplyDifficultyReward())));

            if (m_firstTap == false)
            {
                yield return new WaitForSeconds(0.2f);
                
                m_viewModel.TotalscoreFlyingObject.Play();
                
                // The flying object moves from the total label to the bar's left end over 1.2 s
                // along SinusBezierMoveWorld.
                yield return Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.SinusBezierMoveWorld
                (m_viewModel.TotalscoreFlyingObject.transform, 
                    m_viewModel.ScoreSumm.transform.position,
                    m_viewModel.ScoreSumm.transform.position + m_viewModel.BarLeftAnchor.transform.position + Vector3.down * 2,
                    m_viewModel.BarLeftAnchor.transform.position, 1.2f);

                float fill = 0;

                m_viewModel.ProgressParticleObject.Play();

                float moveDuration = 0.75f;
                float moveTime = 0f;

                // Thresholds converted to bar fractions. For example, a one-star fraction of 0.3
                // with a full-bar fraction of 0.9 gives about 0.333.
                float starOneRelative = m_oneStarNeededProgressValue / m_fullProgressBarValue;
                float starTwoRelative = m_twoStarsNeededProgressValue / m_fullProgressBarValue;
                float starThreeRelative = m_threeStarsNeededProgressValue / m_fullProgressBarValue;

                m_totalStars = 0;

                while (moveTime <= moveDuration && fill < barBorder && m_firstTap == false)
                {
                    moveTime += Time.deltaTime;
                    
                    fill = starOneRelative * Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Sinus(moveTime, moveDuration);
                    m_viewModel.ProgressBar.fillAmount = fill;
                    
                    m_viewModel.ProgressParticleObject.transform.position =
                        Vector3.Lerp(m_viewModel.BarLeftAnchor.position, m_viewModel.BarRightAnchor.position, fill);
                    
                    yield return null;
                }

                if (scoreSumm >= m_currentLevelData.TotalScore * m_oneStarNeededProgressValue)
                {
                    m_viewModel.Starts[FIRST_STAR_INDEX].SetActive(true);
                    m_totalStars = 1;
                    m_viewModel.StarGlow1.Play();
                    Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(FIRST_STAR_SOUND);

                    moveTime = 0f;
                    
                    while (moveTime <= moveDuration && fill < barBorder && m_firstTap == false)
                    {
                        moveTime += Time.deltaTime;
                        
                        fill = starOneRelative + (starTwoRelative - starOneRelative) * Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Sinus(moveTime, moveDuration);
                        m_viewModel.ProgressBar.fillAmount = fill;
                        
                        m_viewModel.ProgressParticleObject.transform.position =
                            Vector3.Lerp(m_viewModel.BarLeftAnchor.position, m_viewModel.BarRightAnchor.position, fill);
                        
                        yield return null;
                    }

                    if (scoreSumm >= m_currentLevelData.TotalScore * m_twoStarsNeededProgressValue)
                    {
                        m_viewModel.Starts[SECOND_STAR_INDEX].SetActive(true);
                        m_totalStars = 2;
                        m_viewModel.StarGlow2.Play();
                        Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(SECOND_STAR_SOUND);

                        moveTime = 0f;
                        
                        while (moveTime <= moveDuration && fill < barBorder && m_firstTap == false)
                        {
                            moveTime += Time.deltaTime;
                            
                            fill = starTwoRelative + (starThreeRelative - starTwoRelative) * Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Sinus(moveTime, moveDuration);
                            m_viewModel.ProgressBar.fillAmount = fill;
                            
                            m_viewModel.ProgressParticleObject.transform.position =
                                Vector3.Lerp(m_viewModel.BarLeftAnchor.position, m_viewModel.BarRightAnchor.position, fill);
                            
                            yield return null;
                        }

                        if (scoreSumm >= m_currentLevelData.TotalScore * m_threeStarsNeededProgressValue)
                        {
                            m_viewModel.Starts[THIRD_STAR_INDEX].SetActive(true);
                            m_totalStars = 3;
                            m_viewModel.StarGlow3.Play();
                            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound(THIRD_STAR_SOUND);
                                
                            moveTime = 0f;
                        
                            while (moveTime <= moveDuration && fill < barBorder && m_firstTap == false)
                            {
                                moveTime += Time.deltaTime;
                                
                                fill = starThreeRelative + (1 - starThreeRelative) * Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.Sinus(moveTime, moveDuration);
                                m_viewModel.ProgressBar.fillAmount = fill;
                                
                                m_viewModel.ProgressParticleObject.transform.position =
                                    Vector3.Lerp(m_viewModel.BarLeftAnchor.position, m_viewModel.BarRightAnchor.position, fill);
                                
                                yield return null;
                            }
                        }
                    }
                }
                
                m_viewModel.ProgressParticleObject.Stop();
                
                if (isHighscore)
                {
                    m_viewModel.HighcoreLable.transform.localScale = Vector3.zero;
                    
                    yield return m_viewModel.HighcoreLable.transform.DOScale(Vector3.one, 0.4f).Play().SetAutoKill().WaitForCompletion();
                }

                // Setting m_firstTap here means the next tap goes to the second stage.
                m_firstTap = true;
            }
            else
            {
                // If the first tap came before the bar started, the bar and the stars are set at
                // once.
                m_totalStars = 0;
                m_viewModel.ProgressBar.fillAmount = barBorder;
                if (scoreSumm >= m_currentLevelData.TotalScore * m_oneStarNeededProgressValue)
                {
                    m_viewModel.StarGlow1.Play();
                    m_viewModel.Starts[FIRST_STAR_INDEX].SetActive(true);
                    m_totalStars = 1;
                }

                if (scoreSumm >= m_currentLevelData.TotalScore * m_twoStarsNeededProgressValue)
                {
                    m_viewModel.StarGlow2.Play();
                    m_viewModel.Starts[SECOND_STAR_INDEX].SetActive(true);
                    m_totalStars = 2;
                }

                if (scoreSumm >= m_currentLevelData.TotalScore * m_threeStarsNeededProgressValue)
                {
                    m_viewModel.StarGlow3.Play();
                    m_viewModel.Starts[THIRD_STAR_INDEX].SetActive(true);
                    m_totalStars = 3;
                }
            }
            
            // The cups get the star count and the Show status.
            m_cupsController?.InitializeCupsCount(m_totalStars);
            m_cupsController?.SwitchAnimationStatus(CupsAnimationStatus.Show);

            onFinish?.Invoke();
        }

        /// <summary>
        /// Counts a label from start to end at ceil((end - start) / 200) × 150 units per second.
        /// For example, 0 to 450 runs at 450/s for about 1 s, and 0 to 100 at 150/s for about 0.67
        /// s. When end is not above start the loop is skipped, and after the first tap the label
        /// jumps to end.
        /// </summary>
        protected IEnumerator ScoreAnimation(TextMeshProUGUI field, float start, float end)
        {
            float current = start;
            float speed = Mathf.Ceil((end - start) / 200) * 150;

            while (current < end)
            {
                if (m_firstTap == false)
                {
                    current += Time.deltaTime * speed;
                    field.text = Mathf.RoundToInt(current).ToString();
                    
                    yield return null;
                }
                else
                {
                    current = end;
                    field.text = Mathf.RoundToInt(current).ToString();
                    
                    yield return null;
                }
            }
            
            field.text = Mathf.RoundToInt(end).ToString();
        }

        /// <summary>
        /// Scales a double label from 0 toward 1 along Sinus over half of DOUBLELABLETTL, while the
        /// loop runs for the full DOUBLELABLETTL. The first tap ends it at once, without waiting
        /// another frame.
        /// </summary>
        private IEnumerator DoubleLableAnim(Transform objTransform)
        {
            float movingTime = 0;

            while (movingTime < DOUBLELABLETTL)
            {
                if (m_firstTap == false)
                {
                    objTransform.localScale = Vector3.Lerp(Vector3.zero, Vector3.one, Singleton<ApplicationContainer>.Instance.Utility
                        .TransformAnimation.Sinus(movingTime, DOUBLELABLETTL / 2f));
                    movingTime += Time.deltaTime;

                    yield return null;
                }
                else
                {
                    movingTime = DOUBLELABLETTL;
                }
                
                
            }
        }
        #endregion
    }
}
