/*
 * Cloud-backed int counters for three boosts, each starting at 0 and registered through InitSimple
 * in InitProperties. GameState hands out the single instance as BoostConsumableState, and callers
 * reach the counts through the public DataAccessor fields.
 */
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class BoostConsumable : CloudDataState
    {
        private const string FREEZ_TIME_COUNT = "freezTime";
        private const string HINT_COUNT = "hint";
        private const string LINEHINT_COUNT = "lineHint";

        public DataAccessor<int> FreezTime;
        public DataAccessor<int> Hint;
        public DataAccessor<int> LineHint;

        protected override void InitProperties()
        {
            FreezTime = InitSimple(FREEZ_TIME_COUNT, 0);
            Hint = InitSimple(HINT_COUNT, 0);
            LineHint = InitSimple(LINEHINT_COUNT, 0);
        }
    }
}
