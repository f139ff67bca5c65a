/*
 * Keeps the rival bots shown on a level's leaderboard. It picks the bot id list for the current
 * season and builds a BotData for each bot, loading its saved per-level scores on construction.
 * After a level, CalculateLevelCompleteData either rolls new bot scores from chapter-based
 * multipliers and saves them to game state, or reuses the stored ones. It then sorts the scores
 * from highest to lowest and counts the player's place. BotData holds each bot's best score per
 * level and picks its avatar sprite from level progress, caching the loaded sprite.
 */
using Assets.Scripts.DataTools;
using Assets.Scripts.System.Application;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class BotManager
    {
        /// <summary>
        /// Formatted with the bot id and then the level number, so bot 3 on level 12 gives
        /// "bot_3_data_12".
        /// </summary>
        private const string BOT_DATA_STATE_KEY = "bot_{0}_data_{1}";

        private Models.Level.LevelDataController m_levelsData;
        private DataBaseHolder m_dataBaseHolder;

        private GlobalConst m_globalConst;
        private List<BotData> m_botsData = new List<BotData>();
        /// <summary>
        /// Starts at 1 and goes up by one for each bot whose score is strictly above the player's,
        /// so two higher bots give place 3.
        /// </summary>
        private int m_currentPlayerPlace;
        private List<float> m_levelCompleteBotsScore = new List<float>();
        private List<BotData> m_levelCompleteBotsData = new List<BotData>();

        public int CurrentBotFightAvatarIndex => m_dataBaseHolder.AvatarContainer.CurrentBotFightAvatarIndex;
        public int CurrentPlayerPlace => m_currentPlayerPlace;
        public List<float> LevelCompleteBotsScore => m_levelCompleteBotsScore;
        public List<BotData> LevelCompleteBotsData => m_levelCompleteBotsData;

        /// <summary>
        /// Recomputed on every access, because the season depends on the current puzzle or map
        /// index.
        /// </summary>
        public List<int> CurrentBotIDs => GetCurrentBotIds();
        public BotManager(GlobalConst globalConst, Models.Level.LevelDataController levelsData, DataBaseHolder dataBaseHolder)
        {
            m_globalConst = globalConst;
            m_levelsData = levelsData;
            m_dataBaseHolder = dataBaseHolder;

            // Runs after the fields are assigned, because LoadData and CurrentBotIDs read
            // m_levelsData and m_globalConst.
            LoadData();
        }
        public void InitializeCurrentBotAvatar(int botAvatarIndex)
        {
            m_dataBaseHolder.AvatarContainer.InitializeBotFightAvatar(botAvatarIndex, m_dataBaseHolder.Profiles.CurrentProfile.AvatarIndex);
        }

        /// <summary>
        /// A bot missing from m_botsData gets a fresh BotData that is not added to the list. An id
        /// outside the current season's list gives null.
        /// </summary>
        public BotData GetBotData(int id)
        {
            BotData data = m_botsData.Find(data => data.id == id);
            if (data == null)
            {
                data = CreateBotData(id);
            }

            return data;
        }


        public void CalculateLevelCompleteData(LevelData currentLevelData)
        {
            int playerAvatarIndex = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex;
            // The current season's bot ids are shuffled by the utility, with the level number
            // passed along.
            List<int> currentBotIDsShuffled = Singleton<ApplicationContainer>.Instance.Utility.ListOperation.ShuffleList(CurrentBotIDs, currentLevelData.LevelNumber);

            // The results are reset on every call so that scores and places from an earlier level
            // do not build up.
            m_currentPlayerPlace = 1;
            m_levelCompleteBotsScore.Clear();
            m_levelCompleteBotsData.Clear();

            // Looks for a rival, other than the player's avatar id, that has no positive score for
            // this level. When one is found, fresh scores are rolled and saved.
            BotData nullScore = m_botsData.Find(it => it.GetLevelScore(currentLevelData.LevelNumber) <= 0
                                                        && it.id != playerAvatarIndex);
            // корректно отработать для 1 уровня, когда не было досохранено боты
            if (nullScore != null)
            {
                // Any such bot means the level has no full saved set, so the whole set is rolled
                // again rather than mixing saved and new scores.
                SaveNewBotData(currentBotIDsShuffled, currentLevelData);
            }
            else
            {
                LoadDataFromSave(currentBotIDsShuffled, currentLevelData);
            }         
        }

        private void SaveNewBotData(List<int> botIndex, LevelData currentLevelData)
        {
            // Each entry is read by the bot's position in the shuffled list, so there must be at
            // least as many multipliers as bots.
            List<float> multiplier = GetCurrentBotMultipliers(currentLevelData.LevelNumber);
        
            for (int i = 0; i < botIndex.Count; i++)
            {
                // Example: TotalScore 1000, multiplier 0.8, random offset 0.05 and
                // NEEDE_SCORE_FOR_THREE_STAR 0.9 give 1000 * 0.85 * 0.9 = 765.
                float botScore = currentLevelData.TotalScore * (multiplier[i] + UnityEngine.Random.Range(-m_globalConst.MULTIPLIER_RANGE_DIFFERENCE, m_globalConst.MULTIPLIER_RANGE_DIFFERENCE)) * m_globalConst.NEEDE_SCORE_FOR_THREE_STAR;
              
                m_levelCompleteBotsScore.Add(botScore);

                // The comparison is strict, so a bot that ties the player does not push the player
                // down a place.
                if (currentLevelData.Score < botScore)
                {
                    m_currentPlayerPlace++;
                }
            }

            // After sorting, the i-th highest score goes to the i-th shuffled bot, so
            // LevelCompleteBotsScore and LevelCompleteBotsData line up by index.
            m_levelCompleteBotsScore = m_levelCompleteBotsScore.OrderByDescending(score => score).ToList();

            for (int i = 0; i < botIndex.Count; i++)
            {
                var data = GetBotData(botIndex[i]);
                // AddLevelScore keeps the higher of the old and new score, so a lower roll never
                // replaces a stored result.
                data.AddLevelScore(currentLevelData.LevelNumber, Mathf.RoundToInt(m_levelCompleteBotsScore[i]));
                m_levelCompleteBotsData.Add(data);
            }
            // Only bots held in m_botsData are written, under keys built from BOT_DATA_STATE_KEY.
            SaveLevelData(currentLevelData.LevelNumber);
        }

        private void LoadDataFromSave(List<int> botIndex, LevelData currentLevelData)
        {
            int currentIndex = 0;

            for (int i = 0; i < botIndex.Count; ++i)
            {
                currentIndex = botIndex[i];

                // A level with no stored score reads as 0.
                int currentScore = GetBotData(currentIndex).GetLevelScore(currentLevelData.LevelNumber);
                m_levelCompleteBotsScore.Add(currentScore);

                if (currentLevelData.Score < currentScore)
                {
                    m_currentPlayerPlace++;
                }
            }

            m_levelCompleteBotsScore = m_levelCompleteBotsScore.OrderByDescending(score => score).ToList();

            for (int i = 0; i < botIndex.Count; ++i)
            {
                currentIndex = botIndex[i];

                m_levelCompleteBotsData.Add(GetBotData(currentIndex));
            }
        }

        private List<float> GetCurrentBotMultipliers(int currentLevelNumber)
        {
            // The chapter index is made 1-based. Each bound is exclusive, so if the V1 end chapter
            // is 3, then chapter 3 already falls through to the V2 check.
            int currentChapter = m_levelsData.GetChapterByLevelNumber(currentLevelNumber) + 1;

            if(currentChapter < m_globalConst.BOT_MULTIPLIER_V1_END_CHAPTER)
            {
                return m_globalConst.BOT_SCORE_MULTIPLIER_V1;
            }
            else if(currentChapter < m_globalConst.BOT_MULTIPLIER_V2_END_CHAPTER)
            {
                return m_globalConst.BOT_SCORE_MULTIPLIER_V2;
            }
            else
            {
                return m_globalConst.BOT_SCORE_MULTIPLIER_V3;
            }
        }

        private BotData CreateBotData(int id)
        {
            // Only ids in the current season's list get data; any other id returns null.
            if (!CurrentBotIDs.Contains(id))
            {
                return null;
            }

            var names = Singleton<ApplicationContainer>.Instance.GlobalConst.BOT_NAMES_BY_ID;
            var avatars = Singleton<ApplicationContainer>.Instance.GlobalConst.BOT_AVATARS_BY_ID;

            // BOT_NAMES_BY_ID and BOT_AVATARS_BY_ID are indexed by bot id and must hold every id
            // in the season list.
            string name = names[id];
            var sprites = avatars[id];
            BotData data = new BotData(id, name, sprites);

            return data;
        }

        private void LoadData()
        {
            // Level keys 0 to levelCount - 1 are loaded, with the loop counter used as the level
            // number.
            int levelCount = m_levelsData.GetLevelCountComplete();

            foreach (var id in CurrentBotIDs)
            {
                BotData data = CreateBotData(id);

                for (int i = 0; i < levelCount; i++)
                {
                    
                    // state is replaced on each pass, so after the loop it holds the state of the
                    // last loaded level.
                    data.state = Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.BotState(id, i);
                   
                    var botScore = data.state.BotScore;
                    data.AddLevelScore(i, (int)botScore);
                }

                m_botsData.Add(data);
            }
        }

        /// <summary>
        /// Sets the score of the state each bot last held to zero, then rebuilds empty BotData for
        /// the current season's ids.
        /// </summary>
        public void ClearAllData()
        {
            m_levelsData.GetLevelCountComplete();
            var ids = CurrentBotIDs;

            foreach (var data in m_botsData)
            {
                // The null check skips bots that never loaded a state, for example when no levels
                // were complete.
                data.state?.BotScore.Set(0);
            }
         
            m_botsData.Clear();

            foreach (var id in ids)
            {
                BotData data = CreateBotData(id);
                m_botsData.Add(data);
            }
        }

        private void SaveLevelData(int levelNumber)
        {
            foreach (var currenBot in m_botsData)
            {
                // Bots that are null or have no recorded levels are skipped before the lookup.
                var currentData = currenBot?.GetLevelsInfo();
                if (currentData == null || currentData.Count == 0) 
                    continue;

                foreach (var pair in currenBot.GetLevelsInfo())
                {
                    if (pair.Key == levelNumber)
                    {
                        int score = pair.Value;

                        string key = string.Format(BOT_DATA_STATE_KEY, currenBot.id, levelNumber);

                        Singleton<ApplicationContainer>.Instance.DataBaseHolder.GameState.SetState(key, score);
                        break;
                    }
                }
            }
        }

        private List<int> GetCurrentBotIds()
        {
            int seasonIndex = GetCurrentSeasonIndex();

            // Season 1 and any index other than 2 or 3 fall back to BOT_IDS_S1.
            switch(seasonIndex)
            {
                case 1:
                default:
                    return m_globalConst.BOT_IDS_S1;
                case 2:
                    return m_globalConst.BOT_IDS_S2;
                case 3:
                    return m_globalConst.BOT_IDS_S3;
            }
        }

        private int GetCurrentSeasonIndex()
        {
            int currentLevelIndex = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex();
            // A puzzle index of zero or below falls back to the map index.
            if (currentLevelIndex <= 0)
            {
                currentLevelIndex = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex();
            }

            Dictionary<int, int[]> chapterMinMaxLevelNumber = Singleton<ApplicationContainer>.Instance.GlobalConst.CHAPTER_MIN_MAX;
            int seasonIndex = 1;
            // The first chapter in enumeration order whose max level is at or above the index
            // wins. For example, with {1:[1,50], 2:[51,100]}, index 70 gives 2. If no chapter
            // matches, the result stays 1.
            foreach (var pair in chapterMinMaxLevelNumber)
            {
                int maxLevel = pair.Value[1];
                if(currentLevelIndex <= maxLevel)
                {
                    seasonIndex = pair.Key;
                    break;
                }
            }
            
            return seasonIndex;
        }
    }

    public class BotData
    {
        private const int UNDEFINED = -1;

        public string name;
        public int id;
        /// <summary>
        /// Maps a level threshold to an avatar index; GetCurrentAvatar picks from it by the
        /// player's progress.
        /// </summary>
        public Dictionary<int, int> AvatarsListByLevel { get; }
        public bool HasDifferentAvatars => AvatarsListByLevel != null && AvatarsListByLevel.Count > 1;
        public LeaderboardBotState state;

        private Dictionary<int, int> levelsInfo = new Dictionary<int, int>();

        private int m_currentCachedAvatarIndex = UNDEFINED;
        private Sprite m_currentAvatar;

        public BotData(int id, string name, Dictionary<int, int> avatarsListByLevel)
        {
            this.id = id;
            this.name = name;
            AvatarsListByLevel = avatarsListByLevel;
            m_currentAvatar = null;
        }

        /// <summary>
        /// Keeps the best score: an existing 500 stays when 400 is added, and becomes 600 when 600
        /// is added.
        /// </summary>
        public void AddLevelScore(int levelNumber, int levelScore)
        {
            if (levelsInfo.ContainsKey(levelNumber))
            {
                int score = levelsInfo[levelNumber];
                if (levelScore > score)
                {
                    levelsInfo[levelNumber] = levelScore;
                }
            }
            else
            {
                levelsInfo.Add(levelNumber, levelScore);
            }
        }
    
        public int GetLevelScore (int levelNumber)
        {
            if (!levelsInfo.ContainsKey(levelNumber))
            {
                return 0;
            }

            return levelsInfo[levelNumber];
        }

        public Dictionary<int, int> GetLevelsInfo()
        {
            // Returns the live dictionary, so changes made by callers affect this bot's scores.
            return levelsInfo;
        }

        public Sprite GetCurrentAvatar(int lastCompletedLevelIndex)
        {
            // With a single avatar, the sprite is looked up only once and then served from the
            // cache.
            if (m_currentCachedAvatarIndex != UNDEFINED && !HasDifferentAvatars)
            {
                return m_currentAvatar;
            }
            
            int lastSetAvatarIndex = UNDEFINED;
            // Takes the value of the last entry in enumeration order whose key is at or below the
            // given index. For example, {0:4, 10:7} with index 12 gives 7.
            foreach (var pair in AvatarsListByLevel)
            {
                if(lastCompletedLevelIndex >= pair.Key)
                {
                    lastSetAvatarIndex = pair.Value;
                }
            }

            // The sprite is reloaded only when the chosen avatar index changes.
            if (m_currentCachedAvatarIndex != lastSetAvatarIndex)
            {
                m_currentCachedAvatarIndex = lastSetAvatarIndex;
                LoadNewAvatar();
            }

            return m_currentAvatar;
        }

        private void LoadNewAvatar()
        {
            Sprite avatar = Singleton<ApplicationContainer>.Instance.DataBaseHolder.AvatarContainer.GetAvatarByIndex(m_currentCachedAvatarIndex);
            // If the lookup returns no sprite, the previous sprite is kept.
            if (avatar == null)
            {
                return;
            }
            m_currentAvatar = avatar;
        }
    }
}
