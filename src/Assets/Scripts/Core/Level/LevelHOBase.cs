/*
 * Runs the shared logic of a pair-matching level: the level and combo timers, per-match and final
 * scoring, stars and crystals, consumable and non-consumable boosts, circle and line hints,
 * wildcards and the grid of draggable leaf cells. Initialize stores the areas and boosts, creates
 * the hint and leaf lists and shows the model's time, while InitEvents wires the handlers to the
 * application event holder and UninitEvents removes the same set. Each match goes through
 * CalculateScore, which raises the combo factor and restarts the combo timer; ComboMissmatch,
 * CutCombo and DropCombo lower it again. Completion in CheckComplete or expiry of the level timer
 * leads to OnComplete or LoseLevel, and both call WinCalculateScore to fill m_levelData and build
 * the analytics result event. The boost handlers share m_isBoostInProgress, so a boost of a type
 * that is still running is refused with a sound.
 */
namespace Assets.Scripts.Core.Level
{
    using Assets.Scripts.Core.Level.HO;
    using Assets.Scripts.System.Application;
    using Assets.Scripts.System.DataBase.Models.Level;
    using Assets.Scripts.System.Tools;
    using DG.Tweening;
    using global::System;
    using global::System.Collections;
    using global::System.Collections.Generic;
    using UnityEngine;
    using Random = UnityEngine.Random;

    /// <summary>
    /// Abstract base: subclasses must implement OnResum and may override hooks such as
    /// OnItemActive, ProlongBot, OnActiveWildcard, GetAreaSafePosition and GetLevelExitData, whose
    /// base versions do nothing or return default values.
    /// </summary>
    public abstract class LevelHOBase : LevelBase
    {
        [Header("HO Base")]
        [SerializeField]
        protected HintCircle m_hintCirclePrefab;
        [SerializeField]
        protected HintLine m_hintLinePrefab;

        /// <summary>
        /// Level countdown, created lazily by InitTimers; its tick callback pushes the remaining
        /// time to the in-game panel through ChangeLevelTime.
        /// </summary>
        protected Timer m_timer;
        /// <summary>
        /// Combo timer: when it expires it calls ComboMissmatch, which lowers the combo factor by
        /// one step.
        /// </summary>
        protected Timer m_timerCombo;
        /// <summary>
        /// In this class it is only paused, in OnComplete, and is null-checked because it may never
        /// be created.
        /// </summary>
        protected Timer m_timeRundomMove;

        /// <summary>
        /// Grows by BASE_MATCH_SCORE for each match; WinCalculateScore may also raise it to reach
        /// the one-star floor.
        /// </summary>
        protected int m_baseScore;
        protected int m_comboScore;
        /// <summary>
        /// A factor of 1 means no combo bonus; CalculateScore raises it one step per match up to
        /// MAX_COMBO_FACTOR.
        /// </summary>
        protected int m_comboScoreFactor = 1;

        protected int m_crystalfound;
        protected int m_hintUsed;
        /// <summary>
        /// The number of pairs found, compared with the model's PairCount to detect completion.
        /// </summary>
        protected int m_hitCount;

        protected bool m_hasSiluet;
        protected bool m_hasBot;
        protected bool m_hasWords;
        protected bool m_isTimeOver;

        [SerializeField]
        protected List<CellLeaves> m_leavesGrid;
        protected List<LeavesHO> m_leavesList;

        /// <summary>
        /// While true, OnTimeOver does nothing; CheckComplete clears it on every check made during
        /// play.
        /// </summary>
        protected bool m_loseLevelLocked;
        /// <summary>
        /// Set by any consumable boost use and by CreateTrippleWildCard; if it stays false, the
        /// final score gets BOOSTFREE_BONUS_SCORE.
        /// </summary>
        protected bool m_boostUsed;

        protected bool m_maxComboBoostEnabled;
        protected bool m_doubleScoreBoostEnabled;

        /// <summary>
        /// Line-hint step counter: -1 means no sequence is running, and 2, 1, 0 are the steps
        /// ShowHintLine still has to go through.
        /// </summary>
        protected int m_lineHintQuenue = -1;

        /// <summary>
        /// All three consumable types are pre-seeded, because InvokeConsumableBoost reads this
        /// dictionary with the indexer, which throws for a missing key.
        /// </summary>
        protected Dictionary<ConsumableLevelBoostType, bool> m_isBoostInProgress = new Dictionary<ConsumableLevelBoostType, bool>()
        {
            {ConsumableLevelBoostType.Hint, false },
            {ConsumableLevelBoostType.FreezeTime, false },
            {ConsumableLevelBoostType.LineHint, false }
        };

        protected bool m_isHint;
        /// <summary>
        /// Live hint circles; HideHint and UnloadData destroy every one of them and clear the list.
        /// </summary>
        protected List<HintCircle> m_hintObjects;
        /// <summary>
        /// Counts wrong clicks since the last match; CountClick cuts the combo when it reaches
        /// DEFAULT_MISTAKE_COUNT.
        /// </summary>
        protected int m_mistakeCount;
        /// <summary>
        /// KeyPair of the previous click; -1 means there was none since the last match.
        /// </summary>
        protected int m_prevKey = -1;

        /// <summary>
        /// Incremented on each time restore received through RestoreLevel.
        /// </summary>
        protected int m_levelTimeRestored;

        protected bool m_wildcardIsActive;
        
        private protected List<LevelController.AreaRect> m_areas; //Зоны, в которых не должно быть элементов при генерации уровня
        /// <summary>
        /// Wildcard uses left; CreateTrippleWildCard resets it to 3 and OnWildcardMatch lowers it.
        /// </summary>
        protected int m_wildcardCount = 3;

        private int m_countUseBoost;

        protected abstract void OnResum();
        
        private void OnApplicationQuit()
        {
        }

