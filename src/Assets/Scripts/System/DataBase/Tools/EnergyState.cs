/*
 * Local-storage energy record holding a float amount that starts at 0 and two DateTime stamps,
 * reached through GameState.Energy.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.System.DataBase.Tools
{
    public class EnergyState : LocalDataState
    {
        private const string ENERGY_COUNT_KEY = "energyCount";
        private const string UPDATE_TIME_KEY = "energyUpdateTime";
        private const string UNLIM_ENERGY_KEY = "unlimEnergyTime";


        public DataAccessor<float> Count;
        public DataAccessor<DateTime> UpdateTime;
        public DataAccessor<DateTime> UnlimEnergyTime;

        protected override void InitProperties()
        {
            Count = InitSimple(ENERGY_COUNT_KEY, 0.0f);
            // new DateTime() is DateTime.MinValue, so an unset update time is the earliest
            // possible DateTime.
            UpdateTime = InitSimple(UPDATE_TIME_KEY, new DateTime());
            // This default is read from ApplicationContainer when InitProperties runs, so it
            // depends on the NTPDate value at that moment rather than on a fixed constant.
            UnlimEnergyTime = InitSimple(UNLIM_ENERGY_KEY, ApplicationContainer.Instance.NTPDate.Date);
        }
    }
}
