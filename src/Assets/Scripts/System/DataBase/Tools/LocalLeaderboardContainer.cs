/*
 * Builds a local leaderboard that ranks the player against bots by score summed over the completed
 * levels of the current season. Initialize subscribes to the application's event holder. Each
 * generate event then rebuilds the list from the level data controller, the current profile and
 * the bot manager. Avatar and name change events patch the player's entry in place. Dispose
 * unsubscribes, since the event holder's delegates keep this instance reachable. Until the first
 * generate event the list is empty.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.DataBase.Models.Level;
using System.Collections.Generic;
using System.Linq;
using UI.Window.MainTasksWindow.LeaderboardController;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class LocalLeaderboardContainer
    {
        public List<LeaderboardData> LocalLeaderboardData { get { return m_localLeaderboardData; } }
        private List<LeaderboardData> m_localLeaderboardData = new List<LeaderboardData>();

        private BotManager m_botManager;
        private SessionDataContainer m_sessionDataContainer;
        private LevelDataController m_levelDataController;

        public LocalLeaderboardContainer(BotManager botManager, SessionDataContainer sessionDataContainer, LevelDataController levelDataController)
        {
            m_botManager = botManager;
            m_sessionDataContainer = sessionDataContainer;
            m_levelDataController = levelDataController;
        }

        /// <summary>
        /// Must run before any leaderboard can exist, because the list is only built in response to
        /// the generate event.
        /// </summary>
        public void Initialize()
        {
            InitializeEvents();
        }

        public void Dispose()
        {
            DisposeEvents();
        }

        /// <summary>
        /// Returns the player's zero-based rank after sorting, so 0 means first; -1 means there is
        /// no player entry, as before the first generation.
        /// </summary>
        public int GetPlayerPositionInCurrentSeason()
        {
            return m_localLeaderboardData.FindIndex(it => it.IsPlayer);
        }

        private void InitializeEvents()
        {
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGenerateLocalLeaderboardEvent += GenerateLeaderboardWithPlayer;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayerAvatarChangedEvent += UpdatePlayerAvatarInLeaderboard;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnProfileNameChangedEvent += UpdatePlayerNameInLeaderboard;
        }
        private void DisposeEvents()
        {
            // Returns without unsubscribing when the event holder is null, so disposing after it
            // has been cleared does not throw.
            if (Singleton<ApplicationContainer>.Instance.EventHolder == null)
            {
                return;
            }
            Singleton<ApplicationContainer>.Instance.EventHolder.OnGenerateLocalLeaderboardEvent -= GenerateLeaderboardWithPlayer;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnPlayerAvatarChangedEvent -= UpdatePlayerAvatarInLeaderboard;
            Singleton<ApplicationContainer>.Instance.EventHolder.OnProfileNameChangedEvent -= UpdatePlayerNameInLeaderboard;
        }

        private void GenerateLeaderboardWithPlayer()
        {
            // A fresh list replaces the old one, so a list obtained earlier through
            // LocalLeaderboardData keeps the previous ranking.
            m_localLeaderboardData = new List<LeaderboardData>();

            int levelCountComplete = m_levelDataController.GetLevelCountComplete();

            int currentSeason = m_sessionDataContainer.CurrentSeason;
            int startLevel = levelCountComplete;

            // Scans every completed level from newest down and keeps overwriting startLevel, so it
            // ends at the lowest index whose season equals the current one; with 10 levels where
            // levels 6 to 9 are in season 2, startLevel becomes 6. Levels with null data are
            // skipped. If none match, startLevel stays at levelCountComplete and every sum below
            // is zero.
            for (var i = levelCountComplete - 1; i >= 0; i--)
            {
                LevelCompleteData lcData = m_levelDataController.GetLCData(i);
                if (lcData != null && lcData.GetSeason() == currentSeason)
                {
                    startLevel = i;
                }
            }

            int avatarID = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex;
            UnityEngine.Sprite playerAvatar = Singleton<ApplicationContainer>.Instance.DataBaseHolder.AvatarContainer.GetAvatarByIndex(avatarID);
            string playerNameString = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileName;

            int playerTotalScore = 0;

            // Rounds each level's score before adding, so two levels scoring 2.4 give 4, not the 5
            // that rounding the total of 4.8 would give.
            for (var i = startLevel; i < levelCountComplete; i++)
            {
                int score = UnityEngine.Mathf.RoundToInt(m_levelDataController.GetScore(i));
                playerTotalScore += score;
            }

            LeaderboardData playerData = new LeaderboardData(true, playerNameString, playerAvatar, playerTotalScore);

            m_localLeaderboardData.Add(playerData);

            List<LeaderboardData> botData = GenerateBotLeaderboard(startLevel, levelCountComplete);
            m_localLeaderboardData.AddRange(botData);

            // OrderByDescending is a stable sort, so on a tied score the player, added first,
            // stays above the bots.
            m_localLeaderboardData = m_localLeaderboardData.OrderByDescending(data => data.TotalScore).ToList();
        }

        /// <summary>
        /// Bots are summed over the same index range as the player; bots whose data lookup returns
        /// null are left out, and each bot's avatar depends on the total completed level count
        /// rather than the season range.
        /// </summary>
        private List<LeaderboardData> GenerateBotLeaderboard(int startLevel, int completedLevelsCount)
        {
            List<LeaderboardData> botData = new List<LeaderboardData>();

            List<int> botIDs = m_botManager.CurrentBotIDs;

            int localPlayerLevel = Singleton<ApplicationContainer>.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete() ;

            foreach (int botID in botIDs)
            {
                BotData bot = m_botManager.GetBotData(botID);

                if (bot != null)
                {
                    int totalScore = 0;

                    // Bot scores are whole numbers already, while player scores are rounded.
                    for (var i = startLevel; i < completedLevelsCount; i++)
                    {
                        int score = bot.GetLevelScore(i);
                        totalScore += score;
                    }

                    LeaderboardData data = new LeaderboardData(false, bot.name, bot.GetCurrentAvatar(localPlayerLevel), totalScore);
                    botData.Add(data);
                }
            }

            return botData;
        }

        private void UpdatePlayerAvatarInLeaderboard()
        {
            int avatarID = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.AvatarIndex;
            UnityEngine.Sprite playerNewAvatar = Singleton<ApplicationContainer>.Instance.DataBaseHolder.AvatarContainer.GetAvatarByIndex(avatarID);

            // Changes the existing entry in place without re-sorting, since scores are untouched;
            // before the first generation there is no entry and nothing happens.
            LeaderboardData playerData = m_localLeaderboardData.Find(it => it.IsPlayer);
            if (playerData != null)
            {
                playerData.Avatar = playerNewAvatar;
            }
        }
        private void UpdatePlayerNameInLeaderboard()
        {
            LeaderboardData playerData = m_localLeaderboardData.Find(it => it.IsPlayer);
            if (playerData != null)
            {
                playerData.Name = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfileName;
            }
        }
    }
}
