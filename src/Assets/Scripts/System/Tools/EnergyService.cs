/*
 * Wraps the current profile's energy bottle stock: it reads and changes bottle counts through the
 * profile store, and applying a bottle removes one and credits energy through
 * EnergyController.PurchaseEnergy.
 */
using Assets.Scripts.System.Application;
using UnityEngine;

namespace Assets.Scripts.System.Tools
{
    public class EnergyService
    {        
        public EnergyService()
        {

        }

        public  int GetCountEnergyBotle(EnergyBotleType type)
        {
            return Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.CurrentProfile.GetEnergyBotle(type).Count;
        }

        public void ApplyEnergyBotle(EnergyBotleType type)
        {
            int energy = Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.ChangeEnergyBotle(type, -1);
            // Energy is credited only when ChangeEnergyBotle returns a positive value.
            if (energy > 0)
            {
                Singleton<ApplicationContainer>.Instance.EnergyController.PurchaseEnergy(energy);
            }
        }

        public int AddEnergyBotle(EnergyBotleType type, int value)
        {
            return Singleton<ApplicationContainer>.Instance.DataBaseHolder.Profiles.ChangeEnergyBotle(type,value);
        }
    }
}
