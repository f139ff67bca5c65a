/*
 * Local-storage int counter under one fixed key, default 0, reached through
 * GameState.CristalsCountSpentState and kept apart from the cloud-backed CrystalsCount.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class CristalCountSpent : LocalDataState
    {
        private const string CRISTAL_COUNT_SPENT = "cristal_count_spent";

        public DataAccessor<int> Count;

        protected override void InitProperties()
        {
            Count = InitSimple(CRISTAL_COUNT_SPENT, 0);
        }
    }
}
