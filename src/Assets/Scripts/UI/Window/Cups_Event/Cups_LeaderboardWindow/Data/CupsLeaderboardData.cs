/*
 * Read-only row data for one cups leaderboard entry: a name, player flag, avatar, place and
 * collected cups value. The longer constructor also sets the reward models and a scale. Properties
 * have getters only, so values are fixed once the object is constructed.
 */
using System.Collections.Generic;
using Assets.Scripts.Core.GameEvents.CupsEvent;
using UnityEngine;

namespace Assets.Scripts.UI.Window.Cups_Event.Cups_LeaderboardWindow.Data
{
    public class CupsLeaderboardData
    {
        /// <summary>
        /// Both constructors overwrite this empty default, so Name is null whenever a null name is
        /// passed in.
        /// </summary>
        public string Name { get; } = string.Empty;
        public bool IsPlayer { get; }
        public Sprite Avatar { get; }
        public int LeaderboardPlace { get; }
        public int CollectedCupsValue { get; }
        public List<CupsEventRewardModel> RewardModel { get; }
        public Vector3 Scale { get; }

        public CupsLeaderboardData(bool isPlayer, string name, Sprite avatar, int leaderboardPlace, 
            int collectedCupsValue, List<CupsEventRewardModel> rewardModel, Vector3 scale)
        {
            IsPlayer = isPlayer;
            Name = name;
            Avatar = avatar;
            LeaderboardPlace = leaderboardPlace;
            CollectedCupsValue = collectedCupsValue;
            RewardModel = rewardModel;
            Scale = new Vector3(scale.x, scale.y, scale.z);
        }

        /// <summary>
        /// This constructor leaves RewardModel null and Scale at Vector3.zero, the struct default,
        /// so callers must check RewardModel before using it.
        /// </summary>
        public CupsLeaderboardData(bool isPlayer, string name, Sprite avatar, int leaderboardPlace, 
            int collectedCupsValue)
        {
            IsPlayer = isPlayer;
            Name = name;
            Avatar = avatar;
            LeaderboardPlace = leaderboardPlace;
            CollectedCupsValue = collectedCupsValue;
        }
    }
}
