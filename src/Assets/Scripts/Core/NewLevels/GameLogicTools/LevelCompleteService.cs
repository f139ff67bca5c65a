/*
 * Decides when a running level ends and turns the level's live state into a scored, persisted
 * result. Each frame Tick reads the shared LevelDataModel; when time runs out it shows the lose
 * window, and when the turn or pair target is met it routes to CompleteLevel or
 * CompleteCycledLevel. Those methods compute score, stars and crystals, store the outcome in
 * m_levelData, and raise completion, analytics and timed-event calls. SaveLevelResults and
 * SetLevelCompleteData persist stars, score, place and chapter progress. Event handlers for
 * console commands, rewarded ads and crystal multipliers act on m_levelData afterwards, so they
 * depend on a completion having run first.
 */
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Zenject;
using Cysharp.Threading.Tasks;
using System;
using Random = UnityEngine.Random;
using Assets.Scripts.Core.NewLevels.Models;
using UnityEngine;
using Assets.Scripts.Core.GameEvents;
using Core.GameEvents;

namespace Assets.Scripts.Core.NewLevels.GameLogicTools
{
    /// <summary>
    /// Run by Zenject as an initializable, tickable and disposable service, so Initialize
    /// subscribes handlers, Tick runs each frame and Dispose unsubscribes them.
    /// </summary>
    public class LevelCompleteService: ITickable, IInitializable, IDisposable
    {
        /// <summary>
        /// Shared live state of the current level: timers, turn counts, scores and flags. Setting
        /// its IsPause to true is what stops Tick from finishing the level a second time.
        /// </summary>
        private LevelDataModel m_levelDataModel;
        private GlobalConst m_globalConstants;
        /// <summary>
        /// Result of the last completion; it is null until a completion path assigns it, and the ad
        /// and crystal handlers below read and change it afterwards.
        /// </summary>
        private LevelData m_levelData;

        public LevelCompleteService(LevelDataModel levelDataModel, GlobalConst globalConst)
        {
            m_levelDataModel = levelDataModel;
            m_globalConstants = globalConst;
        }

        /// <summary>
        /// Subscribes the handlers here so console commands and ad rewards reach this service while
        /// the level scene is alive.
        /// </summary>
        public void Initialize()
        {
            InitEvent();
        }

        /// <summary>
        /// Removes the same five handlers added in Initialize, so a disposed service no longer gets
        /// events from the application-wide event holder.
        /// </summary>
        public void Dispose()
        {
            UiInitEvent();
        }

        /// <summary>
        /// Checks the end conditions once per frame: paused first, then time out, then the win or
        /// lose turn counts. The completion methods set IsPause, so a finished level returns at the
        /// first check on every later frame.
        /// </summary>
        public void Tick()
        {
            if (m_levelDataModel.IsPause)
            {
                return;
            }
            // A time-out counts as a loss even in bot mode, because EndLevelLose receives false
            // here rather than IsBot.
            if (m_levelDataModel.CurrentTime <= 0)
            {
                EndLevelLose(false);
                // Pausing right after showing the window keeps the lose window from being shown
                // again on the next frame.
                m_levelDataModel.IsPause = true;
                return;
            }

            if (m_levelDataModel.IsBot)
            {
                // In bot mode the player's count is checked before the bot's, so if both reach
                // their targets on the same frame the player wins.
                if (m_levelDataModel.TurnCount >= m_levelDataModel.PlayerTurnCountNeed)
                {
                    if (HasCycledLevelsActive())
                    {
                        CompleteCycledLevel(true);
                    }
                    else
                    {
                        CompleteLevel(true);
                    }
                    
                } 
                else if (m_levelDataModel.BotTurnCount >= m_levelDataModel.BotTurnCountNeed)
                {
                    EndLevelLose(m_levelDataModel.IsBot);
                    m_levelDataModel.IsPause = true;
                }
            } 
            else
            {
                // Outside bot mode the level is won once TurnCount reaches PairCount; there is no
                // turn-based loss here, only the time-out above.
                if (m_levelDataModel.TurnCount >= m_levelDataModel.PairCount)
                {
                    if (HasCycledLevelsActive())
                    {
                        CompleteCycledLevel(true);
                    }
                    else
                    {
                        CompleteLevel(true);
                    }
                }
            }


        }

