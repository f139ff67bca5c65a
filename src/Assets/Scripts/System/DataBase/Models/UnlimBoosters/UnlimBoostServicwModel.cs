/*
 * Sorts the eight booster models it receives into two lists built once in the constructor: five
 * pre-level models and three level models. Both lists are exposed by reference, so callers share
 * them and can change them.
 */
using System.Collections.Generic;

namespace Assets.Scripts.System.DataBase.Models.UnlimBoosters
{
    public class UnlimBoostServicwModel
    {
        private List<UnlimBoostModelPreLevel> m_unlimBoostModelsPreLevel;
        private List<UnlimBoostModelLevel> m_unlimBoostModelsLevel;

        public List<UnlimBoostModelPreLevel> UnlimBoostModelsPreLevel => m_unlimBoostModelsPreLevel;
        public List<UnlimBoostModelLevel> UnlimBoostModelsLevel => m_unlimBoostModelsLevel;

        /// <summary>
        /// List order follows the Add calls, not the parameter order. The pre-level list holds
        /// double score, max combo, wildcard, add time and magnet; the level list holds freeze
        /// time, hint and line hint.
        /// </summary>
        public UnlimBoostServicwModel(UnlimDoubleScore unlimDoubleScore, UnlimMaxCombo unlimMaxCombo, UnlimWildCard unlimWildCard, UnlimFrezTime unlimFrezTime, UnlimHint unlimHint, UnlimLineHint unlimLineHint, UnlimAddTime unlimAddTime, UnlimMagnet unlimMagnet)
        {
            m_unlimBoostModelsPreLevel = new List<UnlimBoostModelPreLevel>();
            m_unlimBoostModelsLevel = new List<UnlimBoostModelLevel>();
            m_unlimBoostModelsPreLevel.Add(unlimDoubleScore);
            m_unlimBoostModelsPreLevel.Add(unlimMaxCombo);
            m_unlimBoostModelsPreLevel.Add(unlimWildCard);
            m_unlimBoostModelsPreLevel.Add(unlimAddTime);
            m_unlimBoostModelsPreLevel.Add(unlimMagnet);
            m_unlimBoostModelsLevel.Add(unlimFrezTime);
            m_unlimBoostModelsLevel.Add(unlimHint);
            m_unlimBoostModelsLevel.Add(unlimLineHint);
        }
    }
}
