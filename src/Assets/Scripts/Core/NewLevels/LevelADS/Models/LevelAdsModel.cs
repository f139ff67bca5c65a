/*
 * Holds the booster offer's current state, its timing limits in seconds and the ordered reward
 * list that LevelAdsService reads and changes.
 */
using System.Collections.Generic;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.NewLevels.LevelADS.Models
{
    public class LevelAdsModel : ILevelAdsModel
    {
        /// <summary>
        /// States driven by LevelAdsService.Tick; Wheit and Nop do nothing there.
        /// </summary>
        public enum State
        {
            Wheit,
            Visible,
            NotVisible,
            Show,
            Hide,
            Start,
            Nop
        }

        /// <summary>
        /// Limits in seconds, compared with sums of Time.deltaTime.
        /// </summary>
        public float TIME_VISIBLE = 10;
        public float TIME_COLDAWN = 50;
        
        public float TIME_WEIT_START = 50;
        public float TIME_RESUM = 5;

        /// <summary>
        /// The order matters: LevelAdsService shows index 0 first.
        /// </summary>
        public List<ConsumableLevelBoostType> m_rewards = new List<ConsumableLevelBoostType>();
        /// <summary>
        /// Starts at Nop, so Tick stays idle until Init switches the state.
        /// </summary>
        private State m_current = State.Nop;

        public State CurrentState
        {
            get { return m_current; }
            set { m_current = value; }
        }
    }
}