        /// <summary>
        /// Call this before InitTimers: it sets up the lists that the hint and leaf handlers read,
        /// and applies the DoubleScore boost.
        /// </summary>
        internal virtual void Initialize(LevelModel levelModel, List<NonConsumableLevelBoostType> boost, List<LevelController.AreaRect> areas)
        {
            m_countUseBoost = 0;
            base.Initialize(levelModel, boost);

            m_areas = areas;

            m_hintObjects = new List<HintCircle>();
            // Only DoubleScore is acted on here; the other non-consumable types stay in
            // m_nonConsumableLevelBoosts and are checked later, for example in
            // OnLevelLoadingComplete.
            InitializeNonConsumableBoost(boost);
            
            m_leavesGrid = new List<CellLeaves>();
            m_leavesList = new List<LeavesHO>();
            
            // Shows the model's full Time on the panel in m:ss form.
            ChangeLevelTime(m_currentLevelModel.Time);
        }

        public override void UnloadData()
        {
            base.UnloadData();

            // The per-item null check uses Unity's overloaded equality, which also treats already
            // destroyed circles as null and skips them.
            if(m_hintObjects != null)
            {
                foreach(var hintGameObject in m_hintObjects)
                {
                    if(hintGameObject != null)
                    {
                        hintGameObject.DestroySelf();
                    }
                }
                m_hintObjects.Clear();
            }
        }
        
        protected override void InitEvents()
        {
            base.InitEvents();

            // Each subscription here has a matching removal in UninitEvents; a handler added here
            // and left out there would keep a destroyed level reacting to global events.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemActiveEvent += OnItemActive;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLeavesEndDragEvent += EndDragLeaves;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLeavesStartDragEvent += StartDragLeaves;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnReloadButtonClickEvent += OnRestart;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnResumTimerEvent += OnResum;
            // InitTimers can also run again in the middle of a level when the difficulty changes.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDifficultyChangedEvent += InitTimers;

            //Consumables
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelTimeRestoredEvent += RestoreLevel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelTimeReinitEvent += ReinitTime;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConsumableLevelBoostInvokeEvent += InvokeConsumableBoost;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWildcardClickEvent += OnWildcardClick;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowNextHintLineEvent += ShowNextHintLine;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetLevelExitDataEvent += GetLevelExitData;

            //Non Consumables
            Singleton<ApplicationContainer>.Instance.EventHolder.OnFreezeTimeTutorialFinishEvent += OnFreezeTimeTutorialFinish;
        }

        protected override void UninitEvents()
        {
            // When the container is gone, nothing is unsubscribed, and that includes
            // base.UninitEvents.
            if(Singleton<ApplicationContainer>.Instance == null)
            {
                return;
            }

            base.UninitEvents();

            Singleton<ApplicationContainer>.Instance.EventHolder.OnItemActiveEvent -= OnItemActive;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLeavesEndDragEvent -= EndDragLeaves;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLeavesStartDragEvent -= StartDragLeaves;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnReloadButtonClickEvent -= OnRestart;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnResumTimerEvent -= OnResum;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnDifficultyChangedEvent -= InitTimers;

            //Consumables
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelTimeRestoredEvent -= RestoreLevel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelTimeReinitEvent -= ReinitTime;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConsumableLevelBoostInvokeEvent -= InvokeConsumableBoost;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnWildcardClickEvent -= OnWildcardClick;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowNextHintLineEvent -= ShowNextHintLine;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGetLevelExitDataEvent -= GetLevelExitData;

            //Non Consumables
            Singleton<ApplicationContainer>.Instance.EventHolder.OnFreezeTimeTutorialFinishEvent -= OnFreezeTimeTutorialFinish;
        }
        
        /// <summary>
        /// Reads the try count from the completion record of LevelNumber + 1, flags a first try
        /// when that count is 1, and fires a "start" level-result event carrying the level's time,
        /// type and pair count.
        /// </summary>
        protected virtual void StartLevel()
        {
            var lvlModel = new LevelCompleteData(m_currentLevelModel.LevelNumber + 1);
            var starsCountLevel = lvlModel.GetStarsCount();
            var starCountModel = m_levelData.StarCount;
            var tryCount = lvlModel.GetTryCount();
            var firstTry = tryCount == 1 ? 1 : 0;

            var evt = GameAnalytics.MakeEvent<EventLevelResult>();
            evt.Init(m_currentLevelModel.LevelNumber, -1, -1, "-", "start", m_currentLevelModel.Time.ToString(), 0, tryCount, firstTry, -1, -1, -1, -1,
                m_currentLevelModel.Type, m_currentLevelModel.PairCount, -1);
            GameAnalytics.Fire(evt);
        }

        private int GetLevelNumber()
        {
            return m_currentLevelModel.LevelNumber;
        }
        
        protected virtual void OnItemActive(LevelItem obj)
        {
        }

        /// <summary>
        /// Only HO_Element clicks are counted. A click counts as a mistake when its KeyPair differs
        /// from the previous click's or is -1. Since CalculateScore resets m_prevKey to -1, the
        /// first click after a match always counts: clicking keys 5 then 5 takes the counter from 0
        /// to 1 and leaves it there.
        /// </summary>
        protected void CountClick(LevelItem obj)
        {
            if (obj is HO_Element)
            {
                if(((HO_Element)obj).KeyPair != m_prevKey || ((HO_Element)obj).KeyPair == -1)
                {
                    m_mistakeCount++;
                }

                // Reaching the limit cuts the combo instead of dropping it, and then starts the
                // mistake count over.
                if (m_mistakeCount >= Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_MISTAKE_COUNT)
                {
                    CutCombo();
                    m_mistakeCount = 0;
                }

                m_prevKey = ((HO_Element)obj).KeyPair;
            }
        }

