/*
 * Keeps the player's level progress in memory and mirrors each change into
 * DataBaseHolder.GameState. It holds the count of completed levels, stars, best score per level
 * under keys LEVEL_SCORE + "_" + index, per-level complete data, lose counts with timestamps, a
 * play counter and the puzzle index per season. An instance is filled either by the DataBaseHolder
 * constructor or by the parameterless constructor followed by InitializeLevelProgres; until then
 * m_dataBaseHolder is null and writing methods throw. SetScore advances completion, skips over a
 * following level of type "bonuse", and for bonus levels compares scores through the fractional
 * digit that picks a sub-level. Several reads go through
 * Singleton<ApplicationContainer>.Instance.DataBaseHolder rather than the stored holder.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Tools;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Models.Level
{
    public class LevelProgres
    {
        /// <summary>
        /// Number of completed levels, which is also the index of the next level to play; when
        /// SetScore is called in order, m_levelScore.Count stays equal to it.
        /// </summary>
        private int m_levelCountComplite;
        private int m_starCount;
        private int m_playsCount;

        private List<float> m_levelScore = new List<float>();

        /// <summary>
        /// Filled only for levels that produce complete data, so its positions need not match level
        /// indexes one for one.
        /// </summary>
        private List<LevelCompleteData> m_lc_Data = new List<LevelCompleteData>();
        private DataBaseHolder m_dataBaseHolder;

        private string m_separator = "_";
        /// <summary>
        /// Overwritten by DateTime.TryParse in both loaders; when parsing fails TryParse sets
        /// DateTime.MinValue, so the next IncreasePlaysCount sees a huge gap and resets the play
        /// count to 0.
        /// </summary>
        private DateTime m_lastPlayTime = DateTime.Now;

        /// <summary>
        /// Prefers the current season's stored chapter. Otherwise it derives the chapter by integer
        /// division of completed levels by LEVELCOUNT_BY_CHAPTER, for example 45 done with 15 per
        /// chapter gives 3, and stores that into season 1 only if season 1 had none. The computed
        /// value is returned even when season 1 already held a chapter.
        /// </summary>
        public int CurrentMap
        {
            get
            {
                var currentSeason = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.CurrentSeason();
                if (currentSeason.CurrentChapter.HasValue)
                    return (int)currentSeason.CurrentChapter;

                var firstSeason = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Season(1);

                if (!firstSeason.CurrentChapter.HasValue)
                    firstSeason.CurrentChapter.Set(m_levelCountComplite / Singleton<ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER);

                return m_levelCountComplite / Singleton<ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
            }
        }

        public void CheckMap()
        {

        }

        public int CurrentPuzzle { get; private set; }
        public List<float> LevelScores => m_levelScore;
        public int PlaysCount => m_playsCount;

        /// <summary>
        /// An index at or past the end gives null; a negative index throws from the list indexer.
        /// </summary>
        public LevelCompleteData GetLevelCompleteData(int index)
        {
            if (index >= m_lc_Data.Count)
                return null;

            return m_lc_Data[index];
        }

        /// <summary>
        /// Replaces an existing entry in place; any index at or beyond Count appends at the end, so
        /// an index of 10 on a list of 3 lands at position 3.
        /// </summary>
        public void SetLevelCompleteData(LevelCompleteData lc, int index)
        {
            Debug.Log(string.Format("Data set: {0} {1}", lc.ToString(), index));
            if (index < m_lc_Data.Count)
            {
                m_lc_Data[index] = lc;
                Debug.Log(string.Format("Data set: {0} {1}", lc.ToString(), index));
            }
            else
            {
                m_lc_Data.Add(lc);
            }
        }
        public int StarCount => m_starCount;

        /// <summary>
        /// Leaves m_dataBaseHolder null; InitializeLevelProgres must run before any method that
        /// reads or writes game state through it.
        /// </summary>
        public LevelProgres()
        {

        }

        /// <summary>
        /// Loads counters, then walks each completed level, adding its stored score (0 if missing).
        /// Complete data is added only for levels that already have a stored Score and only when
        /// GetPlace() is not negative.
        /// </summary>
        public LevelProgres(DataBaseHolder dataBaseHolder)
        {
            m_levelScore = new List<float>();

            this.m_dataBaseHolder = dataBaseHolder;

            m_levelCountComplite = (int)m_dataBaseHolder.GameState.Global.CurrentLevel;
            m_starCount = (int)m_dataBaseHolder.GameState.Global.StarsCount;

            m_playsCount = m_dataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAY_COUNT, 0);

            DateTime.TryParse(m_dataBaseHolder.GameState.GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_PLAY_DATETIME), out m_lastPlayTime);

            for (int i = 0; i < m_levelCountComplite; i++)
            {
                var levelSate = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Level(i);
                var score = m_dataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_SCORE + m_separator + i.ToString(), 0);
                m_levelScore.Add(score);

                if (levelSate.Score.HasValue)
                {
                    LevelCompleteData data = new LevelCompleteData(i + 1);
                    if (data.GetPlace() >= 0)
                    {
                        m_lc_Data.Add(data);
                    }
                }
            }
        }

        /// <summary>
        /// Same loading as the constructor, except that levels with no stored Score get complete
        /// data rebuilt from their score. It needs LevelDataController to have level models for
        /// every completed index. m_lc_Data is not cleared first, so a second call appends to what
        /// the first one added.
        /// </summary>
        public void InitializeLevelProgres(DataBaseHolder dataBaseHolder)
        {
            m_levelScore = new List<float>();

            this.m_dataBaseHolder = dataBaseHolder;

            m_levelCountComplite = (int)m_dataBaseHolder.GameState.Global.CurrentLevel;
            m_starCount = (int)m_dataBaseHolder.GameState.Global.StarsCount;

            m_playsCount = m_dataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAY_COUNT, 0);

            DateTime.TryParse(m_dataBaseHolder.GameState.GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_PLAY_DATETIME), out m_lastPlayTime);

            for (int i = 0; i < m_levelCountComplite; i++)
            {
                var levelSate = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.Level(i);
                var score = m_dataBaseHolder.GameState.GetStateFloatValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_SCORE + m_separator + i.ToString(), 0);
                var timeLeft = (float)levelSate.TimeLeft;

                m_levelScore.Add(score);


                if (!levelSate.Score.HasValue)
                {
                    // Place starts at 0 and the three thresholds are checked in rising order so
                    // the highest one passed wins: with TotalScore 100, star shares 0.3, 0.6 and
                    // 0.9 and a score of 80, place ends at 2.
                    var place = 0;
                    var stars = 1;
                    var money = 0;

                    var levelModel = m_dataBaseHolder.LevelDataController.GetLevelModel(i);
                    if (score >= levelModel.TotalScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_ONE_STAR)
                    {
                        place = 1;
                    }
                    if (score >= levelModel.TotalScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_TWO_STAR)
                    {
                        place = 2;
                    }
                    if (score >= levelModel.TotalScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR)
                    {
                        place = 3;
                    }

                    // Each of the nine multipliers, jittered by up to ±0.03 per load, gives a bot
                    // bar; every bar above the score sets stars to j + 2, so the last such j wins.
                    // A score that beats all nine bars keeps stars at 1, and a score below the
                    // last bar gives 10.
                    for (int j = 0; j < 9; j++)
                    {
                        var botbar = levelModel.TotalScore * (Singleton<ApplicationContainer>.Instance.GlobalConst.BOT_SCORE_MULTIPLIER_V1[j] + UnityEngine.Random.Range(-0.03f, 0.03f)) * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR;
                        if (score < botbar)
                        {
                            stars = j + 2;
                        }
                    }

                    LevelCompleteData data = new LevelCompleteData(i, score, stars, place, money, timeLeft, (int)levelSate.HasAcceptedFreeStarADS);
                    m_lc_Data.Add(data);

                }
                else
                {
                    LevelCompleteData data = new LevelCompleteData(i + 1);
                    if (data.GetPlace() >= 0)
                    {
                        m_lc_Data.Add(data);
                    }
                }
            }
        }

        /// <summary>
        /// Overwrites the star total rather than adding to it, and persists it at once.
        /// </summary>
        public void SetStars(int startcount)
        {
            m_starCount = startcount;
            m_dataBaseHolder.GameState.Global.StarsCount.Set(m_starCount);
        }

        /// <summary>
        /// A level at or past the completed count counts as a new completion. Example: with 4 done,
        /// SetScore(4, 120) adds 120 and moves the count to 5; if level 5 is "bonuse" the count
        /// goes to 6, level 5's score is stored as 0 and a 0 is added to the list, and analytics
        /// get 6.
        /// </summary>
        public void SetScore(int level, float score)
        {
            if (level >= m_levelCountComplite)
            {
                m_levelScore.Add(score);
                m_levelCountComplite++;
                if (m_levelCountComplite < m_dataBaseHolder.LevelDataController.GetLevelCount() && m_dataBaseHolder.LevelDataController.GetLevelModel(m_levelCountComplite).Type == "bonuse")
                {
                    m_levelCountComplite++;
                    m_dataBaseHolder.GameState.Global.CurrentLevel.Set(m_levelCountComplite);
                    m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_SCORE + m_separator + level.ToString(), score);
                    m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_SCORE + m_separator + (level + 1).ToString(), 0);
                    m_levelScore.Add(0);
                }

                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.LevelUpAdjust(m_levelCountComplite);
                Singleton<ApplicationContainer>.Instance.AnaliticsEventHolder.LevelUnlock(m_levelCountComplite);

                m_dataBaseHolder.GameState.Global.CurrentLevel.Set(m_levelCountComplite);
                m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_SCORE + m_separator + level.ToString(), score);

            }
            else
            {
                // Replay path: level must be below the completed count, since m_levelScore[level]
                // is read directly.
                if (m_dataBaseHolder.LevelDataController.GetLevelModel(level).Type == "bonuse")
                {
                    // Takes the fractional parts of the new and stored scores. Stored 150.2 and
                    // new 170.2 share .2, so the higher 170.2 replaces it; a stored whole number
                    // such as 150 has fraction 0, so any higher new score replaces it.
                    var levelFloat1 = (score - Mathf.FloorToInt(score));
                    var levelFloat2 = (m_levelScore[level] - Mathf.FloorToInt(m_levelScore[level]));
                    if (levelFloat1 == levelFloat2 || levelFloat2 == 0)
                    {
                        if (m_levelScore[level] < score)
                        {
                            m_levelScore[level] = score;
                            m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_SCORE + m_separator + level.ToString(), score);
                        }
                    }
                    else
                    {
                        // Find returns null if no sub-level has that index, and the TotalScore
                        // read would then throw. Each score's tier uses the total of the
                        // sub-level that score carries.
                        var subLevel = m_dataBaseHolder.LevelDataController.GetLevelModel(level).GetSubLevels().Find((LevelModel el) =>
                        {
                            // Multiplying the fraction by 10 and rounding turns .2 into sub-level
                            // index 2, absorbing float error such as 0.19999.
                            return el.IndexBonuseLevel == Mathf.RoundToInt(levelFloat2 * 10);
                        });
                        var subLevelScore = subLevel.TotalScore;
                        var curentSubLevel = m_dataBaseHolder.LevelDataController.GetLevelModel(level).GetSubLevels().Find((LevelModel el) =>
                        {
                            return el.IndexBonuseLevel == Mathf.RoundToInt(levelFloat1 * 10);
                        });
                        var subLevelStoredScore = curentSubLevel.TotalScore;
                        // Tiers use strict comparison: with a three-star share of 0.9 and a
                        // sub-level total of 200, a score of 185 passes 180 for tier 3, while
                        // exactly 180 does not. The new score replaces the stored one only when
                        // its tier is strictly higher, so a lower raw score on a harder sub-level
                        // can win.
                        var storedSubLevelI = subLevelScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR < m_levelScore[level] ? 3 :
                            (subLevelScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_TWO_STAR < m_levelScore[level] ? 2 : 1);
                        var curentSubLevelI = subLevelStoredScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_THREE_STAR < score ? 3 :
                            (subLevelStoredScore * Singleton<ApplicationContainer>.Instance.GlobalConst.NEEDE_SCORE_FOR_TWO_STAR < score ? 2 : 1);
                        if (curentSubLevelI > storedSubLevelI)
                        {
                            m_levelScore[level] = score;
                            m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_SCORE + m_separator + level.ToString(), score);
                        }
                    }
                }
                else
                {
                    // Ordinary levels keep only the higher of the stored and new score.
                    if (m_levelScore[level] < score)
                    {
                        m_levelScore[level] = score;
                        m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_SCORE + m_separator + level.ToString(), score);
                    }
                }
            }
        }

        /// <summary>
        /// Stamps the loss with the current UTC time each call, so the five-day window in
        /// GetLoseCount restarts from the latest loss.
        /// </summary>
        public void SetLoseCount(int level, int value)
        {
            m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_LAST_LOSE_TIME + m_separator + level.ToString(), DateTime.UtcNow.ToString());
            m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_LOSE_COUNT + m_separator + level.ToString(), value);
        }

        /// <summary>
        /// If the last loss is more than five days old, the stored count is reset to 0 and 0 is
        /// returned; otherwise the stored count is returned, 0 when absent. DateTime.Parse throws
        /// if the stored timestamp cannot be parsed.
        /// </summary>
        public int GetLoseCount(int level)
        {
            if (Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_LAST_LOSE_TIME + m_separator + level.ToString()))
            {
                var lastLoseTime = DateTime.Parse(Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.GetStateStringValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_LAST_LOSE_TIME + m_separator + level.ToString()));
                if ((DateTime.UtcNow - lastLoseTime) > new TimeSpan(5, 0, 0, 0))
                {
                    Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_LOSE_COUNT + m_separator + level.ToString(), 0);
                    return 0;
                }
            }
            return m_dataBaseHolder.GameState.GetStateIntValue(Singleton<ApplicationContainer>.Instance.GlobalConst.LEVEL_LOSE_COUNT + m_separator + level.ToString(), 0);
        }

        /// <summary>
        /// Persists the index into the current season's PuzzleKey as well as memory.
        /// </summary>
        internal void SetPuzzleIndex(int chapter)
        {
            CurrentPuzzle = chapter;
            m_dataBaseHolder.GameState.CurrentSeason().PuzzleKey.Set(CurrentPuzzle);
        }

        /// <summary>
        /// First copies the global puzzle key into season 1 if season 1 has none. A current season
        /// without a key, when it is above 1, starts at the previous season's key plus one, so
        /// season 3 after a season-2 key of 7 gets 8. Otherwise the stored key is read, with the
        /// in-memory value as default.
        /// </summary>
        internal void LoadpazzleIndex()
        {
            var firstSeason = m_dataBaseHolder.GameState.Season(1);
            if (!firstSeason.PuzzleKey.HasValue)
            {
                CurrentPuzzle = (int)m_dataBaseHolder.GameState.Global.PuzzleKey;
                firstSeason.PuzzleKey.Set(CurrentPuzzle);
            }

            var currentSeason = m_dataBaseHolder.GameState.CurrentSeason();
            if (!currentSeason.PuzzleKey.HasValue)
            {
                if (m_dataBaseHolder.SessionData.CurrentSeason > 1)
                {
                    var lastSeasonPuzzleNumber = (int)m_dataBaseHolder.GameState.Season(Singleton<ApplicationContainer>.Instance.DataBaseHolder.SessionData.CurrentSeason - 1).PuzzleKey;
                    CurrentPuzzle = lastSeasonPuzzleNumber + 1;
                    currentSeason.PuzzleKey.Set(CurrentPuzzle);
                }
            }
            else
            {
                CurrentPuzzle = currentSeason.PuzzleKey.Get(CurrentPuzzle);
            }
        }

        /// <summary>
        /// Index equal to the score count, the next unplayed level, gives 0; any higher index gives
        /// -1; a negative index throws.
        /// </summary>
        public float GetScore(int level)
        {
            if (level == m_levelScore.Count)
            {
                return 0;
            }
            else if (level > m_levelScore.Count)
            {
                return -1;
            }
            else
            {
                return m_levelScore[level];
            }
        }

        public int GetLevelCountComplite()
        {
            return m_levelCountComplite;
        }

        /// <summary>
        /// Chapters are counted from 1, and chapter 0 is treated like 1. With 37 done and 15 per
        /// chapter: chapter 3 gives 37 - 30 = 7, chapter 2 gives 22 clamped to 15, chapter 4 gives
        /// -8 clamped to 0.
        /// </summary>
        public int GetLevelCountCompliteByChapter(int chapter)
        {
            var precedentChapterCount = chapter - 1;
            if (precedentChapterCount < 0)
                precedentChapterCount = 0;
            var precedentLevelsCount = precedentChapterCount * Singleton<ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
            return Mathf.Clamp(m_levelCountComplite - precedentLevelsCount, 0, Singleton<ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER);
        }

        /// <summary>
        /// Scans positions from (max(1, chapter) - 1) * N up to max(1, chapter) * N in m_lc_Data,
        /// where N is levels per chapter, skipping positions past its end, and counts entries whose
        /// place equals FIRST_PLACE_INDEX.
        /// </summary>
        public int GetCrownCountByChapter(int chapter)
        {
            var result = 0;
            var levelMax = Mathf.Max(1, chapter) * Singleton<ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER;
            for (int i = levelMax - Singleton<ApplicationContainer>.Instance.GlobalConst.LEVELCOUNT_BY_CHAPTER; i < levelMax; i++)
            {
                if (i < m_lc_Data.Count)
                {
                    if (m_lc_Data[i].GetPlace() == Singleton<ApplicationContainer>.Instance.GlobalConst.FIRST_PLACE_INDEX)
                    {
                        result++;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Skipped while energy is full and the triggered key has never been set; once any call
        /// gets past this check the key is written, so later calls count even at full energy. The
        /// count restarts at 0 when the last play is older than PLAY_COUNT_RESET_HOURS, using local
        /// time.
        /// </summary>
        public void IncreasePlaysCount()
        {
            if (Singleton<ApplicationContainer>.Instance.EnergyController.EnergyCount >= Singleton<ApplicationContainer>.Instance.EnergyController.MaxEnergy &&
                    !Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.HasKey(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAY_COUNT_TRIGGERED))
            {
                return;
            }

            Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAY_COUNT_TRIGGERED, 1);

            if (DateTime.Now - m_lastPlayTime > TimeSpan.FromHours((double)Singleton<ApplicationContainer>.Instance.GlobalConst.PLAY_COUNT_RESET_HOURS))
            {
                m_playsCount = 0;
            }

            m_lastPlayTime = DateTime.Now;
            m_playsCount++;

            m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAY_COUNT, m_playsCount);
            m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.LAST_PLAY_DATETIME, m_lastPlayTime.ToString());

        }

        /// <summary>
        /// Never goes below 0 and persists the count even when it did not change; the last play
        /// time is left as it was.
        /// </summary>
        public void DecreasePlaysCount()
        {
            if (m_playsCount > 0)
            {
                m_playsCount--;
            }

            m_dataBaseHolder.GameState.SetState(Singleton<ApplicationContainer>.Instance.GlobalConst.PLAY_COUNT, m_playsCount);
        }
    }
}
