/*
 * Counts down a cooldown for one ad placement and invokes a callback the first time it runs out.
 * The owner feeds elapsed time through Tick; the model keeps no other state.
 */
using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.NewLevels.Models
{
    public class LevelAdPlacementModel
    {
        /// <summary>
        /// May be null; MarkCompleted then only sets the flag.
        /// </summary>
        private readonly Action m_onTimerEndAction;
        private bool m_completed;

        public MotivationTriggerType PlacementType { get; }
        public float TimeLeft { get; private set; }

        /// <summary>
        /// TimeLeft starts at cooldownDuration; with zero or a negative value, the first Tick fires
        /// the callback.
        /// </summary>
        public LevelAdPlacementModel(MotivationTriggerType placementType, float cooldownDuration, Action onTimerEndAction)
        {
            PlacementType = placementType;
            TimeLeft = cooldownDuration;
            m_onTimerEndAction = onTimerEndAction;
        }

        /// <summary>
        /// Once TimeLeft reaches zero, the callback fires once; later Ticks do not fire it again.
        /// </summary>
        public void Tick(float tick)
        {
            // TimeLeft keeps decreasing below zero; it is never clamped.
            TimeLeft -= tick;

            if (TimeLeft <= 0 && !m_completed)
                MarkCompleted();
        }

        private void MarkCompleted()
        {
            m_completed = true;
            m_onTimerEndAction?.Invoke();
        }
    }
}
