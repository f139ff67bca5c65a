/*
 * Serializable data holder for one event round's standing: round index, leaderboard place, total
 * cups, and three averaged rates kept as doubles.
 */
using System;

namespace Core.GameEvents.CupsEvent
{
    [Serializable]
    public class CupsEventRankingProgress
    {
        public int EventRoundIndex;
        
        public int LeaderboardPlaceOwned;

        public int TotalCupsCollected;

        public double AverageWinRateValue;

        public double AverageLooseRateValue;

        public double AverageCupsPerLevelValue;
    }
}
