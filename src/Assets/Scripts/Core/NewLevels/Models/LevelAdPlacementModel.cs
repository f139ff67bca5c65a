using System;
using Assets.Scripts.System.Application;

namespace Assets.Scripts.Core.NewLevels.Models
{
    /// <summary>
    /// Countdown for one ad placement; fires the callback once time runs out.
    /// </summary>
    public class LevelAdPlacementModel
    {
        private readonly Action m_onTimerEndAction;

        public MotivationTriggerType PlacementType { get; }
        public float TimeLeft { get; private set; }

        public LevelAdPlacementModel(MotivationTriggerType placementType, float cooldownDuration, Action onTimerEndAction)
        {
            PlacementType = placementType;
            TimeLeft = cooldownDuration;
            m_onTimerEndAction = onTimerEndAction;
        }

        /// <summary>
        /// Once TimeLeft reaches zero, every later Tick fires the callback again, because nothing
        /// stops or resets the timer.
        /// </summary>
        public void Tick(float tick)
        {
            TimeLeft -= tick;

            if (TimeLeft <= 0)
                MarkCompleted();
        }

        private void MarkCompleted()
        {
            m_onTimerEndAction?.Invoke();
        }
    }
}
