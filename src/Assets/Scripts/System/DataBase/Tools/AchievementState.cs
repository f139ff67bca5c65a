/*
 * Local-storage state with one int claim flag per achievement, default 0;
 * GameState.Achievement(id) fetches an instance for each id.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class AchievementState : LocalDataState
    {
        private const string IS_REWARD_CLAIMED = "achievement_{0}_data_is_reward_claimed";

        public DataAccessor<int> IsRewardClaimed;

        protected override void InitProperties()
        {
            IsRewardClaimed = InitSimple(IS_REWARD_CLAIMED, 0);
        }
    }
}
