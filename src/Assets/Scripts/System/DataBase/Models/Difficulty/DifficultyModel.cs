/*
 * Difficulty settings for one level range, grouped into four lists of entries keyed by lose count,
 * with two ways to pick the entry for a player's current number of losses. GetSettingByLoseCount
 * picks by the highest qualifying LoseCount, and GetTimeSettingByLoseCount picks by position in
 * the list.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.DataBase.Models.Difficulty
{
    public class DifficultyModel
    {
        public int LevelMin { get; set; }
        public int LevelMax { get; set; } = int.MaxValue;

        public List<DifficultySettingsModel> ToolsRemovingSettings { get; set; } =
            new List<DifficultySettingsModel>();

        public List<DifficultySettingsModel> TimeFreezingSettings { get; set; } =
            new List<DifficultySettingsModel>();

        public List<DifficultySettingsModel> CardspotSettings { get; set; } =
            new List<DifficultySettingsModel>();

        public List<DifficultySettingsModel> MemoriesSettings { get; set; } =
            new List<DifficultySettingsModel>();
        
        /// <summary>
        /// Returns the entry with the largest LoseCount that is at most loseCount. Example: entries
        /// 0, 2 and 5 with loseCount 3 give the entry with 2. The running maximum starts at 0 and
        /// the test is strict, so an entry with LoseCount 0 never wins and a new default model is
        /// returned in its place. On ties the first entry is kept.
        /// </summary>
        public DifficultySettingsModel GetSettingByLoseCount(List<DifficultySettingsModel> models, int loseCount)
        {
            DifficultySettingsModel res = new DifficultySettingsModel();
            if (models == null)
                return res;
            var filterList = models.FindAll(it => it.LoseCount <= loseCount);
            int maxLoseCountValueInList = 0;
            for (int i = 0; i < filterList.Count; i++)
            {
                if (filterList[i].LoseCount > maxLoseCountValueInList)
                {
                    maxLoseCountValueInList = filterList[i].LoseCount;
                    res = filterList[i];
                }
            }

            return res;
        }

        /// <summary>
        /// Returns the last entry in list order whose LoseCount is at most loseCount, so the order
        /// matters. Entries 0, 2, 5 with loseCount 3 give 2, but 2, 0, 5 give 0. With no match, a
        /// new default model comes back.
        /// </summary>
        public DifficultySettingsModel GetTimeSettingByLoseCount(List<DifficultySettingsModel> models, int loseCount)
        {
            DifficultySettingsModel res = new DifficultySettingsModel();
            if (models == null)
                return res;
            foreach (var setting in models)
                if (setting.LoseCount <= loseCount)
                    res = setting;
            return res;
        }
    }

    public class DifficultySettingsModel
    {
        private int m_loseCount;
        private int m_fakesToRemove;

        /// <summary>
        /// A default model has difficulty 4, multiplier 1 and radius 4, with lose count and fakes
        /// at 0.
        /// </summary>
        private int m_difficulty = 4;
        private float m_multiplier = 1f;

        private int m_maxRadius = 4;
            
        public int LoseCount
        {
            get => m_loseCount;
            set => m_loseCount = value;
        }

        public int Difficulty
        {
            get => m_difficulty;
            set => m_difficulty = value;
        }

        public float Multiplier
        {
            get => m_multiplier;
            set => m_multiplier = value;
        }

        public int FakesToRemove
        {
            get => m_fakesToRemove;
            set => m_fakesToRemove = value;
        }
        
        public int MaxRadius
        {
            get => m_maxRadius;
            set => m_maxRadius = value;
        }
    }
}
