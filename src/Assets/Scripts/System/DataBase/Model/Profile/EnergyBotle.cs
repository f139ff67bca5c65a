/*
 * Keeps the stock of one type of energy bottle, with each bottle's energy value looked up by type
 * when the bottle is built.
 */
using System;
using UnityEngine;
using Assets.Scripts.System.Application;


namespace Assets.Scripts.System.DataBase.Model.Profile
{
    public class EnergyBotle
    {
        private EnergyBotleType m_type;
        private int m_energyValue;
        private int m_count;

        public EnergyBotleType Type => m_type;
        public int Value => m_energyValue;
        public int Count => m_count;

        /// <summary>
        /// The per-bottle value is read once from the global constant table indexed by type, so a
        /// type with no entry there fails here.
        /// </summary>
        public EnergyBotle(EnergyBotleType type, int count)
        {
            m_type = type;
            m_energyValue = Singleton<ApplicationContainer>.Instance.GlobalConst.ENERGY_BOTLE_VALUE[m_type];
            m_count = count; 
        }

        /// <summary>
        /// Zero is rejected, and so is any change that would make the stock negative. From 2
        /// bottles, a change of -3 gives -1, so it returns false and the count stays 2.
        /// </summary>
        public bool ChangeCount(int value)
        {
            if (value == 0) return false;

            int newValue = m_count;

            newValue += value;

            if(newValue<0) return false;

            m_count = newValue;

            return true;
        }
    }
 }
