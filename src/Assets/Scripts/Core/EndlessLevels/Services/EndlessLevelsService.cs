/*
 * Serves the endless cups levels in a loop. It loads a level list from an XML scenario file and
 * maps a growing level index onto that list by remainder. On each win it advances both the index
 * and the shown number. LoadLastLevelIndex restores saved counters. OpenNextLevel and
 * GetNextLevelVisualNumber load the list first if it is missing or empty, and WinLevel moves on to
 * the next level. All state lives in one private EndlessLevelsModels instance.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.Scripts.Core.EndlessLevels.Models;
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase.Models.Level;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.Core.EndlessLevels.Services
{
    public class EndlessLevelsService : IEndlessLevelsService
    {
        private EndlessLevelsModels m_modelData;
        private FeatureConfigManager m_featureConfigManager;

        public EndlessLevelsService(FeatureConfigManager featureConfigManager)
        {
            m_modelData = new EndlessLevelsModels();
            m_featureConfigManager = featureConfigManager;
        }
        
        /// <summary>
        /// Restores saved counters as given; an index above the level count is fine, since lookups
        /// wrap it.
        /// </summary>
        public void LoadLastLevelIndex(int lastLevelIndex, int lestLevelNumberVisible)
        {
            m_modelData.CurrentLevelIndexValue = lastLevelIndex;
            m_modelData.CurrentLevelNumberVisible = lestLevelNumberVisible;
        }

        public int GetNextLevelVisualNumber()
        {
            // Loads the scenario lazily when the list is null or empty, so callers need not call
            // Initializ first.
            if (m_modelData.CupsEventLevels == null || m_modelData.CupsEventLevels.Count <= 0)
            {
                LoadCupsEventScenario();
            }

            var level = m_modelData.CupsEventLevels.Find(it => it.LevelNumber == GetCorrectLevelModelIndex());
            
            // Returns the stored shown number, which counts up without wrapping, unlike the index
            // used for lookups.
            return m_modelData.CurrentLevelNumberVisible;
        }
        
        public LevelModel OpenNextLevel()
        {
            if (m_modelData.CupsEventLevels == null || m_modelData.CupsEventLevels.Count <= 0)
            {
                LoadCupsEventScenario();
            }

            // Compares each LevelModel.LevelNumber with the wrapped index, so the file's level
            // numbers are matched as values from 0 to count-1; Find returns null if none matches.
            return m_modelData.CupsEventLevels.Find(it =>
                it.LevelNumber == GetCorrectLevelModelIndex());
        }

        /// <summary>
        /// Forces a fresh load, replacing any list already held.
        /// </summary>
        public void Initializ()
        {
            LoadCupsEventScenario();
        }

        public void WinLevel()
        {
            m_modelData.CurrentLevelIndexValue++;
            m_modelData.CurrentLevelNumberVisible++;
        }

        private void LoadCupsEventScenario()
        {
            // Reset to an empty list first, so if a read below throws, the old list is not left in
            // place.
            m_modelData.CupsEventLevels = new List<LevelModel>();
            string path = m_featureConfigManager.GetFileXmlPath("scenario_cups", false);

            if (File.Exists(path))
            {
                try
                {
                    m_modelData.CupsEventLevels = ApplicationContainer.Instance.FileManager.ReadXMLCupsLevelModel(path);
                }
                catch (Exception ex)
                {
                    // On a read failure the file is deleted and the same read is repeated on the
                    // now-missing path, the call the else branch makes when no file exists.
                    File.Delete(path);
                    m_modelData.CupsEventLevels = ApplicationContainer.Instance.FileManager.ReadXMLCupsLevelModel(path);
                }
            }
            else
            {
                m_modelData.CupsEventLevels = ApplicationContainer.Instance.FileManager.ReadXMLCupsLevelModel(path);
            }
        }

        /// <summary>
        /// Wraps the ever-growing index into the list; example: with 5 levels and index 12, 12 % 5
        /// gives 2. Precondition: the list is non-empty, since a zero count makes the remainder
        /// throw DivideByZeroException.
        /// </summary>
        private int GetCorrectLevelModelIndex()
        {
            var scenariosCount = m_modelData.CupsEventLevels.Count; // количество уровней в текущем сценарии
            var normedIndex = m_modelData.CurrentLevelIndexValue % scenariosCount; // приведённый индекс - остаток от деления на количество уровней в сценарии
            return normedIndex;
        }
    }
}
