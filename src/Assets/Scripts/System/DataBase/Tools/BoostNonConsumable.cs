/*
 * Cloud-backed int counts for four boosts, each defaulting to 0 and set up through InitSimple in
 * InitProperties. The class holds no logic of its own; GameState hands out the instance as
 * BoostNonConsumableState, and callers reach the counts through the public DataAccessor fields.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class BoostNonConsumable : CloudDataState
    {
        private const string WILDCART_COUNT = "wildcart_count";
        private const string ADDTIME_COUNT = "addtime_count";
        private const string DOUBLESCORE_COUNT = "doublescore_count";
        private const string MAGNETE_COUNT = "magnete_count";

        public DataAccessor<int> WildCartCount;
        public DataAccessor<int> AddTimeCount;
        public DataAccessor<int> DoubleScoreCount;
        public DataAccessor<int> MagneteCount;

        protected override void InitProperties()
        {
            WildCartCount = InitSimple(WILDCART_COUNT, 0);
            AddTimeCount = InitSimple(ADDTIME_COUNT, 0);
            DoubleScoreCount = InitSimple(DOUBLESCORE_COUNT, 0);
            MagneteCount = InitSimple(MAGNETE_COUNT, 0);
        }
    }
}
