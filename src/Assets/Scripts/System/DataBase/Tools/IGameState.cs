/*
 * Game state store: typed values stored under string keys, plus accessors for named state sections
 * and for per-number or per-id records such as levels, seasons, achievements, avatars and event
 * progress.
 */
using Assets.Scripts.Core.NewLevels.Models;

namespace Assets.Scripts.System.DataBase.Tools
{
    public interface IGameState
    {
        void SetState(string key, int value);
        
        void SetState(string key, float value);
        
        void SetState(string key, string value);
        
        /// <summary>
        /// The int and float getters take a defaultValue that is 0 when omitted; the string getter
        /// takes none.
        /// </summary>
        int GetStateIntValue(string key, int defaultValue = 0);
        
        float GetStateFloatValue(string key, float defaultValue = 0);
        
        string GetStateStringValue(string key);
        
        bool HasKey(string key);
        
        void RemoveState(string key);

        GlobalState Global { get; }

        EnergyState Energy { get; }

        /// <summary>
        /// CurrentSeason takes no number, unlike Season(num).
        /// </summary>
        SeasonProgressState CurrentSeason();

        SeasonProgressState Season(int num);

        LevelState Level(int num);

        AchievementState Achievement(int id);

        /// <summary>
        /// BotState is keyed by both a bot id and a level number.
        /// </summary>
        LeaderboardBotState BotState(int id, int levelNum);

        GameEventsState GameEvents { get; }

        GameEventProgressState GameEventProgress(int id);

        InventoryState Inventory { get; }

        ExtraStarsState ExtraStarsState { get; }

        AvatarState Avatar(int id);

        EnergyBotelState EnergyBotelState { get; }

        CrystalsCount CrystalsCountState { get; }

        CristalCountSpent CristalsCountSpentState { get; }

        BoostConsumable BoostConsumableState { get; }

        BoostNonConsumable BoostNonConsumableState { get; }

        BoostSpent BoostSpentState { get; }

        TimedGameEventProgressState TimedGameEventProgress(int id);

        PermanentGameEventProgressState PermanentGameEventProgress(int id);

        MysteryBalloonOfferProgressState MysteryBalloonOfferProgressState { get; }
    }
}
