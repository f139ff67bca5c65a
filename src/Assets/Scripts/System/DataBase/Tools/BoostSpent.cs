/*
 * Local-storage int counter under one fixed key, default 0, reached through
 * GameState.BoostSpentState.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class BoostSpent : LocalDataState
    {
        private const string BOOST_SPENT_COUNT = "boost_spent_count";

        public DataAccessor<int> Count;

        protected override void InitProperties()
        {
            Count = InitSimple(BOOST_SPENT_COUNT, 0);
        }
    }
}