        /// <summary>
        /// Every handler goes through the global ApplicationContainer singleton, so the container
        /// must exist before Initialize is called.
        /// </summary>
        private void InitEvent()
        {

            Singleton<ApplicationContainer>.Instance.EventHolder.OnWinNewLevelCommandEvent += CompleteFromConsoleLevel;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnConsoleLoseLevelEvent += SetLoseTime;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnAddStarAdsEvent += OnAddStarADS;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnMarkLevelExtraStarWatchedEvent += MarkExtraStarWatched;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnApplyMultipliedCrystalCloudRewardEvent += MultiplyCrystalRewardOnLevel;
        }

        private void UiInitEvent()
        {
            // The null checks let Dispose run during teardown after the container or its event
            // holder is gone, without throwing.
            if (Singleton<ApplicationContainer>.Instance != null && Singleton<ApplicationContainer>.Instance.EventHolder != null)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnWinNewLevelCommandEvent -= CompleteFromConsoleLevel;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnConsoleLoseLevelEvent -= SetLoseTime;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnAddStarAdsEvent -= OnAddStarADS;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnMarkLevelExtraStarWatchedEvent -= MarkExtraStarWatched;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnApplyMultipliedCrystalCloudRewardEvent -= MultiplyCrystalRewardOnLevel;
            }
        }

        /// <summary>
        /// Handler for the console lose command: it only sets the remaining time, and the next Tick
        /// sees a value of zero or less and runs the normal lose path.
        /// </summary>
        private void SetLoseTime(float value)
        {
            m_levelDataModel.CurrentTime = value;
        }

