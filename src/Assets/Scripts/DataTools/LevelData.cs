/*
 * Mutable record of one level's result and context: score parts, time left, star counts before and
 * after, crystals, level and chapter numbers, hammers, flags and the active game event. No
 * property is derived from another, so Score and TotalScore hold whatever the caller sets.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.DataTools
{
    public class LevelData
    {
        public float Score { get; set; }
        public float BaseScore { get; set; }
        public float ComboScore { get; set; }
        public float TimeScore { get; set; }
        public float ExtraScore { get; set; }
        public float TotalScore { get; set; }

        public float TimeLeft { get; set; }

        public int PrevStarCount { get; set; }
        public int StarCount { get; set; }
        public int CristalFound { get; set; }
        public int ExtraCristalFoud { get; set; }
        public int LevelNumber { get; set; }
        public bool isFinalChapter { get; set; }
        public int HammerCount { get; set; }
        public int ChapterNumber { get; set; }
        
        public bool IsBot { get; set; }
        public bool IsHighScore { get; set; }
        public bool IsDouble { get; set; }
        public GameEventType LevelGameEventType { get; set; }

        /// <summary>
        /// Has no initializer, so it stays null until assigned.
        /// </summary>
        public List<NonConsumableLevelBoostType> EnabledNonconsumableBoosts { get; set; }
    }
}
