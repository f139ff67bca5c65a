/*
 * Local int score per bot and level, default 0; its key template has two slots, matching
 * GameState.BotState(id, levelNum).
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class LeaderboardBotState : LocalDataState 
    {
        private const string BOT_SCORE = "bot_{0}_data_{1}";

        public DataAccessor<int> BotScore;

        protected override void InitProperties()
        {
            BotScore = InitSimple(BOT_SCORE, 0);
        }
    }
}
