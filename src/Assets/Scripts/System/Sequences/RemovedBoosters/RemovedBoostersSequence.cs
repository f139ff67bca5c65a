/*
 * Checks the profile for max-combo boosters. If there are any, it calls ConvertMaxComb and plays
 * the crystal-add VFX with an amount scaled by REMOVED_BOOSTER_CONVERT_MULT. Release is raised
 * right away, without waiting for the VFX.
 */
using Assets.Scripts.System.Application;
using Assets.Scripts.System.DataBase;
using Assets.Scripts.System.Tools;

namespace Assets.Scripts.System.Sequences.RemovedBoosters
{
    public class RemovedBoostersSequence : ISequence
    {
        public event ISequence.ReleaseHandler Release;
        
        private readonly DataBaseHolder m_dataBaseHolder;
        private readonly GlobalConst m_globalConst;
        private readonly EventHolder m_eventHolder;

        public RemovedBoostersSequence(DataBaseHolder dataBaseHolder, GlobalConst globalConst, EventHolder eventHolder)
        {
            m_dataBaseHolder = dataBaseHolder;
            m_globalConst = globalConst;
            m_eventHolder = eventHolder;
        }
        
        public void Initialize()
        {
            
        }

        public void Execute()
        {
            CheckRemovedMaxComboBooster();
            Release?.Invoke();
        }

        private void CheckRemovedMaxComboBooster()
        {
            var boostCountMaxCombo = m_dataBaseHolder.Profiles.GetBoostCountMaxCombo();

            // A count of zero or less skips the conversion and the VFX entirely.
            if (boostCountMaxCombo <= 0)
                return;

            // The count is read before ConvertMaxComb runs. For example, 3 boosters with a
            // multiplier of 10 give an amount of 30.
            var crystalToAdd = boostCountMaxCombo * m_globalConst.REMOVED_BOOSTER_CONVERT_MULT;
            m_dataBaseHolder.Profiles.ConvertMaxComb();
            m_eventHolder.OnPlayCrystalAddVFX(crystalToAdd, null);
        }
    }
}
