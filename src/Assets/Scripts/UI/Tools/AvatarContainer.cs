/*
 * Builds an in-memory catalogue of avatars by reading a scenario of avatar records, attaching each
 * one's sprite from a serialized atlas and marking it claimed when the saved game state holds a
 * claim value for its ID. Initialize must run before any query, because every lookup reads the two
 * lists it fills. Queries filter that catalogue by ID, season, type or completed level count.
 * Claiming writes the flag to the game state and updates the shared model objects in place. Bot
 * opponent choice depends on a season derived from the player's current puzzle or map index.
 */
using Assets.Scripts.System.Application;
using Cysharp.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.U2D;

namespace Assets.Scripts.UI.Tools
{
    [Serializable]
    public class AvatarContainerModel
    {
        public int AvatarID = -1;
        public AvatarType AvatarType;
        public Sprite AvatarImage;
        public int SeasonIndex;
        public int UnLockChapter = -1;
        public int UnLockLevel = -1;
        public int LockLevel = 9999;
        public bool IsClaimed = false;
        public string AvatarName = string.Empty;
    }

    public class AvatarContainer : MonoBehaviour
    {
        /// <summary>
        /// Sprites are looked up in this atlas by each record's AvatarName.
        /// </summary>
        [SerializeField] private SpriteAtlas m_avatarsAtlas;

        /// <summary>
        /// Holds only claimed models; these are the same instances as in the full list, so changing
        /// one shows in both.
        /// </summary>
        private List<AvatarContainerModel> m_unlockedAvatars = new List<AvatarContainerModel>();
        private List<AvatarContainerModel> m_currentActiveAvatarsList = new List<AvatarContainerModel>();

        private int m_currentBotFightAvatarIndex;
        public int CurrentBotFightAvatarIndex => m_currentBotFightAvatarIndex;

        public void Initialize()
        {
            LoadAvatarsScenario();
        }

        public Sprite GetAvatarByIndex(int avatarIndex)
        {
            // Matches on AvatarID, not list position; an unknown ID gives null.
            AvatarContainerModel model = m_currentActiveAvatarsList.Find(it => it.AvatarID == avatarIndex);

            if (model == null)
            {
                return null;
            }

            return model.AvatarImage;
        }

        public List<AvatarContainerModel> GetAvatarBySeason(int seasonIndex)
        {
            // Season 0 is treated as season 1.
            if (seasonIndex == 0) seasonIndex = 1;

            List<AvatarContainerModel> cachedAvatrarsList = new List<AvatarContainerModel>();
            // OrderByDescending on a bool puts claimed avatars first, and because the sort is
            // stable, file order is kept within each group.
            foreach (var item in m_currentActiveAvatarsList.FindAll(it => it.SeasonIndex == seasonIndex).OrderByDescending(it => it.IsClaimed))
            {
                cachedAvatrarsList.Add(item);
            }

            return cachedAvatrarsList;
        }

        public List<AvatarContainerModel> GetDefaultAvatars()
        {
            return m_currentActiveAvatarsList.FindAll(it => it.AvatarType == AvatarType.Default);
        }

        public List<Sprite> GetUnlockedAvatars()
        {
            List<Sprite> tempList = new List<Sprite>();

            m_unlockedAvatars.ForEach(it =>
            {
                tempList.Add(it.AvatarImage);
            });

            return tempList;
        }

        public List<AvatarContainerModel> GetCurrentActiveAvatars()
        {
            int completedLevelCount = GetCurrentCompletedLevelCount();
            List<AvatarContainerModel> avatars = new List<AvatarContainerModel>();

            foreach (var avatar in m_currentActiveAvatarsList)
            {
                // UnLockLevel defaults to -1, so a record without one passes for any non-negative
                // completed count; for example, with 5 levels done, avatars with UnLockLevel 5 or
                // lower are returned.
                if (avatar.UnLockLevel <= completedLevelCount)
                {
                    avatars.Add(avatar);
                }
            }

            return avatars;
        }

        public void ClaimNewAvatar(int avatarID)
        {
            // Persists the claim so CheckIfAvatarClaimed sees a value on the next load.
            ApplicationContainer.Instance.DataBaseHolder.GameState.Avatar(avatarID).IsAvatarClaimed.Set(1);

            AvatarContainerModel model = m_currentActiveAvatarsList.Find(it => it.AvatarID == avatarID);
            if (model != null)
            {
                model.IsClaimed = true;
            }
            if (!m_unlockedAvatars.Contains(model))
            {
                m_unlockedAvatars.Add(model);
            }
        }

        public void InitializeBotFightAvatar(int botAvatarIndex, int playerAvatarIndex)
        {
            List<int> currentBotIds = GetCurrentBotIds();
            // An ID that is not in the current season's bot list falls back to that list's last
            // ID; Last throws if the list is empty.
            m_currentBotFightAvatarIndex = currentBotIds.Contains(botAvatarIndex) ? botAvatarIndex : currentBotIds.Last();
        }

        private List<int> GetCurrentBotIds()
        {
            // Seasons other than 2 and 3 use the season 1 bot list.
            switch (GetCurrentSeasonIndex())
            {
                case 1:
                    return ApplicationContainer.Instance.GlobalConst.BOT_IDS_S1;
                case 2:
                    return ApplicationContainer.Instance.GlobalConst.BOT_IDS_S2;
                case 3:
                    return ApplicationContainer.Instance.GlobalConst.BOT_IDS_S3;
                default:
                    return ApplicationContainer.Instance.GlobalConst.BOT_IDS_S1;
            }
        }

        private void LoadAvatarsScenario()
        {
            var data = ApplicationContainer.Instance.GlobalConst.NAME_XML_AVATARS;

            var XMLScenario = ApplicationContainer.Instance.FileManager.ReadXMLAvatarsScenario(data);

            foreach (var item in XMLScenario)
            {
                var avatar = m_avatarsAtlas.GetSprite(item.AvatarName);
                item.AvatarImage = avatar;
                // Claim state comes from the game state, not from the scenario data.
                item.IsClaimed = CheckIfAvatarClaimed(item.AvatarID);

                if (item.IsClaimed)
                {
                    m_unlockedAvatars.Add(item);
                }

                m_currentActiveAvatarsList.Add(item);
            }
        }

        private bool CheckIfAvatarClaimed(int avatarID)
        {
            return ApplicationContainer.Instance.DataBaseHolder.GameState.Avatar(avatarID).IsAvatarClaimed.HasValue;
        }

        private int GetCurrentSeasonIndex()
        {
            int puzzleIndex = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentPuzzleIndex();
            // A non-positive puzzle index falls back to the map index.
            if (puzzleIndex <= 0)
            {
                puzzleIndex = ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetCurrentMapIndex();
            }

            var chapterInfos = ApplicationContainer.Instance.GlobalConst.CHAPTER_MIN_MAX;
            int seasonIndex = 1;

            // Picks the first entry, in enumeration order, whose max level (Value[1]) is at least
            // the index; for example, with entries 1:[1,30] and 2:[31,60], index 45 gives season
            // 2. If no entry matches, the result stays 1.
            foreach(var chapterInfo in chapterInfos)
            {
                int maxLevel = chapterInfo.Value[1];

                if(puzzleIndex <= maxLevel)
                {
                    seasonIndex = chapterInfo.Key;
                    break;
                }
            }

            return seasonIndex;
        }

        private int GetCurrentCompletedLevelCount()
        {
            return ApplicationContainer.Instance.DataBaseHolder.LevelDataController.GetLevelCountComplete();
        }
    }
}
