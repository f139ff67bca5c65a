/*
 * Serializable per-day counters for cups, levels played, wins and losses, plus a per-level cups
 * list that starts empty, so a new instance can be appended to without a null check.
 */
using System;
using System.Collections.Generic;

namespace Core.GameEvents.CupsEvent
{
    [Serializable]
    public class CupsEventStatsProgress
    {
        public int CurrentDayIndex;

        public int CupsCollectedToday;
        
        public int TotalLevelsPlayedToday;

        public int TodayWinCount;

        public int TodayLooseCount;

        public List<int> CupsPerLevelList = new List<int>();
    }
}