        /// <summary>
        /// Opens the lose window but records no result. The level is only finished as lost if the
        /// window calls OnDiscard.
        /// </summary>
        private void EndLevelLose(bool isBot)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.ShowLoselevelWindow(
                m_levelDataModel,
                m_levelDataModel.AditionalTimeCount,
                isBot,
                GetLevelModeForLoseWindow(), OnDiscard
            );
        }

        /// <summary>
        /// Declining the lose-window offer ends the level as a normal, non-cycled loss whatever
        /// IsCycledLevel is.
        /// </summary>
        private void OnDiscard()
        {
            CompleteLevel(false);
        }

        private bool HasCycledLevelsActive()
        {
            return m_levelDataModel.IsCycledLevel;
        }

        /// <summary>
        /// Scores a cycled level much like CompleteLevel, but always pays the base crystal amount,
        /// saves no stars, score or place, and pays crystals straight into the profile.
        /// </summary>
        private void CompleteCycledLevel(bool isWin = false)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchLevelButtonActivity(false);
            m_levelDataModel.IsPause = true;
            // подсчитываем очки
            float timeScore = 0;
            int extraScore = 0;
            float score = 0;
            // The time bonus is added only if no extra time was bought. Example with time 60,
            // spent 40, base multiplier 10, extra time 15 and extra multiplier 5: 20 * 10 + 15 * 5
            // = 275.
            int crystal = m_globalConstants.BASE_CRYSTAL_FOR_LEVEL;
            score = m_levelDataModel.BaseScore + m_levelDataModel.ComboScore;
            if (m_levelDataModel.AditionalTimeCount == 0)
            {
                if (m_levelDataModel.TimeSpentOnLevel < m_levelDataModel.TimeInLevel)
                {
                    timeScore = Mathf.Clamp(
                        (m_levelDataModel.TimeInLevel - m_levelDataModel.TimeSpentOnLevel) *
                        m_globalConstants.BASE_TIME_SCORE_MULTIPLIER
                        + m_globalConstants.LEVEL_EXTRA_TIME * m_globalConstants.EXTRA_TIME_SCORE_MULTIPLIER, 0, float.PositiveInfinity);
                }
                else
                {
                    // Past the nominal time only the extra-time window scores. With time 60, extra
                    // time 15 and spent 70 this gives 5 * 5 = 25; with spent 80 the value is
                    // negative and the clamp makes it 0.
                    timeScore = Mathf.Clamp((m_levelDataModel.TimeInLevel + m_globalConstants.LEVEL_EXTRA_TIME - m_levelDataModel.TimeSpentOnLevel) * m_globalConstants.EXTRA_TIME_SCORE_MULTIPLIER, 0, float.PositiveInfinity);
                }
            }

            score += timeScore + extraScore;

            // Lifts any finished level to the one-star floor. With total 1000 and factor 0.5 the
            // floor is 500; a score of 420 gets 80 added to both score and BaseScore, so the saved
            // base agrees with the shown score.
            float needScoreForFistStar = m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_ONE_STAR;

            if (score < needScoreForFistStar)
            {
                var dif = needScoreForFistStar - score;
                m_levelDataModel.BaseScore += Mathf.RoundToInt(dif);
                score += dif;


            }

            m_levelDataModel.BaseScore += extraScore;

            // Doubling happens after the floor lift, so a lifted score is doubled too. Combo
            // crystals also double: combo 250 at 50 per crystal adds 10 instead of 5.
            if (m_levelDataModel.IsDoubleScore)
            {
                score *= 2;
                crystal = Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_CRYSTAL_FOR_LEVEL + Mathf.RoundToInt((m_levelDataModel.ComboScore * 2) / m_globalConstants.COMBOSCORE_PER_CRYSTAL);
            }
            else
            {
                crystal = Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_CRYSTAL_FOR_LEVEL + Mathf.RoundToInt(m_levelDataModel.ComboScore / m_globalConstants.COMBOSCORE_PER_CRYSTAL);
            }

            // Strict comparisons mean a score exactly on a threshold gets the lower star count
            // here, unlike CompleteLevel, which uses <=.
            int starsCount = m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_THREE_STAR < score 
                ? 3 : m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_TWO_STAR < score ? 2 : 1;

            if (isWin)
            {
                m_levelDataModel.IsWin = true;
            }
            else
            {
                m_levelDataModel.IsLost = true;
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelLoseComplete(m_levelData, m_levelDataModel.CurrentModel);
            }

            // A new LevelData is created on each completion, so the ad and multiplier handlers
            // always act on the latest result.
            m_levelData = new LevelData();
            m_levelData.IsDouble = m_levelDataModel.IsDoubleScore;
            m_levelData.TotalScore = m_levelDataModel.TotalScorInLevel;
            m_levelData.Score = score;
            m_levelData.BaseScore = m_levelDataModel.BaseScore * (m_levelDataModel.IsDoubleScore ? 1 : 1);
            m_levelData.ComboScore = m_levelDataModel.ComboScore * (m_levelDataModel.IsDoubleScore ? 1 : 1);
            m_levelData.TimeScore = timeScore * (m_levelDataModel.IsDoubleScore ? 1 : 1);
            m_levelData.ExtraScore = extraScore;
            m_levelData.CristalFound = crystal;
            m_levelData.ExtraCristalFoud = ApplyDifficultyReward();
            m_levelData.TimeLeft = m_levelDataModel.CurrentTime;
            m_levelData.StarCount = starsCount;
            m_levelData.LevelNumber = m_levelDataModel.LevelNumber;
            m_levelData.EnabledNonconsumableBoosts = m_levelDataModel.NonConsumableLevelBoostType;
            // Compares against the stored best before anything is saved, so equalling the old best
            // is not a high score.
            m_levelData.IsHighScore = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetScore(m_levelDataModel.LevelNumber) < score;
            m_levelDataModel.LevelData = m_levelData;
            
            OnCheckEvent(m_levelData);
            // The cycled path pays crystals here directly; the normal path pays them through
            // OnSaveProfileLevelResult in SaveLevelResults.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.AddCrystal(m_levelData.CristalFound + m_levelData.ExtraCristalFoud);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelComplete(m_levelData, isWin);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelCompleteCycle(m_levelData, isWin: true);
            var cupsEvent = Singleton<ApplicationContainer>.Instance.GameEventsHub.FindActivePermanentEvent(GameEventType.Cups) as GameEventCups;
            // Stays -1 when no cups event is active, so analytics then receive "-1" as the event
            // id.
            long? eventId = -1;
            if (cupsEvent != null)
            {
                eventId = cupsEvent.Config.IdEvent;
            }

            if (isWin)
            {
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.TrackCupsWinAdjust(eventId.ToString(), m_levelDataModel.LevelNumber);
            }
            switch (isWin)
            {
                case true:
                    Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.CupsLevelFinishAdjust(eventId.ToString(), m_levelDataModel.LevelNumber, LevelResultType.win,
                        (int)m_levelDataModel.TimeInLevel);
                    break;
                case false:
                    Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.CupsLevelFinishAdjust(eventId.ToString(), m_levelDataModel.LevelNumber, LevelResultType.fail,
                        (int)m_levelDataModel.TimeInLevel);
                    break;
            }
        }

        /// <summary>
        /// Main completion path for both win and loss: scores the run, builds m_levelData, then on
        /// a win saves progress or on a loss records the failure, and finally raises completion and
        /// analytics calls.
        /// </summary>
        private void CompleteLevel(bool isWin = false)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchLevelButtonActivity(false);
            m_levelDataModel.IsPause = true;
            // подсчитываем очки
            float timeScore = 0;
            int extraScore = 0;
            float score = 0;
            int crystal = m_globalConstants.BASE_CRYSTAL_FOR_LEVEL;
            // Score starts from base plus combo; the time bonus, floor and doubling steps below
            // follow the same rules and order as in CompleteCycledLevel.
            score = m_levelDataModel.BaseScore + m_levelDataModel.ComboScore;
            if (m_levelDataModel.AditionalTimeCount == 0)
            {
                if (m_levelDataModel.TimeSpentOnLevel < m_levelDataModel.TimeInLevel)
                {
                    timeScore = Mathf.Clamp(
                        (m_levelDataModel.TimeInLevel - m_levelDataModel.TimeSpentOnLevel) *
                        m_globalConstants.BASE_TIME_SCORE_MULTIPLIER
                        + m_globalConstants.LEVEL_EXTRA_TIME * m_globalConstants.EXTRA_TIME_SCORE_MULTIPLIER, 0, float.PositiveInfinity);
                }
                else
                {
                    timeScore = Mathf.Clamp((m_levelDataModel.TimeInLevel + m_globalConstants.LEVEL_EXTRA_TIME - m_levelDataModel.TimeSpentOnLevel) * m_globalConstants.EXTRA_TIME_SCORE_MULTIPLIER, 0, float.PositiveInfinity);
                }
            }

            score += timeScore + extraScore;

            float needScoreForFistStar = m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_ONE_STAR;

            if (score < needScoreForFistStar)
            {
                var dif = needScoreForFistStar - score;
                m_levelDataModel.BaseScore += Mathf.RoundToInt(dif);
                score += dif;


            }

            m_levelDataModel.BaseScore += extraScore;

            // A level-specific crystal amount replaces the global base when it is positive; zero
            // or less falls back to BASE_CRYSTAL_FOR_LEVEL.
            int defaultCystalCount = m_levelDataModel.Cristal > 0 ? m_levelDataModel.Cristal : Singleton<ApplicationContainer>.Instance.GlobalConst.BASE_CRYSTAL_FOR_LEVEL;

            if (m_levelDataModel.IsDoubleScore)
            {
                score *= 2;
                crystal = defaultCystalCount + Mathf.RoundToInt((m_levelDataModel.ComboScore * 2) / m_globalConstants.COMBOSCORE_PER_CRYSTAL);
            }
            else
            {
                crystal = defaultCystalCount + Mathf.RoundToInt(m_levelDataModel.ComboScore / m_globalConstants.COMBOSCORE_PER_CRYSTAL);
            }

            // On level numbers below 3 that set their own crystal amount, the combo bonus is
            // dropped and exactly that amount is paid.
            if (m_levelDataModel.LevelNumber < 3 && m_levelDataModel.Cristal > 0)
            {
                crystal = defaultCystalCount;
            }
            
            // Difficulty crystals are kept apart from CristalFound and stored in ExtraCristalFoud.
            int extraCrystal = ApplyDifficultyReward();

            int starsCount;

            // Thresholds are inclusive: with total 1000 and a three-star factor of 0.9, a score of
            // exactly 900 earns three stars.
            if (m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_THREE_STAR <= score)
            {
                starsCount = 3;
            }
            else if (m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_TWO_STAR <= score)
            {
                starsCount = 2;
            }
            else
            {
                starsCount = 1;
            }
			m_levelData = new LevelData();
            m_levelData.IsDouble = m_levelDataModel.IsDoubleScore;
            m_levelData.TotalScore = m_levelDataModel.TotalScorInLevel;
            m_levelData.Score = score;
            m_levelData.BaseScore = m_levelDataModel.BaseScore * (m_levelDataModel.IsDoubleScore ? 1 : 1);
            m_levelData.ComboScore = m_levelDataModel.ComboScore * (m_levelDataModel.IsDoubleScore ? 1 : 1);
            m_levelData.TimeScore = timeScore * (m_levelDataModel.IsDoubleScore ? 1 : 1);
            m_levelData.ExtraScore = extraScore;
            m_levelData.CristalFound = crystal;
            m_levelData.ExtraCristalFoud = extraCrystal;
            m_levelData.TimeLeft = m_levelDataModel.CurrentTime;
            m_levelData.StarCount = starsCount;
            m_levelData.LevelNumber = m_levelDataModel.LevelNumber;
            m_levelData.EnabledNonconsumableBoosts = m_levelDataModel.NonConsumableLevelBoostType;
            m_levelData.IsHighScore = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetScore(m_levelDataModel.LevelNumber) < score;
            m_levelDataModel.LevelData = m_levelData;

            // The record built with LevelNumber + 1 is the one read as the level's previous star
            // count; SaveLevelResults later compares against it to award only new stars.
            var levelCompleteData = new LevelCompleteData(m_levelDataModel.LevelNumber + 1);
            if (m_levelDataModel.IsCycledLevel)
            {
                // Otherwise, the player will be awarded for clearing levels early
                m_levelData.PrevStarCount = 0;
            }
            else
            {
                m_levelData.PrevStarCount = levelCompleteData.GetStarsCount();
            }
            
            // Only a win saves progress; a loss keeps the stored stars, score and place.
            if (isWin)
            {
                SaveLevelResults(m_levelData, levelCompleteData);
                m_levelDataModel.IsWin = true;
            }
            else
            {
                m_levelDataModel.IsLost = true;

                // The lose count grows only when the completed-level count equals this level
                // number, so replaying an older level adds nothing.
                if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() == m_levelDataModel.LevelNumber)
                {
                    int lastLoseLevelCount = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLoseCount(m_levelDataModel.LevelNumber);
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetLoseCount(m_levelDataModel.LevelNumber, lastLoseLevelCount + 1);
                }

                LevelModel completedLevelModel = m_levelDataModel.CurrentModel;

                // One-hit levels report the model from the level data controller instead of the
                // live CurrentModel.
                if (m_levelDataModel.IsOneHitLevel)
                {
                    completedLevelModel = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelModel(m_levelDataModel.LevelNumber);
                }

                Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelLoseComplete(m_levelData, completedLevelModel);
            }

            OnCheckEvent(m_levelData);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelComplete(m_levelData, isWin);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckAutoCompleteTutorial();

            switch (isWin)
            {
                case true:
                    Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.LevelFinishAdjust(m_levelDataModel.LevelNumber, LevelResultType.win, (int)m_levelDataModel.TimeSpentOnLevel);
                    break;
                case false:
                    var levelNumber = m_levelDataModel.LevelNumber;
                    var levelResultType = LevelResultType.fail;
                    var time = (int)m_levelDataModel.TimeSpentOnLevel;
                    // A failure is only prepared for later sending, while a win is sent at once;
                    // both report the time actually spent.
                    Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.PrepareDelayedLevelFailAnalyticsAdjust(levelNumber, levelResultType, time);
                    break;
            }

        }
        
        /// <summary>
        /// Console command that forces a win with a given score: zero or less becomes 1500, combo
        /// is zeroed and no time bonus is added, then the result is saved like a normal win.
        /// </summary>
        private void CompleteFromConsoleLevel(int score)
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSwitchLevelButtonActivity(false);
            if (score <= 0)
            {
                score = 1500;
            }

            m_levelDataModel.IsPause = true;


            // Cycled levels hand over to CompleteCycledLevel with the forced score as BaseScore,
            // then show the cycled completion window and skip the rest.
            if (m_levelDataModel.IsCycledLevel)
            {
                m_levelDataModel.BaseScore = score;
                CompleteCycledLevel(true);
                Singleton<ApplicationContainer>.Instance.EventHolder.OnShowCycledLevelCompleteWindow(m_levelData, m_levelDataModel.CurrentModel);
                return;
            }

            // подсчитываем очки
            float timeScore = 0;
            float extraScore = 0;
            float totalScore = score;
            m_levelDataModel.BaseScore = score;
            // Zeroing the combo means crystals below come only from the base or level amount, plus
            // difficulty crystals kept separately.
            m_levelDataModel.ComboScore = 0;
            int crystal = m_globalConstants.BASE_CRYSTAL_FOR_LEVEL;
            totalScore = score;

            totalScore += timeScore + extraScore;

            float minScoreToStart = m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_ONE_STAR;

            if (totalScore < minScoreToStart)
            {
                var dif = minScoreToStart - totalScore;
                m_levelDataModel.BaseScore += Mathf.RoundToInt(dif);
                totalScore += dif;
            }

            // Same rule as in CompleteLevel, but without the special case for levels below 3.
            int defaultCystalCount = m_levelDataModel.Cristal > 0 ? m_levelDataModel.Cristal : m_globalConstants.BASE_CRYSTAL_FOR_LEVEL;

            if (m_levelDataModel.IsDoubleScore)
            {
                totalScore *= 2;
                crystal = defaultCystalCount + Mathf.RoundToInt((m_levelDataModel.ComboScore * 2) / m_globalConstants.COMBOSCORE_PER_CRYSTAL);
            }
            else
            {
                crystal = defaultCystalCount + Mathf.RoundToInt(m_levelDataModel.ComboScore / m_globalConstants.COMBOSCORE_PER_CRYSTAL);
            }

            int extraCrystal = ApplyDifficultyReward();
            // Inclusive thresholds, as in CompleteLevel, so forced scores get the same stars a
            // played run would.
            int starsCount = m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_THREE_STAR <= totalScore ? 3 : m_levelDataModel.TotalScorInLevel * m_globalConstants.NEEDE_SCORE_FOR_TWO_STAR <= totalScore ? 2 : 1;
            m_levelData = new LevelData();
            m_levelData.IsDouble = m_levelDataModel.IsDoubleScore;
            m_levelData.TotalScore = m_levelDataModel.TotalScorInLevel;
            m_levelData.Score = totalScore;
            m_levelData.BaseScore = m_levelDataModel.BaseScore;
            m_levelData.ComboScore = m_levelDataModel.ComboScore;
            m_levelData.TimeScore = timeScore;
            m_levelData.ExtraScore = extraScore;
            m_levelData.CristalFound = crystal;
            m_levelData.ExtraCristalFoud = extraCrystal;
            m_levelData.TimeLeft = m_levelDataModel.CurrentTime;
            m_levelData.StarCount = starsCount;
            m_levelData.LevelNumber = m_levelDataModel.LevelNumber;
            m_levelData.EnabledNonconsumableBoosts = m_levelDataModel.NonConsumableLevelBoostType;
            m_levelData.IsHighScore = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetScore(m_levelDataModel.LevelNumber) < totalScore;
            // Unlike CompleteLevel, previous stars are always read here, since cycled levels have
            // already returned above.
            var levelCompleteData = new LevelCompleteData(m_levelDataModel.LevelNumber + 1);
            m_levelData.PrevStarCount = levelCompleteData.GetStarsCount();
            SaveLevelResults(m_levelData, levelCompleteData);
            OnCheckEvent(m_levelData);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelComplete(m_levelData, isWin: true);
            // This is only reachable for non-cycled levels, because cycled ones returned earlier.
            if (m_levelDataModel.IsCycledLevel)
            {
                Singleton<ApplicationContainer>.Instance.EventHolder.OnLevelCompleteCycle(m_levelData, isWin: true);
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnShowLevelCompleteWindow(m_levelData, m_levelDataModel.CurrentModel);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnCheckAutoCompleteTutorial();
        }

        /// <summary>
        /// Passes every finished result, won or lost, to an active treasure-path event together
        /// with the level's pair count.
        /// </summary>
        private void OnCheckEvent(LevelData levelData)
        {
            var hub = Singleton<ApplicationContainer>.Instance.GameEventsHub;
            // Without an events hub there is nothing to notify, so completion goes on without it.
            if (hub == null)
            {
                return;
            }
            var treasureEvent = hub.FindActiveTimedEvent(GameEventType.TreasurePath);
            (treasureEvent as GameEventTreasurePath)?.OnWinStreak(levelData, m_levelDataModel.PairCount);
        }

        /// <summary>
        /// Persists a win: adds newly earned stars to the global total, saves crystals, score and
        /// last level, resets the lose count, advances chapter progress and fills chapter fields on
        /// levelData, then stores the completion record and asks for a cloud save.
        /// </summary>
        private void SaveLevelResults(LevelData levelData, LevelCompleteData levelCompleteData)
        {
            var starsCountToEarn = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount();
            // Replays add only the improvement: previous 1 and new 3 add 2 stars, while previous 3
            // and new 2 add none. A first clear, with previous 0, adds all stars and counts as a
            // new level completion.
            if (levelData.PrevStarCount > 0)
            {
                if (levelData.PrevStarCount < levelData.StarCount)
                {
                    int earnedStars = levelData.StarCount - levelData.PrevStarCount;
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetStarCount(starsCountToEarn + earnedStars);
                }
            }
            else
            {
                IncreaseEventsNewLevelCompleteCount();
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetStarCount(starsCountToEarn + levelData.StarCount);
            }
            
            // Difficulty crystals are worked out again here and added to CristalFound for the
            // profile save.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSaveProfileLevelResult(levelData.CristalFound + ApplyDifficultyReward(), 0, levelData.Score);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.LastCompletedLevelNumber = levelData.LevelNumber;
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetScore(m_levelDataModel.LevelNumber, levelData.Score);
            // A win clears the lose count kept by the loss branch of CompleteLevel.
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetLoseCount(m_levelDataModel.LevelNumber, 0);

            // The chapter-end flag for this list index is written only once; an existing key is
            // never overwritten.
            if (Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.Contains(m_levelDataModel.LevelNumber))
            {
                int indexToApply = Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.FindIndex(it => it == m_levelDataModel.LevelNumber);
		
                if (!Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.CHAPTER_END + indexToApply.ToString()))
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.CHAPTER_END + indexToApply.ToString(), 1);
                }
            }
            // Only levels in the chapter list are marked final; every other level gets
            // isFinalChapter false.
            if (Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.Contains(m_levelDataModel.LevelNumber))
            {
                levelData.isFinalChapter = true;
                var temp = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.CurrentSeason();
                var lastLevelType = (int)temp.CurrentChapter;
                // Integer division gives the level's chapter; with 20 levels per chapter, level 40
                // gives 2, and a current chapter of 2 moves to 3. Replaying an earlier chapter end
                // leaves the current chapter unchanged.
                var levelLevelType = m_levelDataModel.LevelNumber / Singleton<ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
                if (lastLevelType == levelLevelType)
                    temp.CurrentChapter.Set(lastLevelType + 1);
                // ChapterNumber is the level's index in the chapter list, not the result of the
                // division above.
                levelData.ChapterNumber = Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_CHAPTER_NUMBERS_FOR_HISTORY_SCREEN.FindIndex(
                    it => it == levelData.LevelNumber);
            } 
            else
            {
                levelData.isFinalChapter = false;
            }
            // Runs after the chapter fields are set, so the stored record reflects them; the cloud
            // save follows all local writes.
            SetLevelCompleteData(levelData, levelCompleteData);
            Singleton<ApplicationContainer>.Instance.EventHolder.OnForcCloudSave();
        }

        /// <summary>
        /// Builds and stores the completion record for this level with the best star count and best
        /// place; three stars also set the free-star-ad flag so that offer is not made again.
        /// </summary>
        private void SetLevelCompleteData(LevelData levelData, LevelCompleteData levelCompleteData)
        {
            int starsCountToSave = CalculateCurrentStarsCount(levelData);
            int playerPlace = CalculatePlayerPlace(levelData, levelCompleteData);
            int hasAcceptedFreeStarADS = levelCompleteData.GetHasAcceptedFreeStarADS();
            // A level already at three stars can gain no extra star, so the ad flag is set as if
            // the offer had been taken.
            if (starsCountToSave == 3)
            {
                hasAcceptedFreeStarADS = 1;
            }
            LevelCompleteData newLevelCompleteData = new LevelCompleteData(levelData.LevelNumber, levelData.Score, playerPlace, starsCountToSave, levelData.PrevStarCount, levelData.TimeLeft, hasAcceptedFreeStarADS);
            Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetLCData(newLevelCompleteData, levelData.LevelNumber);
        }

        /// <summary>
        /// Keeps the better of the old and new star counts, so a weaker replay never lowers the
        /// stored stars.
        /// </summary>
        private int CalculateCurrentStarsCount(LevelData levelData)
        {
            return levelData.StarCount <= levelData.PrevStarCount ? levelData.PrevStarCount : levelData.StarCount;
        }

        /// <summary>
        /// Calculates player's place on leaderboard.
        /// </summary>
        private int CalculatePlayerPlace(LevelData levelData, LevelCompleteData levelCompleteData)
        {
            // With no earlier record the place stays 1 and the bot manager is not asked.
            int place = 1;
            if (levelCompleteData == null)
                return place;

            var botManager = Singleton<ApplicationContainer>.Instance.DataBaseHolder.BotManager;
            // The current place is read from CurrentPlayerPlace right after
            // CalculateLevelCompleteData runs for this result.
            botManager.CalculateLevelCompleteData(levelData);
            place = botManager.CurrentPlayerPlace;

            // A stored place of 0 means none recorded yet, so the new place is used.
            if (levelCompleteData.GetPlace() == 0)
                return place;

            // Lower is better: stored 5 and new 3 give 3, while stored 2 and new 4 keep 2.
            if (levelCompleteData.GetPlace() >= place)
                return place;
            
            return levelCompleteData.GetPlace();
        }

        /// <summary>
        /// Returns crystals above the base amount for harder levels: with a hard reward of 15 and a
        /// base of 10 it gives 5, so base plus extra equals the full hard reward.
        /// </summary>
        private int ApplyDifficultyReward()
        {
            int extraCrystal = 0;
            switch (m_levelDataModel.CurrentLevelDifficulty)
            {
                case LevelDifficulty.Easy:
                    extraCrystal = 0;
                    break;
                case LevelDifficulty.Hard:
                    // Difficulties not listed in the switch, like Easy, leave the extra at 0.
                    extraCrystal = m_globalConstants.HARD_LEVEL_CRYSTAL_REWARD - m_globalConstants.BASE_CRYSTAL_FOR_LEVEL;
                    break;
                case LevelDifficulty.VeryHard:
                    extraCrystal = m_globalConstants.VERY_HARD_LEVEL_CRYSTAL_REWARD - m_globalConstants.BASE_CRYSTAL_FOR_LEVEL;
                    break;
            }
            return extraCrystal;
        }

        /// <summary>
        /// Turns the level type into the mode name the lose window receives; only "pairs" levels
        /// are refined, and other types pass through as they are.
        /// </summary>
        private string GetLevelModeForLoseWindow()
        {
            var type = m_levelDataModel.TypeLevel;

            if (m_levelDataModel.TypeLevel == "pairs")
            {
                if (m_levelDataModel.IsColor)
                {
                    type = "color";
                }
                // Later flags override earlier ones, so a level with both IsColor and IsWord is
                // reported as "word".
                if (m_levelDataModel.IsBw)
                {
                    type = "blackwhite";
                }
                if (m_levelDataModel.IsSiluets)
                {
                    type = "silhuet";
                }
                if (m_levelDataModel.IsWord)
                {
                    type = "word";
                }
            }

            return type;
        }

        /// <summary>
        /// Rewarded-ad handler that grants one extra star to the last result and updates the global
        /// star total and stored record; the callback runs on every path, even when the feature is
        /// off or no star is added.
        /// </summary>
        private void OnAddStarADS(Action callbeck)
        {
            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsEnableStarAds)
            {
                // Three stars is the cap, so nothing is granted and the caller just continues.
                if (m_levelData.StarCount == 3)
                {
                    callbeck?.Invoke();
                    return;
                }

                // The global total grows by exactly one star and the stored record is rebuilt
                // through SetLevelCompleteData, which keeps the higher of the new and previous
                // star counts.
                m_levelData.StarCount++;
                var levelCompleteData = new LevelCompleteData(m_levelData.LevelNumber + 1);
                var starsCountToEarn = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetStarCount();
                Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.SetStarCount(starsCountToEarn + 1);
                levelCompleteData.SetHasAcceptedFreeStarADS(1);
                SetLevelCompleteData(m_levelData, levelCompleteData);
                callbeck?.Invoke();
            }
            else
            {
                callbeck?.Invoke();
            }
        }

        /// <summary>
        /// Stores that the extra-star ad was watched without changing stars, so the flag persists
        /// with the existing record.
        /// </summary>
        private void MarkExtraStarWatched()
        {
            if (Singleton<ApplicationContainer>.Instance.FeatureConfigManager.Config.IsEnableStarAds)
            {
                var levelCompleteData = new LevelCompleteData(m_levelData.LevelNumber + 1);
                levelCompleteData.SetHasAcceptedFreeStarADS(1);
                SetLevelCompleteData(m_levelData, levelCompleteData);
            }
        }
        
        /// <summary>
        /// Scales the crystals of the last result by the multiplier and pays only the difference,
        /// since the base amount was already paid when the level was saved.
        /// </summary>
        private void MultiplyCrystalRewardOnLevel(float multiplier)
        {
            int totalCrystalsReward = m_levelData.CristalFound + m_levelData.ExtraCristalFoud;
            // Rounding up favours the player: 13 crystals at 1.5 give 19.5, which becomes 20, so 7
            // more are paid.
            int totalCrystalsRewardMultiplied = Mathf.CeilToInt(totalCrystalsReward * multiplier);
            int crystalOffsetAmount = totalCrystalsRewardMultiplied - totalCrystalsReward;
            m_levelData.ExtraCristalFoud = totalCrystalsRewardMultiplied - m_levelData.CristalFound; // This is for possible later calls and saves.
            // Only the crystal difference is saved; score and the second value stay 0, so the
            // level score is not counted again.
            Singleton<ApplicationContainer>.Instance.EventHolder.OnSaveProfileLevelResult(crystalOffsetAmount, 0, 0);
        }

        /// <summary>
        /// Called from SaveLevelResults only on a first clear, where the previous star count is 0.
        /// </summary>
        private void IncreaseEventsNewLevelCompleteCount()
        {
            IncreaseMysteryBoxLevelCompleteCountIfNeeded();
        }

        private void IncreaseMysteryBoxLevelCompleteCountIfNeeded()
        {
        }
    }
}