        /// <summary>
        /// Hands OnLevelLoadingComplete to the loading screen only if that screen exists; the zero
        /// score is sent to the score display in either case.
        /// </summary>
        protected virtual void BuildLevelComplete()
        {
            if (Singleton<ApplicationContainer>.Instance.UIController.Loadingscreen != null)
            {
                Singleton<ApplicationContainer>.Instance.UIController.Loadingscreen.FinalizeLoading(OnLevelLoadingComplete);
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.OnAddScore(0, false);
        }

        /// <summary>
        /// Grants three wildcards and opens the x2 window for the boosts bought for this level,
        /// once loading has finished.
        /// </summary>
        protected virtual void OnLevelLoadingComplete()
        {
            if (m_nonConsumableLevelBoosts.Contains(NonConsumableLevelBoostType.TrippleWildcard))
            {
                CreateTrippleWildCard();
            }

            if(m_nonConsumableLevelBoosts.Contains(NonConsumableLevelBoostType.DoubleScore))
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowX2Window(null);
            }
        }

        /// <summary>
        /// It can run again in the middle of a level, so an existing timer has its ChangeLevelTime
        /// handler removed before it is re-added; otherwise the panel would get duplicate updates.
        /// Both timers end up paused here, so another call has to resume the level timer.
        /// </summary>
        protected void InitTimers()
        {
            m_isTimeOver = false;

            if (m_timer == null)
            {
                m_timer = AddTimer();
                
            }
            else
            {
                m_timer.OnChangeTimEvent -= ChangeLevelTime;
                m_timer.Pause();
            }
            
            // Mode 1 uses the model's Time and any higher mode shortens it by HARD_MOD_COOFICIENT.
            // For example Time 120 with a coefficient of 0.25 gives 90, and the timer is
            // initialized with 91. Mode 0 calls the parameterless Initialize and gives it no
            // OnTimeOver callback.
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode > 0) //Если уровень сложности выставлен не на "Легкую"
            {
                float time = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.Mode == 1 ? m_currentLevelModel.Time : (m_currentLevelModel.Time - m_currentLevelModel.Time * Singleton<ApplicationContainer>.Instance.GlobalConst.HARD_MOD_COOFICIENT);

                m_timer.Initialize(time + 1, OnTimeOver);
                // Registers LittleTimeLeft, which plays the low-time sound and turns on the
                // timer's warning state, with the value 15.
                m_timer.AddOptionalAction(15, LittleTimeLeft);
                
            }
            else
            {
                m_timer.Initialize();
            }

            m_timer.OnChangeTimEvent += ChangeLevelTime;
            m_timer.Pause();

            if (m_timerCombo == null)
            {
                m_timerCombo = AddTimer();
                m_timerCombo.Initialize(Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY, ComboMissmatch);
            }
            else
            {
                m_timerCombo.Pause();
                m_timerCombo.Initialize(Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY, ComboMissmatch);
            }

            // Empties the combo bar and resets the mistake counter so the new timing starts
            // without carried-over penalties.
            Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(0, 0, 0);

            m_mistakeCount = 0;
        }

        /// <summary>
        /// Handles the time-restore event. A bonus wildcard first makes sure TrippleWildcard is in
        /// the boost list, added at most once, so that OnWildcardClick accepts clicks; then it
        /// resets the count to 3. The timer is paused and then prolonged by time + 1, and the state
        /// goes back to InProgress.
        /// </summary>
        protected void RestoreLevel(float time, bool bonusWild, bool bonusHint, bool bonusFreeze, bool restorePairs)
        {
            m_levelTimeRestored++;

            if (bonusWild)
            {
                if(!m_nonConsumableLevelBoosts.Contains(NonConsumableLevelBoostType.TrippleWildcard))
                {
                    m_nonConsumableLevelBoosts.Add(NonConsumableLevelBoostType.TrippleWildcard);
                }
                CreateTrippleWildCard();
            }

            if (bonusHint)
            {
                ShowHintLine(false);
            }

            m_isTimeOver = false;
            m_currentState = GameState.InProgress;

            m_timer.Pause();
            m_timer.ProlongTime(time + 1);

            // The bot is resumed only for levels with a bot speed; when pairs are restored, the
            // call goes through ProlongBot so that subclasses can do more work.
            if (m_currentLevelModel.BotSpeed > 0)
            {
                if(restorePairs)
                {
                    ProlongBot();
                }
                else
                {
                    Singleton<ApplicationContainer>.Instance.EventHolder.OnBotResume();
                }
            }
            // Freeze runs last; FreezeTime pauses the timer again and schedules CompleteFreezeTime
            // to resume it.
            if (bonusFreeze )
                FreezeTime();
        }

