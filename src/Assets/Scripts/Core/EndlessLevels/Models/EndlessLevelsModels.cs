/*
 * Holds the mutable state of the endless cups levels: the loaded level list, a raw level index
 * that is never wrapped when stored, and the level number shown to the player.
 */
using System.Collections.Generic;
using Assets.Scripts.System.DataBase.Models.Level;

namespace Assets.Scripts.Core.EndlessLevels.Models
{
    public class EndlessLevelsModels : IEndlessLevelsModels
    {
        private List<LevelModel> m_cupsEventLevels;
        private int m_currentLevelIndexValue;

        public List<LevelModel> CupsEventLevels { get => m_cupsEventLevels; set => m_cupsEventLevels = value; }
        /// <summary>
        /// Can exceed the list size, because readers take it modulo the level count.
        /// </summary>
        public int CurrentLevelIndexValue { get => m_currentLevelIndexValue; set => m_currentLevelIndexValue = value; }
        public int CurrentLevelNumberVisible { get; set; }
    }
}
