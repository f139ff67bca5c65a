/*
 * Holds one leaderboard row's display values: name, avatar, score and whether the row belongs to
 * the player.
 */
using UnityEngine;

namespace UI.Window.MainTasksWindow.LeaderboardController
{
    public class LeaderboardData
    {
        public string Name;
        public Sprite Avatar;
        public int TotalScore;
        public bool IsPlayer;

        public LeaderboardData(bool isPlayer, string name, Sprite avatar, int score)
        {
            Name = name;
            Avatar = avatar;
            TotalScore = score;
            IsPlayer = isPlayer;
        }
    }
}