        protected virtual void ProlongBot()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBotResume();
        }

        /// <summary>
        /// Unlike RestoreLevel, this restarts the timer with the given time instead of extending
        /// it, and applies no bonuses.
        /// </summary>
        protected void ReinitTime(float time)
        {
            m_isTimeOver = false;
            m_currentState = GameState.InProgress;

            m_timer.Pause();
            m_timer.Restart(time);
        }

        protected void ChangeLevelTime(float currentTime)
        {
            // Truncates to whole seconds and pads the seconds to two digits; for example 125.7
            // becomes "2:05".
            Singleton<ApplicationContainer>.Instance.EventHolder.OnChangeTimInIngamePanel(string.Format($"{((int)currentTime) / 60}:{((int)currentTime) % 60:00}"));
        }

        protected void LittleTimeLeft()
        {
            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("ho/timer_end_v2");
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSetActiveHoTimerModifing(true);
        }

        /// <summary>
        /// m_isTimeOver is set only after LoseLevel returns, so an override of LoseLevel still sees
        /// it as false while it runs.
        /// </summary>
        protected void OnTimeOver()
        {
            if (!m_loseLevelLocked)
            {
                LoseLevel(false);
                m_isTimeOver = true;
            }
        }

        /// <summary>
        /// Stops the bot, computes the score with isWin false, which builds a "lost" analytics
        /// event, and resets the combo.
        /// </summary>
        protected virtual void LoseLevel(bool loseByBot)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnBotWait();
            WinCalculateScore(false);
            DropCombo();
        }

        /// <summary>
        /// Only "pairs" levels are refined, and a later check overrides an earlier one, so "word"
        /// wins over "silhuet", which wins over "blackwhite" and "color". A pairs level with
        /// IsColor and Siluet 2 returns "silhuet"; any other type is returned unchanged.
        /// </summary>
        private string GetLevelModeForLoseWindow()
        {
            var mode = m_currentLevelModel.Type;

            if (m_currentLevelModel.Type == "pairs")
            {
                if (m_currentLevelModel.IsColor)
                {
                    mode = "color";
                }

                if (m_currentLevelModel.IsBlackWhite)
                {
                    mode = "blackwhite";
                }
                
                if (m_currentLevelModel.Siluet > 0)
                {
                    mode = "silhuet";
                }

                if (m_currentLevelModel.Word > 0)
                {
                    mode = "word";
                }
            }

            return mode;
        }

        /// <summary>
        /// In the base class this does nothing when isBot is true. The panel gets m_baseScore and
        /// the combo flag as they stood before this match is counted.
        /// </summary>
        protected virtual void CalculateScore(bool isBot = false)
        {
            if(!isBot)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnChangePairInIngamePanel(m_hitCount);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnAddScore(m_baseScore, m_comboScoreFactor > 1);

                // With max combo enabled, each match adds the full BASE_MATCH_SCORE *
                // (MAX_COMBO_FACTOR - 1) of combo score, and the combo timer is left alone.
                if (m_maxComboBoostEnabled)
                {
                    m_baseScore += Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_MATCH_SCORE;
                    m_comboScore += Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_MATCH_SCORE * (Singleton<ApplicationContainer>.Instance.GlobalConst.MAX_COMBO_FACTOR - 1);

                    Singleton<ApplicationContainer>.Instance.EventHolder.ComboChanged(Singleton<ApplicationContainer>.Instance.GlobalConst.MAX_COMBO_FACTOR);
                }
                else
                {
                    m_baseScore += Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_MATCH_SCORE;
                    // The bonus uses the factor from before the increment. With BASE_MATCH_SCORE
                    // 10, MAX_COMBO_FACTOR 5 and factor 3, a match adds 10 base and 20 combo, the
                    // factor goes to 4 and the bar moves from 0.6 to 0.4.
                    if (m_comboScoreFactor > 1)
                    {
                        m_comboScore += Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_MATCH_SCORE * (m_comboScoreFactor - 1);
                    }

                    if (m_comboScoreFactor < Singleton<ApplicationContainer>.Instance.GlobalConst.MAX_COMBO_FACTOR)
                    {
                        m_comboScoreFactor++;
                        Singleton<ApplicationContainer>.Instance.EventHolder.ComboChanged(m_comboScoreFactor);
                    }
                    else
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.ComboChanged(m_comboScoreFactor);
                    }

                    // While a tutorial is active, the combo timer is not restarted and the bar
                    // gets a duration of zero.
                    if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
                    {
                        Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(0.2f * (m_comboScoreFactor - 1), 0.2f * (m_comboScoreFactor - 2), 0);
                    }
                    else
                    {
                        m_timerCombo.Restart(Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
                        Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(0.2f * (m_comboScoreFactor - 1), 0.2f * (m_comboScoreFactor - 2), Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
                    }
                }

                // A match clears the click history, so CountClick starts counting mistakes from
                // zero.
                m_prevKey = -1;
                m_mistakeCount = 0;
            }
        }

        /// <summary>
        /// Combo timer callback: each expiry lowers the factor by one and restarts the timer, so a
        /// factor of 4 is back to 1 after three more expiries. At 1 the timer is not restarted, so
        /// the decay stops there.
        /// </summary>
        protected virtual void ComboMissmatch()
        {
            if (m_comboScoreFactor > 1)
            {
                m_comboScoreFactor--;
                m_timerCombo.Restart(Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
                Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(0.2f * (m_comboScoreFactor - 1), 0.2f * (m_comboScoreFactor - 2), Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
            }
        }

        /// <summary>
        /// A penalty that halves the combo time instead of resetting it, and does nothing while max
        /// combo is enabled. startValue is the current bar fill: with factor 3, MAX_COMBO_FACTOR 5,
        /// delay 4 and 3 seconds left, it is (1 + 0.75) / 4 - 0.1 = 0.3375.
        /// </summary>
        protected virtual void CutCombo()
        {
            if (!m_maxComboBoostEnabled)
            {
                var startValue = ((m_comboScoreFactor - 2) + m_timerCombo.CurrentTime / Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY) / (Singleton<ApplicationContainer>.Instance.GlobalConst.MAX_COMBO_FACTOR - 1) - 0.1f;

                // With more than half the delay left, half the delay is removed: 3 left with a
                // delay of 4 restarts at 1. Otherwise the factor drops one level and the timer
                // restarts at half the delay plus the time left, so 1 left restarts at 3.
                if (m_timerCombo.CurrentTime > Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY / 2f)
                {
                    m_timerCombo.Restart(m_timerCombo.CurrentTime - Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY / 2f);
                }
                else
                {
                    if (m_comboScoreFactor > 1)
                    {
                        m_comboScoreFactor--;
                    }

                    m_timerCombo.Restart(Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY / 2f + m_timerCombo.CurrentTime);
                }


                // The bar goes to the new factor's level; its duration is whatever CurrentTime
                // reports after the restart.
                var newValue = 0.2f * (m_comboScoreFactor - 2);

                Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(startValue, newValue, m_timerCombo.CurrentTime);
            }
        }

        /// <summary>
        /// Resets the factor to 1 and restarts the combo timer, except under max combo, which keeps
        /// its pinned factor.
        /// </summary>
        protected virtual void DropCombo()
        {
            if (!m_maxComboBoostEnabled)
            {
                m_comboScoreFactor = 1;
                m_timerCombo.Restart(Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY);

                Singleton<ApplicationContainer>.Instance.EventHolder.RefreshComboCounter(0, 0, Singleton<ApplicationContainer>.Instance.GlobalConst.DEFAULT_COMBO_DELAY);
            }
        }

        /// <summary>
        /// Acts only while InProgress: all pairs found means a win; otherwise a timer at or below
        /// zero is a loss. Either way the lose lock is cleared afterwards.
        /// </summary>
        protected virtual void CheckComplete()
        {
            if (m_currentState == GameState.InProgress)
            {
                if (m_hitCount == m_currentLevelModel.PairCount)
                {
                    OnComplete();
                }
                else
                {
                    if(m_timer.CurrentTime <= 0)
                    {
                        m_currentState = GameState.Lose;
                        LoseLevel(false);
                        m_isTimeOver = true;
                    }
                }
                m_loseLevelLocked = false;
            }
        }

        /// <summary>
        /// The state becomes Win before the combo is dropped and the hints are cleared, and
        /// WinCalculateScore must run before levelResultEvent is fired because that is where the
        /// event is built. The base call comes last.
        /// </summary>
        public override void OnComplete()
        {
            if(m_timeRundomMove != null)
            {
                m_timeRundomMove.Pause();
            }

            m_currentState = GameState.Win;

            if (m_timer != null)
            {
                m_timer.Pause();
            }

            DropCombo();
            Singleton<ApplicationContainer>.Instance.EventHolder.DestroyAllHintObjects();

            WinCalculateScore(true);

            if (levelResultEvent != null)
            {
                GameAnalytics.Fire(levelResultEvent);
            }

            base.OnComplete();
        }

        /// <summary>
        /// Adds base, combo, time and extra scores, raises the total to the one-star floor if it is
        /// below it, doubles it under DoubleScore, then works out crystals and stars and writes
        /// everything to m_levelData.
        /// </summary>
        protected void WinCalculateScore(bool isWin)
        {
            float timeScore = 0;
            float extraScore = 0f;
            float resultScore = 0f;
            // Example with Time 120, FullTime 90, BASE_TIME_SCORE_MULTIPLIER 2, LEVEL_EXTRA_TIME
            // 30 and EXTRA_TIME_SCORE_MULTIPLIER 1: 30*2 + 30*1 = 90. With FullTime 140 the else
            // branch gives (120 + 30 - 140)*1 = 10. Both branches are clamped so they never go
            // below 0.
            if (m_timer.FullTime < m_currentLevelModel.Time)
            {
                timeScore = Mathf.Clamp((m_currentLevelModel.Time - m_timer.FullTime) * Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_TIME_SCORE_MULTIPLIER
                    + Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_EXTRA_TIME * Singleton<ApplicationContainer>.Instance.GlobalConst.EXTRA_TIME_SCORE_MULTIPLIER, 0,
                    float.PositiveInfinity);
            }
            else
            {
                timeScore = Mathf.Clamp((m_currentLevelModel.Time + Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_EXTRA_TIME - m_timer.FullTime) * Singleton<ApplicationContainer>.Instance.GlobalConst.EXTRA_TIME_SCORE_MULTIPLIER,
                0, float.PositiveInfinity);
            }

            if (!m_boostUsed)
            {
                extraScore += Singleton<ApplicationContainer>.Instance.GlobalConst.BOOSTFREE_BONUS_SCORE;
            }

            resultScore = m_baseScore + m_comboScore + timeScore + extraScore;

            // Raises the score to the one-star threshold. With TotalScore 1000, a one-star share
            // of 0.3 and a score of 200, delta is 100, so the result becomes 300 and base score
            // grows by 100.
            if (resultScore < m_currentLevelModel.TotalScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_ONE_STAR)
            {
                float delta = m_currentLevelModel.TotalScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_ONE_STAR - resultScore;
                m_baseScore += Mathf.RoundToInt(delta);
                resultScore += delta;
            }

            int cristalCount;
            if (m_doubleScoreBoostEnabled)
            {
                // The doubling comes after the one-star floor, so a floored score is doubled too.
                resultScore *= 2;

                // Integer division happens before the conversion to float, so the remainder is dropped and
                // RoundToInt has nothing to round; e.g. combo 250 with 100 per crystal gives 2 (or
                // 5 when doubled).
                cristalCount = Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_CRYSTAL_FOR_LEVEL + Mathf.RoundToInt(m_comboScore * 2 / Singleton<ApplicationContainer>.Instance.GlobalConst.COMBOSCORE_PER_CRYSTAL)
                    + m_crystalfound;
            }
            else
            {
                cristalCount = Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_CRYSTAL_FOR_LEVEL + Mathf.RoundToInt(m_comboScore / Singleton<ApplicationContainer>.Instance.GlobalConst.COMBOSCORE_PER_CRYSTAL)
                    + m_crystalfound;
            }

            // The comparisons are strict, and there is no zero branch, so every call gives at
            // least one star, losses included.
            int starCount = (m_currentLevelModel.TotalScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR < resultScore) ?
                        3 : (m_currentLevelModel.TotalScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_TWO_STAR < resultScore ? 2 : 1);

            m_levelData.TotalScore = m_currentLevelModel.TotalScore;
            m_levelData.Score = resultScore;
            m_levelData.BaseScore = m_baseScore;
            m_levelData.ComboScore = m_comboScore;
            m_levelData.TimeScore = timeScore;
            m_levelData.ExtraScore = extraScore;
            m_levelData.CristalFound = cristalCount;
            m_levelData.TimeLeft = m_timer.CurrentTime;
            m_levelData.StarCount = starCount;
            m_levelData.LevelNumber = m_currentLevelModel.LevelNumber;
            m_levelData.EnabledNonconsumableBoosts = this.m_nonConsumableLevelBoosts;

            // The score stored for this level number is compared with the new result, and only a
            // strictly higher result counts as a high score.
            m_levelData.IsHighScore = (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetScore(m_currentLevelModel.LevelNumber) < resultScore);

            var lvlModel = new LevelCompleteData(m_currentLevelModel.LevelNumber + 1);
            var resultGame = isWin ? "win" : "lost";
            var deltaStar = 0;
            var starsCountLevel = lvlModel.GetStarsCount();
            var starCountModelMax = m_levelData.StarCount;
            if (isWin)
            {
                // Stars gained over the record of LevelNumber + 1; for example a record of 1 with
                // 3 stars now gives 2. On a loss it stays 0.
                deltaStar = starsCountLevel >= starCountModelMax ? 0 : starCountModelMax - starsCountLevel;
            }
            var tryCount = lvlModel.GetTryCount();
            var firstTry = tryCount == 1 ? 1 : 0;
            // A negative remaining time is reported as 0.
            var timeLeft = m_timer.CurrentTime <= 0 ? 0 : m_timer.CurrentTime;
            
            // The event is only built here; OnComplete fires it, and on the lose path it is not
            // fired in this class.
            levelResultEvent = GameAnalytics.MakeEvent<EventLevelResult>();
            levelResultEvent.Init(m_currentLevelModel.LevelNumber, Mathf.RoundToInt(m_levelData.Score), isWin ? m_levelData.StarCount : -1, timeLeft.ToString(), resultGame,
                m_currentLevelModel.Time.ToString(), deltaStar, tryCount, firstTry, m_baseScore, m_comboScore, (int)timeScore, (int)extraScore,
                m_currentLevelModel.Type, m_currentLevelModel.PairCount, m_hitCount);
        }

        protected void OnCristalFound()
        {
            m_crystalfound++;
        }

        /// <summary>
        /// Tags are checked in a fixed order and only the first three are kept: a level that is
        /// black-and-white, has bombs, has leaves and has fog yields isBW, isBomb and isLeaves.
        /// </summary>
        protected List<string> GetSubmodsList()
        {
            List<string> submods = new List<string>();
            if (m_currentLevelModel.IsBlackWhite)
            {
                submods.Add("isBW");
            }
            if (m_currentLevelModel.IsDouble)
            {
                submods.Add("isDouble");
            }
            if (m_currentLevelModel.CountOfBombs > 0)
            {
                submods.Add("isBomb");
            }
            if (m_currentLevelModel.CountOfLeaves > 0)
            {
                submods.Add("isLeaves");
            }
            if (m_currentLevelModel.IsColor)
            {
                submods.Add("isColor");
            }
            if (m_currentLevelModel.IsHeap)
            {
                submods.Add("isHeap");
            }
            if (m_currentLevelModel.IsMoving)
            {
                submods.Add("isMoving");
            }
            if (m_currentLevelModel.IsStaying)
            {
                submods.Add("isStaying");
            }
            if (m_currentLevelModel.CardSpot > 0)
            {
                submods.Add("isCard");
            }
            if (m_currentLevelModel.Boxes.Count > 0)
            {
                submods.Add("isBoxes");
            }
            if (m_currentLevelModel.Siluet > 0)
            {
                submods.Add("isSiluet");
            }
            if (m_currentLevelModel.Word > 0)
            {
                submods.Add("isWord");
            }
            if (m_currentLevelModel.IsFog)
            {
                submods.Add("isFog");
            }
            if (m_currentLevelModel.WildCardEnabled)
            {
                submods.Add("isWildcard");
            }
            if (submods.Count > 3)
            {
                submods.RemoveRange(3, submods.Count - 3);
            }
            return submods;
        }

        /// <summary>
        /// Snaps a dropped leaf to the nearest empty cell within 1000 units and marks that cell
        /// taken; on equal distances the earlier cell in the list wins, because the comparison is
        /// strict.
        /// </summary>
        protected Vector2 EndDragLeaves(Vector2 pos)
        {
            float dist = 1000;

            Vector2 result = pos;

            CellLeaves resultCell = null;
            foreach (CellLeaves cell in m_leavesGrid)
            {
                if (Vector2.Distance(cell.PosCell, pos) < dist && cell.IsEmpty)
                {
                    dist = Vector2.Distance(cell.PosCell, pos);
                    resultCell = cell;
                    result = cell.PosCell;
                }
            }
            resultCell.IsEmpty = false;

            return result;
        }

        /// <summary>
        /// Frees every cell within 0.5 units of the drag start, which can be more than one cell if
        /// cells lie close together.
        /// </summary>
        protected void StartDragLeaves(Vector2 pos)
        {
            int i = 0;
            foreach (CellLeaves cell in m_leavesGrid)
            {
                if (Vector2.Distance(cell.PosCell, pos) < 0.5f)
                {
                    cell.IsEmpty = true;
                }
                i++;
            }
        }

        protected void InitializeNonConsumableBoost(List<NonConsumableLevelBoostType> boosts)
        {
            // A null or empty list is ignored.
            if(boosts != null && boosts.Count > 0)
            {
                foreach(var boost in boosts)
                {
                    switch (boost)
                    {
                        case NonConsumableLevelBoostType.DoubleScore:
                            EnableDoubleScore();
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Pins the factor at the maximum; CalculateScore then always pays full combo, and CutCombo
        /// and DropCombo skip while the flag is set.
        /// </summary>
        protected void EnableMaxCombo()
        {
            m_maxComboBoostEnabled = true;
            m_comboScoreFactor = Singleton<ApplicationContainer>.Instance.GlobalConst.MAX_COMBO_FACTOR;
        }

        protected void EnableDoubleScore()
        {
            m_doubleScoreBoostEnabled = true;
        }

        /// <summary>
        /// A boost whose type is still in progress is refused with a sound. m_boostUsed is set even
        /// if the boost returns false, but the stock is debited only on true. ShowHintLine returns
        /// true only on its first step, so a whole line-hint sequence costs one unit.
        /// </summary>
        private void InvokeConsumableBoost(ConsumableLevelBoostType type, bool spentFromInventory = true)
        {
            if (!m_isBoostInProgress[type])
            {
                if (HaveBoost(type))
                {
                    var invokeResult = false;
                    m_boostUsed = true;

                    switch (type)
                    {
                        case ConsumableLevelBoostType.FreezeTime:
                            invokeResult = FreezeTime();
                            break;
                        case ConsumableLevelBoostType.LineHint:
                            invokeResult = ShowHintLine(true);
                            break;
                        case ConsumableLevelBoostType.Hint:
                            invokeResult = ShowHintCircle();
                            break;
                    }

                    if (invokeResult)
                    {
                        DebitBoost(type);
                    }
                }
            }
            else
            {
                Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("no_hint");
            }
        }

        /// <summary>
        /// Always returns true; the timer stays paused for FREEZINGTIME_BOOST_DURATION, and then
        /// CompleteFreezeTime runs.
        /// </summary>
        protected virtual bool FreezeTime()
        {
            m_isBoostInProgress[ConsumableLevelBoostType.FreezeTime] = true;
            m_timer.Pause();
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(Singleton<ApplicationContainer>.Instance.GlobalConst.FREEZINGTIME_BOOST_DURATION, CompleteFreezeTime));
            Singleton<ApplicationContainer>.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.FreezeTime, false);

            return true;
        }

        /// <summary>
        /// The timer resumes only if play is still InProgress and no tutorial is active; during a
        /// tutorial, OnFreezeTimeTutorialFinish resumes it later. The in-progress flag is cleared
        /// in both cases.
        /// </summary>
        protected virtual void CompleteFreezeTime()
        {
            if (m_currentState == GameState.InProgress && !Singleton<ApplicationContainer>.Instance.TutorialController.IsActive)
            {
                m_timer.Resume();
            }

            m_isBoostInProgress[ConsumableLevelBoostType.FreezeTime] = false;
        }

        /// <summary>
        /// Resumes the timer only if no freeze is still running, so a pending CompleteFreezeTime
        /// stays in charge.
        /// </summary>
        private void OnFreezeTimeTutorialFinish()
        {
            if (!m_isBoostInProgress[ConsumableLevelBoostType.FreezeTime])
            {
                m_timer.Resume();
            }
        }

        /// <summary>
        /// Sets the count to 3 rather than adding to it, and counts as a boost use, which removes
        /// the boost-free bonus.
        /// </summary>
        protected virtual void CreateTrippleWildCard()
        {
            m_wildcardCount = 3;

            m_boostUsed = true;
            Singleton<ApplicationContainer>.Instance.EventHolder.PlayWildcardDefaultAnimation();
        }

        /// <summary>
        /// The circles appear 0.6 seconds after the boost animation starts; the Hint flag stays set
        /// until HideHint runs when the circles expire.
        /// </summary>
        protected virtual bool ShowHintCircle()
        {
            var objects = OnHint();
            m_isBoostInProgress[ConsumableLevelBoostType.Hint] = true;
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(0.6f, () =>
            {
                foreach (var item in objects)
                {
                    HighliteByHintCircle(item);
                }
            }));

            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("hint work"); 
            Singleton<ApplicationContainer>.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.Hint, false, objects);

            return true;
        }

        /// <summary>
        /// Same as ShowHintCircle but draws the circles at once, with no boost animation and no
        /// return value.
        /// </summary>
        protected virtual void ShowHintCircleWithoutAnim()
        {
            var objects = OnHint();
            m_isBoostInProgress[ConsumableLevelBoostType.Hint] = true;

            foreach (var item in objects)
            {
                HighliteByHintCircle(item);
            }

            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("hint work");
        }

        //Используется для подсказки, когда есть несколько движущихся цветов ( для первого боса)
        protected virtual void ShowHintCircle(List<Transform> objects)
        {
            // Takes its targets from the caller instead of OnHint, and returns nothing, so it
            // reports no result that a debit could depend on.
            m_isBoostInProgress[ConsumableLevelBoostType.Hint] = true;
            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(0.6f, () =>
            {
                foreach (var item in objects)
                {
                    HighliteByHintCircle(item);
                }
            }));

            Singleton<ApplicationContainer>.Instance.AudioController.PlaySound("hint work");
            Singleton<ApplicationContainer>.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.Hint, false, objects);
        }

        /// <summary>
        /// Ignored once every pair is found, so no further hint line is drawn after completion.
        /// </summary>
        private void ShowNextHintLine(bool debitTry)
        {
            if(m_hitCount != m_currentLevelModel.PairCount)
            {
                ShowHintLine(debitTry);
            }
        }

        /// <summary>
        /// A line-hint sequence: the first call sets the counter to 2 and draws; the next two calls
        /// draw again and lower it to 1 and then 0; the call after that closes the sequence and
        /// leaves -1, ready for a new one. Only the first call returns true.
        /// </summary>
        protected virtual bool ShowHintLine(bool debitTry)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.HighliteSiluelByHint(false);

            if (m_lineHintQuenue == -1) //Первая строка подсказки
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(Level.TutorialCore.TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT);
                m_lineHintQuenue = 2;
                HighliteByHintLine(OnHint());
                m_isBoostInProgress[ConsumableLevelBoostType.LineHint] = true;
                Singleton<ApplicationContainer>.Instance.EventHolder.RunBoostAnimation(ConsumableLevelBoostType.LineHint, false);

                return true;
            }
            else if (m_lineHintQuenue > 0) //Вторая строка подсказки
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(Level.TutorialCore.TutorialTriggerType.NextStep, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT);
                m_lineHintQuenue--;
                HighliteByHintLine(OnHint());
                return false;
            }
            else //Закрываем подсказку
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialTriggered(Level.TutorialCore.TutorialTriggerType.Complete, Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT);
                m_lineHintQuenue--;
                m_isBoostInProgress[ConsumableLevelBoostType.LineHint] = false;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLinehintComplete();
                return false;
            }
        }

        /// <summary>
        /// The circle is parented to the target at its local origin, so it follows a moving item.
        /// When CIRCLEHINT_DURATION ends, HideHint destroys all circles, not only this one.
        /// </summary>
        protected void HighliteByHintCircle(Transform item)
        {
            var hintObject = Instantiate(m_hintCirclePrefab, item);
            hintObject.transform.localPosition = Vector3.zero;
            hintObject.Initialize(item.GetHashCode());

            Action onEndDelegate = HideHint;

            m_hintObjects.Add(hintObject);

            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(Singleton<ApplicationContainer>.Instance.GlobalConst.CIRCLEHINT_DURATION, onEndDelegate));
        }

        //Используется для подсказки, когда есть несколько движущихся цветов ( для первого боса)
        protected void HighliteByHintCircle(Transform item, Action onFinish)
        {
            var hintObject = Instantiate(m_hintCirclePrefab, item);
            hintObject.transform.localPosition = Vector3.zero;
            hintObject.Initialize(item.GetHashCode());

            Action onEndDelegate = HideHint;
            // The combined delegate runs HideHint first and then the caller's onFinish.
            onEndDelegate += onFinish;

            m_hintObjects.Add(hintObject);

            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(Singleton<ApplicationContainer>.Instance.GlobalConst.CIRCLEHINT_DURATION, onEndDelegate));
        }

        //Используется для второго бота (подвижные)
        protected void HighliteByHintCircle(Vector2 position)
        {
            // The circle is parented to the level's own transform and placed at a fixed world
            // position with z 1, so it does not follow any item.
            var hintObject = Instantiate(m_hintCirclePrefab, transform);
            Action onEndDelegate = HideHint;

            hintObject.transform.position = new Vector3(position.x, position.y, 1f);
            hintObject.Initialize();

            m_hintObjects.Add(hintObject);

            StartCoroutine(Singleton<ApplicationContainer>.Instance.Utility.TransformAnimation.WaitFor(Singleton<ApplicationContainer>.Instance.GlobalConst.CIRCLEHINT_DURATION, onEndDelegate));
        }

        /// <summary>
        /// The tutorial highlight is independent of how many targets there are. A line is drawn
        /// only for two or more targets and not after a win: with 4 targets, the main line joins
        /// 0–1 and sublines join 1–2 and 2–3.
        /// </summary>
        protected void HighliteByHintLine(List<Transform> objects)
        {
            if (Singleton<ApplicationContainer>.Instance.TutorialController.IsActive && 
                Singleton<ApplicationContainer>.Instance.TutorialController.CurrentTutorialName == Singleton<ApplicationContainer>.Instance.GlobalConst.TUTORIAL_KEY_LINEHINT)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.TutorialHighliteObjects(objects);
            }

            if (objects.Count >= 2 && m_currentState != GameState.Win)
            {
                var hintObject = Instantiate(m_hintLinePrefab);
                hintObject.Initialize(objects[0], objects[1], true);

                for (int i = 1; i < objects.Count - 1; i++)
                {
                    var subLine = Instantiate(m_hintLinePrefab);
                    subLine.InitializeAsSubline( objects[i], objects[i + 1]);
                    hintObject.AddSubline(subLine);
                }
            }
        }

        /// <summary>
        /// Clears the Hint in-progress flag so that a new hint can be bought, and destroys every
        /// live circle.
        /// </summary>
        protected void HideHint()
        {
            m_isBoostInProgress[ConsumableLevelBoostType.Hint] = false;

            if (m_hintObjects != null)
            {
                foreach(var hintGameObject in m_hintObjects)
                {
                    if(hintGameObject != null)
                    {
                        hintGameObject.DestroySelf();
                    }
                }
                m_hintObjects.Clear();
            }

            Singleton<ApplicationContainer>.Instance.EventHolder.HighliteSiluelByHint(false);
        }

        /// <summary>
        /// Works only while TrippleWildcard is among the boosts and uses remain. Each click toggles
        /// the wildcard, and only turning it on calls OnActiveWildcard.
        /// </summary>
        protected void OnWildcardClick()
        {
            if (m_nonConsumableLevelBoosts.Contains(NonConsumableLevelBoostType.TrippleWildcard) && m_wildcardCount > 0)
            {
                m_wildcardIsActive = !m_wildcardIsActive;

                if(m_wildcardIsActive)
                {
                    OnActiveWildcard();
                }
            }
        }

        protected virtual void OnActiveWildcard()
        {

        }

        protected void OnWildcardMatch()
        {
            // Once this reaches 0, OnWildcardClick ignores further clicks.
            m_wildcardCount--;
        }

        public virtual Vector2 GetAreaSafePosition(LevelItem element)
        {
            return Vector2.zero;
        }

        /// <summary>
        /// Rounds up the extra time in units of LEVEL_TIME_RESTORE_COUNT: FullTime 150, Time 120
        /// and a unit of 20 give ceil(1.5) = 2, which GetLevelTypeTime reports as
        /// "additional_time_2".
        /// </summary>
        private int GetLevelProlongCount()
        {
            return Mathf.CeilToInt((m_timer.FullTime - m_currentLevelModel.Time) / Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_TIME_RESTORE_COUNT);
        }

        private string GetLevelTypeTime()
        {
            var count = GetLevelProlongCount();
            var result = string.Empty;

            if (count > 0)
            {
                result = "additional_time_" + count;
            }
            else
            {
                result = "standart_time";
            }

            return result;
        }

        private float GetLevelProlongTime()
        {
            // Extra time beyond the model's Time; it is negative when FullTime is below Time.
            return m_timer.FullTime - m_currentLevelModel.Time;
        }

        /// <summary>
        /// The base returns null; subclasses that answer the exit-data event override this.
        /// </summary>
        protected virtual LevelExitDataContainer GetLevelExitData()
        {
            return null;
        }
    }
}
