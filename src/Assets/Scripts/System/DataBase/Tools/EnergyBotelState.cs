/*
 * Cloud-backed set of four int counters, one per key, each starting at 0 and registered through
 * InitSimple in InitProperties. GameState hands out the instance as EnergyBotelState; the numbers
 * in the field and key names are only part of the names and take part in no calculation here.
 */
namespace Assets.Scripts.System.DataBase.Tools
{
    public class EnergyBotelState : CloudDataState
    {
        private const string ENRGY_BOTEL_12_COUNT = "energy_botel_12";
        private const string ENRGY_BOTEL_36_COUNT = "energy_botel_36";
        private const string ENRGY_BOTEL_60_COUNT = "energy_botel_60";
        private const string ENRGY_BOTEL_100_COUNT = "energy_botel_100";

        public DataAccessor<int> Count12;
        public DataAccessor<int> Count36;
        public DataAccessor<int> Count60;
        public DataAccessor<int> Count100;

        protected override void InitProperties()
        {
            Count12 = InitSimple(ENRGY_BOTEL_12_COUNT, 0);
            Count36 = InitSimple(ENRGY_BOTEL_36_COUNT, 0);
            Count60 = InitSimple(ENRGY_BOTEL_60_COUNT, 0);
            Count100 = InitSimple(ENRGY_BOTEL_100_COUNT, 0);
        }
    }
}
